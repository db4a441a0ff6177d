// Stand-in for Unity's WWW, WWWForm and AssetBundle (engine, not available here). WWW sends real HTTP
// through one HttpClient on a background task: GET for a bare url, POST of the form's fields as
// application/x-www-form-urlencoded; a file:// url is read from disk. A coroutine that yields it waits
// until it is done. Hosts / HostPorDefecto point the fixed hosts of the game at servers of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient cliente = new HttpClient();

		/// <summary>Where each host is sent: key "host", "host:port", "scheme://host" or "scheme://host:port"
		/// (most specific first), value the base address that replaces scheme, host and port, such as
		/// "http://127.0.0.1:8080". The original host travels in the X-Forwarded-Host header.</summary>
		public static readonly Dictionary<string, string> Hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>When set, the base address for every host not in Hosts, so that no request leaves the machine.</summary>
		public static string HostPorDefecto;

		readonly string direccion;
		volatile bool hecho;
		volatile float avance;
		byte[] datos = new byte[0];
		string fallo;

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }

		WWW(string url, byte[] cuerpo)
		{
			direccion = url;
			Task.Run(() => Enviar(cuerpo));
		}

		/// <summary>Downloads as WWW(url) does; nothing is kept between runs.</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return hecho; } }
		public float progress { get { return avance; } }
		public override bool keepWaiting { get { return !hecho; } }

		/// <summary>Null while in progress or on success; the HTTP status ("404 Not Found") or the failure otherwise.</summary>
		public string error { get { return hecho ? fallo : null; } }
		public string text { get { return hecho ? Encoding.UTF8.GetString(datos) : ""; } }

		AssetBundle bundle;
		/// <summary>The downloaded bundle; null until done or after a failed download.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!hecho || fallo != null) return null;
				return bundle ?? (bundle = new AssetBundle(direccion));
			}
		}

		Texture2D textura;
		/// <summary>A texture made from the downloaded image.</summary>
		public Texture2D texture
		{
			get
			{
				if (textura == null && hecho)
				{
					textura = new Texture2D(2, 2);
					textura.LoadImage(datos);
				}
				return textura;
			}
		}

		async Task Enviar(byte[] cuerpo)
		{
			string metodo = cuerpo == null ? "GET" : "POST";
			try
			{
				Uri original = new Uri(direccion);
				if (original.IsFile) datos = await File.ReadAllBytesAsync(original.LocalPath);
				else await Pedir(original, metodo, cuerpo);
			}
			catch (Exception e)
			{
				fallo = e is TaskCanceledException ? "Timed out" : e.GetBaseException().Message;
			}
			Debug.Log("WWW " + metodo + " " + direccion + (fallo == null ? " OK (" + datos.Length + " bytes)" : " FAILED: " + fallo));
			avance = 1f;
			hecho = true;
		}

		async Task Pedir(Uri original, string metodo, byte[] cuerpo)
		{
			Uri destino = Redirigir(original);
			Debug.Log("WWW " + metodo + " " + direccion + (destino == original ? "" : " -> " + destino));
			using HttpRequestMessage peticion = new HttpRequestMessage(cuerpo == null ? HttpMethod.Get : HttpMethod.Post, destino);
			if (destino != original) peticion.Headers.TryAddWithoutValidation("X-Forwarded-Host", original.Authority);
			if (cuerpo != null)
			{
				peticion.Content = new ByteArrayContent(cuerpo);
				peticion.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			using HttpResponseMessage respuesta = await cliente.SendAsync(peticion, HttpCompletionOption.ResponseHeadersRead);
			long? total = respuesta.Content.Headers.ContentLength;
			using (Stream s = await respuesta.Content.ReadAsStreamAsync())
			using (MemoryStream m = new MemoryStream())
			{
				byte[] buf = new byte[16384];
				int n;
				while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
				{
					m.Write(buf, 0, n);
					if (total > 0) avance = Math.Min(0.99f, (float)m.Length / total.Value);
				}
				datos = m.ToArray();
			}
			if (!respuesta.IsSuccessStatusCode) fallo = (int)respuesta.StatusCode + " " + respuesta.ReasonPhrase;
		}

		static Uri Redirigir(Uri u)
		{
			string host = u.Host, conPuerto = u.Host + ":" + u.Port, esquema = u.Scheme + "://";
			string base_ = null;
			foreach (string clave in new[] { esquema + conPuerto, esquema + host, conPuerto, host })
				if (Hosts.TryGetValue(clave, out base_)) break;
			base_ = base_ ?? HostPorDefecto;
			if (string.IsNullOrEmpty(base_)) return u;
			return new Uri(base_.TrimEnd('/') + u.PathAndQuery);
		}

		/// <summary>Escapes as the engine does: UTF-8 bytes, space as '+', controls, non-ASCII and
		/// @&amp;;:&lt;&gt;=?"'/\!#%+$,{}|^[]` as %xx with lowercase hex.</summary>
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			const string prohibidos = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				if (b == 32) sb.Append('+');
				else if (b < 32 || b > 126 || prohibidos.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}
	}

	/// <summary>Fields of a form post, sent url-encoded in the order they were added.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> campos = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { campos.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> c in campos)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(c.Key)).Append('=').Append(WWW.EscapeURL(c.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	/// <summary>A downloaded bundle, named after its url. Its content can't be read here: its assets are
	/// looked up by name among the ones the host gave to Resources, and LoadAll finds none of its own.</summary>
	public class AssetBundle : Object
	{
		bool descargado;

		internal AssetBundle(string url) { name = url; }

		public Object Load(string name, Type type) { return descargado ? null : Resources.Load(name, type); }
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { descargado = true; }
	}
}
