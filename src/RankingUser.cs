/// <summary>
/// Una fila de un ranking de jugadores. Los valores se dejan como texto, como llegan; en los
/// retos Elo lleva puntos y tiempo empaquetados ("1230530").
/// </summary>
public class RankingUser
{
	public string Id;
	public string Nivel;
	public string Elo;
	public string Skin;
	public string Nick;

	/// <summary>
	/// Fila "id_nivel_elo_skin_nick"; el nick va el último porque puede llevar '_'.
	/// </summary>
	public RankingUser(string fila)
	{
		string[] partes = fila.Split(new char[] { '_' }, 5);
		Id = partes[0];
		Nivel = partes.Length > 1 ? partes[1] : "0";
		Elo = partes.Length > 2 ? partes[2] : string.Empty;
		Skin = partes.Length > 3 ? partes[3] : "0";
		Nick = partes.Length > 4 ? partes[4] : string.Empty;
	}
}
