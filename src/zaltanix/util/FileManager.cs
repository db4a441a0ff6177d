using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace zaltanix.util
{
	/// <summary>
	/// Cache de imagenes en disco (persistentDataPath/imagenes/nombre.png) y carga asincrona de
	/// texturas desde una URL o un "file://". La carga la hace un objeto propio que sobrevive a
	/// los cambios de escena.
	/// </summary>
	public class FileManager : MonoBehaviour
	{
		private static FileManager ejecutor;

		private static string RutaImagen(string nombre)
		{
			return Path.Combine(Path.Combine(Application.persistentDataPath, "imagenes"), nombre + ".png");
		}

		/// <summary>Cierto si la imagen aun no esta guardada en la cache y hay que descargarla.</summary>
		public static bool CheckIfNewTexture(string nombre)
		{
			return !File.Exists(RutaImagen(nombre));
		}

		public static void SaveTextureToFile(Texture2D textura, string nombre)
		{
			if (textura == null)
				return;
			string ruta = RutaImagen(nombre);
			Directory.CreateDirectory(Path.GetDirectoryName(ruta));
			File.WriteAllBytes(ruta, textura.EncodeToPNG());
		}

		/// <summary>Carga la textura y llama a alAcabar con ella; si falla, no lo llama.</summary>
		public static void TextureFromFileAsync(string url, Action<Texture2D> alAcabar)
		{
			if (ejecutor == null)
			{
				GameObject go = new GameObject("_FileManager");
				DontDestroyOnLoad(go);
				ejecutor = go.AddComponent<FileManager>();
			}
			ejecutor.StartCoroutine(ejecutor.Cargar(url, alAcabar));
		}

		private IEnumerator Cargar(string url, Action<Texture2D> alAcabar)
		{
			WWW www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("FileManager: no se pudo cargar " + url + ": " + www.error);
				yield break;
			}
			alAcabar(www.texture);
		}
	}
}
