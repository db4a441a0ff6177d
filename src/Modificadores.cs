using UnityEngine;

/// <summary>
/// Almacena la lógica actual del juego del propio player
/// Por ejemplo: si un hechizo has paralizado la construcción
/// si velocidad de nuestras unidades es más lenta o rápida
/// en un futuro si se congela tu totalidad de movimiento del tablero
/// 
/// En el futuro no lo utilices para manejar valores de la otra
/// instancia del player por favor, para eso hay otra clase
/// </summary>
public class Modificadores : MonoBehaviour {
	
	
	
	
	/// <summary>
	/// This is set in Awake, and getInstance returns null before that.
	/// </summary>
	public static Modificadores instance;
	/// <summary>
	/// Tiempo de paralización de construcción.
	/// Mientras contenga tiempo de paralización la variable de PuedeCrearUnidades será false
	/// Para el contador, utilizad las corrutinas propias del player
	/// </summary>
	protected float _Paz;
	/// <summary>
	/// Tiempo de paralización del tablero.
	/// </summary>
	protected float
		_Congelacion;
	
	/// <summary>
	/// Variable tipo bool si el player puede crear unidades o no.
	/// De base es true.
	/// En caso de que el tiempo de paz sea distinto de 0 dejará de ser true.
	/// </summary>
	protected bool _PuedeCrearUnidades	= true;
	
	/// <summary>
	/// Multiplicador de la velocidad de nuestras unidades
	/// Cuando es 1 está en velocidad normal.
	/// Puede tomar valores por debajo y por encima de 1.
	/// El valor 0 no está reconocido.
	/// </summary>
	public float VelocidadUnidadesLocales
	{
		get{return _VelocidadUnidadesLocales;}
		set{_VelocidadUnidadesLocales = value;}
	}
	
	/// <summary>
	/// Default multiplier 1 means normal speed. The comment above marks 0 as unsupported.
	/// </summary>
	protected float _VelocidadUnidadesLocales = 1f;
	
	/// <summary>
	/// Multiplicador de la velocidad de las unidades rivales
	/// Cuando es 1 está en velocidad normal.
	/// Puede tomar valores por debajo y por encima de 1.
	/// El valor 0 no está reconocido.
	/// </summary>
	public float VelocidadUnidadesRivales
	{
		get{return _VelocidadUnidadesRivales;}
		set{_VelocidadUnidadesRivales = value;}
	}
	
	protected float _VelocidadUnidadesRivales = 1f;
	
	/// <summary>
	/// Modificador del coste de invocación de nuestras unidades
	/// Por defecto es 1
	/// </summary>
	public float	 CosteUnidades
	{
		get{return _CosteUnidades;}
		set{_CosteUnidades = value;}
	}
	
	/// <summary>
	/// This multiplies unit cost in Player, where the result is truncated to int. For example, 0.8
	/// × 50 gives 40.
	/// </summary>
	protected float _CosteUnidades	= 1f;
	
	public bool PuedeCrearUnidades
	{
		get
		{
			return _PuedeCrearUnidades;
		}
		set
		{
			_PuedeCrearUnidades = value;
		}
	}

	public float Paz
	{
		get 
		{
			return _Paz;
		}
		set
		{
			_Paz = value;
			// Only an exact 0 restores unit creation. A countdown that ends at a small positive or
			// negative float leaves creation blocked.
			if(_Paz == 0)
			{
				PuedeCrearUnidades = true;
			}
			else
			{
				PuedeCrearUnidades = false;
			}
		}
		
	}
	
	public float Congelacion
	{
		get 
		{
			return _Congelacion;
		}
		set
		{
			_Congelacion = value;
		}
		
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public static Modificadores	getInstance()
	{
		return instance;
	}
	
	
}
