using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.util
{
	/// <summary>
	/// Indices de GameObjectPool.prefabs; coinciden con las constantes POOL_* de GameplayController.
	/// </summary>
	public enum TiposObjeto
	{
		TIPO_UNIDAD = 1,
	}

	/// <summary>
	/// Reserva de instancias de varios prefabs, para no crear y destruir objetos en plena partida.
	/// Una instancia esta libre mientras esta desactivada, tanto si se devolvio con unloadObject
	/// como si se desactivo ella misma.
	/// </summary>
	public class GameObjectPool : MonoBehaviour
	{
		public static GameObjectPool _instance;

		public GameObject[] prefabs;
		/// <summary>Instancias que se crean de cada prefab al empezar (mismo indice que prefabs).</summary>
		public int[] cantidadInicial;

		private List<GameObject>[] instancias;

		void Awake()
		{
			_instance = this;
			instancias = new List<GameObject>[prefabs.Length];
			for (int i = 0; i < prefabs.Length; i++)
			{
				instancias[i] = new List<GameObject>();
				int cantidad = (cantidadInicial != null && i < cantidadInicial.Length) ? cantidadInicial[i] : 0;
				for (int c = 0; c < cantidad; c++)
					Crear(i).SetActive(false);
			}
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		private GameObject Crear(int tipo)
		{
			GameObject go = (GameObject)Instantiate(prefabs[tipo]);
			go.name = prefabs[tipo].name;
			go.transform.parent = transform;
			instancias[tipo].Add(go);
			return go;
		}

		/// <summary>Devuelve una instancia activa del prefab tipo, reutilizando una libre si la hay.</summary>
		public GameObject getObject(int tipo)
		{
			List<GameObject> lista = instancias[tipo];
			for (int i = lista.Count - 1; i >= 0; i--)
			{
				if (lista[i] == null)
					lista.RemoveAt(i);
				else if (!lista[i].activeSelf)
				{
					lista[i].SetActive(true);
					return lista[i];
				}
			}
			GameObject nuevo = Crear(tipo);
			nuevo.SetActive(true);
			return nuevo;
		}

		/// <summary>Devuelve la instancia a la reserva. Un objeto que no es de la reserva se destruye.</summary>
		public void unloadObject(GameObject go)
		{
			foreach (List<GameObject> lista in instancias)
			{
				if (lista.Contains(go))
				{
					go.SetActive(false);
					go.transform.parent = transform;
					return;
				}
			}
			Destroy(go);
		}
	}
}
