using System.Collections.Generic;

namespace zaltanix.util
{
	/// <summary>
	/// Cola FIFO que ademas permite quitar un elemento cualquiera (la primera aparicion).
	/// </summary>
	public class SpecialQueue<T>
	{
		private LinkedList<T> lista = new LinkedList<T>();

		public int Count { get { return lista.Count; } }

		public void Enqueue(T elemento)
		{
			lista.AddLast(elemento);
		}

		public T Dequeue()
		{
			T primero = Peek();
			lista.RemoveFirst();
			return primero;
		}

		/// <summary>
		/// Como Queue, lanza InvalidOperationException si la cola esta vacia.
		/// </summary>
		public T Peek()
		{
			if (lista.Count == 0)
				throw new System.InvalidOperationException("SpecialQueue vacia");
			return lista.First.Value;
		}

		public bool Remove(T elemento)
		{
			return lista.Remove(elemento);
		}
	}
}
