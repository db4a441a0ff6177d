using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.osiris.almacen;

namespace zaltanix.util
{
	/// <summary>
	/// Efectos de sonido de la escena por nombre. Cada sonido es un hijo con un AudioSource, y su
	/// nombre es el del GameObject. Solo suena con el sonido activado en opciones.
	/// </summary>
	public class AudioCollection : MonoBehaviour
	{
		/// <summary>La coleccion de la ultima escena cargada.</summary>
		public static AudioCollection _instance;

		private Dictionary<string, AudioSource> sonidos = new Dictionary<string, AudioSource>();

		void Awake()
		{
			_instance = this;
			foreach (AudioSource fuente in GetComponentsInChildren<AudioSource>(true))
			{
				if (!sonidos.ContainsKey(fuente.gameObject.name))
					sonidos.Add(fuente.gameObject.name, fuente);
			}
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public bool ExistsSound(string nombre)
		{
			return nombre != null && sonidos.ContainsKey(nombre);
		}

		public void Play(string nombre)
		{
			if (!GeneralConfig.SonidoHabilitado)
				return;
			AudioSource fuente;
			if (nombre == null || !sonidos.TryGetValue(nombre, out fuente))
			{
				Debug.LogWarning("AudioCollection: no existe el sonido " + nombre);
				return;
			}
			fuente.Play();
		}

		/// <summary>Hace sonar el sonido desde esa posicion del mundo.</summary>
		public void Play(string nombre, Vector3 posicion)
		{
			if (ExistsSound(nombre))
				sonidos[nombre].transform.position = posicion;
			Play(nombre);
		}

		/// <summary>Hace sonar el sonido pasados retardo segundos.</summary>
		public void Play(string nombre, float retardo)
		{
			StartCoroutine(PlayRetardado(nombre, retardo));
		}

		private IEnumerator PlayRetardado(string nombre, float retardo)
		{
			yield return new WaitForSeconds(retardo);
			Play(nombre);
		}
	}
}
