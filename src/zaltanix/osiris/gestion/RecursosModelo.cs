namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Recursos que se piden y se donan en el clan; el valor es el que se manda al servidor.
	/// </summary>
	public class RecursosModelo
	{
		public enum TIPO_RECURSO
		{
			MONEDAS = 0,
			PIEDRAS = 1
		}
	}
}
