namespace zaltanix.util
{
	/// <summary>
	/// Base comun de los scripts del juego: los scripts derivan de ella para poder extenderlos a
	/// todos desde un solo sitio.
	/// </summary>
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Texto de la clave en la hoja dada, en el idioma actual (atajo de Language.Get).
		/// </summary>
		protected string _(string clave, string hoja)
		{
			return Language.Get(clave, hoja);
		}
	}
}
