using System.Collections;
using UnityEngine;

/// <summary>
/// Crea los amigos que vienen en una respuesta del servidor ("friend_id_0", "friend_nick_0"...)
/// y los guarda en Usuario.
/// </summary>
public class FriendConstructor
{
	/// <summary>
	/// Con limpiar a true la respuesta trae la lista completa y sustituye a la anterior. Un amigo
	/// con datos incompletos se descarta.
	/// </summary>
	public static void ConstructFriends(IDictionary datos, bool limpiar)
	{
		if (limpiar)
		{
			Usuario.GetInstance().LimpiarFriends();
		}
		for (int i = 0; datos.Contains("friend_id_" + i); i++)
		{
			try
			{
				Usuario.GetInstance().AddFriend(new Friend(datos, i.ToString()));
			}
			catch (System.Exception e)
			{
				Debug.LogError("Amigo " + i + " descartado: " + e.Message);
			}
		}
	}

	/// <summary>
	/// Refresca (nivel, copas, conexión) los amigos que vienen en la respuesta y añade los nuevos.
	/// </summary>
	public static void UpdateFriends(IDictionary datos)
	{
		ConstructFriends(datos, false);
	}
}
