/*
 * Shop consumible data: an id, three sprite names, a price, extra lives and a generic parameter,
 * each copied unchecked by the constructor.
 */
namespace zaltanix.osiris.gestion
{
	public class ConsumibleModelo
	{
		public int id;
		public string spriteNormal;
		public string spriteMiniActivo;
		public string spriteMiniDesactivo;
		public int precio;
		public int vidasExtra;
		public int parametro;
		
		public ConsumibleModelo(int _id, string _spriteNormal, string _spriteMiniActivo, string _spriteMiniDesactivo, int _precio, int _vidasExtra, int _parametro)
		{
			id = _id;
			spriteNormal = _spriteNormal;
			spriteMiniActivo = _spriteMiniActivo;
			spriteMiniDesactivo = _spriteMiniDesactivo;
			precio = _precio;
			vidasExtra = _vidasExtra;
			parametro = _parametro;
		}
		
		/// <summary>
		/// All fields are ints or strings, so the clone shares nothing mutable with this instance.
		/// </summary>
		public ConsumibleModelo Clone()
		{
			return new ConsumibleModelo(id, spriteNormal, spriteMiniActivo, spriteMiniDesactivo, precio, vidasExtra, parametro);
		}
	}
}
