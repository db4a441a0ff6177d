// Stand-in for Unity's coroutine types (engine, not available here): YieldInstruction, Coroutine,
// WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation. A Coroutine runs its
// enumerator (and the enumerators it yields, nested) step by step from the frame loop in Motor.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float segundos;
		public WaitForSeconds(float seconds) { segundos = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Waited on by a coroutine while keepWaiting is true, checked once a frame.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>A scene load in progress; done when the frame loop has built the scene.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool hecho;
		public bool isDone { get { return hecho; } }
		public float progress { get { return hecho ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour duenio;
		internal readonly string nombre;
		readonly Stack<IEnumerator> pila = new Stack<IEnumerator>();
		readonly List<Coroutine> esperando = new List<Coroutine>();  // coroutines that yielded this one
		object espera;         // null: next frame; else the WaitForEndOfFrame, Coroutine or AsyncOperation waited on
		double hasta;          // end of a WaitForSeconds, in scaled time
		internal int ultimoFrame = -1;
		internal bool terminada, parada;

		internal Coroutine(MonoBehaviour duenio, IEnumerator rutina, string nombre)
		{
			this.duenio = duenio;
			this.nombre = nombre;
			pila.Push(rutina);
		}

		internal bool AlFinDeFrame { get { return espera is WaitForEndOfFrame; } }

		/// <summary>True when its wait is over at this point of the frame.</summary>
		internal bool Lista(bool finDeFrame)
		{
			if (terminada || parada) return false;
			if (finDeFrame) return AlFinDeFrame;
			if (AlFinDeFrame || ultimoFrame == Motor.frame) return false;
			if (espera is Coroutine c) return false;  // resumed by that coroutine when it ends
			if (espera is AsyncOperation op) return op.hecho;
			return Motor.tiempo >= hasta - 1e-6;
		}

		/// <summary>Runs the coroutine up to its next yield.</summary>
		internal void Avanzar()
		{
			ultimoFrame = Motor.frame;
			espera = null;
			hasta = 0;
			while (pila.Count > 0 && !parada)
			{
				IEnumerator e = pila.Peek();
				bool sigue;
				try { sigue = e.MoveNext(); }
				catch (Exception ex) { Motor.Fallo(ex); parada = true; break; }
				if (!sigue) { pila.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator sub) { pila.Push(sub); continue; }
				if (y is Coroutine c && !c.terminada) { espera = c; c.esperando.Add(this); return; }
				if (y is WaitForSeconds w) hasta = Motor.tiempo + w.segundos;
				else if (y is WaitForEndOfFrame || y is AsyncOperation) espera = y;
				else if (y is Coroutine) continue;  // already over
				return;
			}
			terminada = true;
			if (parada) return;
			foreach (Coroutine padre in esperando.ToArray())
				if (!padre.parada && padre.duenio) padre.Avanzar();
		}
	}
}
