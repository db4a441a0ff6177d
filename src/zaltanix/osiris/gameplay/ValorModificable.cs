using System.Collections.Generic;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Efecto temporal sobre un valor (p. ej. un hechizo que cambia la velocidad o el coste).
	/// </summary>
	public abstract class Modificador
	{
		public abstract float Aplicar(float valor);
	}

	public class ModificadorMultiplicador : Modificador
	{
		public float factor;

		public ModificadorMultiplicador(float factor)
		{
			this.factor = factor;
		}

		public override float Aplicar(float valor)
		{
			return valor * factor;
		}
	}

	/// <summary>
	/// Valor con una lista de modificadores que se aplican en el orden en que se anadieron.
	/// Valor guarda el valor base al asignarlo y lo devuelve ya modificado al leerlo.
	/// </summary>
	public class ValorModificable
	{
		private float valorBase;
		private List<Modificador> modificadores = new List<Modificador>();

		public ValorModificable(float valorBase)
		{
			this.valorBase = valorBase;
		}

		public float Valor
		{
			get { return Calcula(valorBase); }
			set { valorBase = value; }
		}

		/// <summary>
		/// Aplica los modificadores activos a otro valor: con un x0.5 activo, Calcula(10) da 5.
		/// </summary>
		public float Calcula(float valor)
		{
			foreach (Modificador m in modificadores)
				valor = m.Aplicar(valor);
			return valor;
		}

		/// <summary>Devuelve el mismo modificador, que es lo que hay que pasar a Delete.</summary>
		public Modificador Add(Modificador modificador)
		{
			modificadores.Add(modificador);
			return modificador;
		}

		public bool Delete(Modificador modificador)
		{
			return modificadores.Remove(modificador);
		}
	}
}
