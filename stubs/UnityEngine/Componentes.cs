// Stand-in for Unity's engine components and assets (engine, not available here): Camera, Renderer,
// colliders, MeshFilter, AudioSource/AudioClip, ParticleSystem, Texture/Texture2D and Material, keeping
// the state that the game sets and reads; nothing is drawn or heard.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>An orthographic camera over the whole Screen: orthographicSize is half the height it sees.</summary>
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Motor.Buscar(typeof(Camera)))
					if (o is Camera c && c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
		public float orthographicSize { get; set; } = 5f;
		public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
		/// <summary>
		/// The ray starts on the camera's own plane, at depth 0 from its position, where Unity's
		/// starts on the near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.rotation * Vector3.forward); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / (orthographicSize * aspect) + 1f) / 2f * Screen.width, (local.y / orthographicSize + 1f) / 2f * Screen.height, local.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public partial class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}
	public class PolygonCollider2D : Behaviour
	{
		/// <summary>The polygon, in the object's local space.</summary>
		public Vector2[] points { get; set; } = new Vector2[0];

		/// <summary>True when the world point falls inside the polygon (even-odd rule).</summary>
		public bool OverlapPoint(Vector2 point)
		{
			Vector2 q = transform.InverseTransformPoint(point);
			bool dentro = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if ((a.y > q.y) != (b.y > q.y) && q.x < (b.x - a.x) * (q.y - a.y) / (b.y - a.y) + a.x) dentro = !dentro;
			}
			return dentro;
		}
	}

	public class Mesh : Object { public Bounds bounds { get; set; } }
	public class MeshFilter : Component { public Mesh sharedMesh { get; set; } }

	public class AudioClip : Object { public float length { get; set; } }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		/// <summary>
		/// Play and Stop do nothing in this stub, so no clip is ever heard; Unity's start and stop
		/// playing the clip.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		bool emitiendo;
		public bool isPlaying { get { return emitiendo; } }
		public bool isStopped { get { return !emitiendo; } }
		public bool enableEmission { get; set; } = true;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { Cada(withChildren, p => p.emitiendo = true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { Cada(withChildren, p => p.emitiendo = false); }
		/// <summary>
		/// Clear does nothing in this stub; Unity's removes the particles already emitted.
		/// </summary>
		public void Clear() { }
		void Cada(bool hijos, System.Action<ParticleSystem> f)
		{
			if (hijos) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) f(p);
			else f(this);
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the size of a PNG or JPEG image; false (size unchanged) for other data.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			png = null;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				png = data;
				width = Grande(data, 16, 4);
				height = Grande(data, 20, 4);
				return true;
			}
			if (data[0] != 0xFF || data[1] != 0xD8) return false;
			for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
			{
				int marca = data[i + 1];
				if (marca >= 0xC0 && marca <= 0xCF && marca != 0xC4 && marca != 0xC8 && marca != 0xCC)
				{
					height = Grande(data, i + 5, 2);
					width = Grande(data, i + 7, 2);
					return true;
				}
				i += 2 + Grande(data, i + 2, 2);
			}
			return false;
		}
		byte[] png;

		/// <summary>The PNG image that was loaded; else a transparent PNG of this size (no pixels are kept here).</summary>
		public byte[] EncodeToPNG()
		{
			if (png != null) return (byte[])png.Clone();
			// A loaded JPEG also comes out as this blank image, because no pixels are decoded
			// here; Unity's would encode the picture's actual pixels.
			MemoryStream crudo = new MemoryStream();
			using (ZLibStream z = new ZLibStream(crudo, CompressionLevel.Optimal))
			{
				byte[] fila = new byte[1 + 4 * width];  // filter 0, RGBA zeros
				for (int y = 0; y < height; y++) z.Write(fila, 0, fila.Length);
			}
			MemoryStream f = new MemoryStream();
			f.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			Trozo(f, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width,
				(byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
			Trozo(f, "IDAT", crudo.ToArray());
			Trozo(f, "IEND", new byte[0]);
			return f.ToArray();
		}
		static void Trozo(MemoryStream f, string tipo, byte[] datos)
		{
			byte[] t = System.Text.Encoding.ASCII.GetBytes(tipo);
			Entero(f, (uint)datos.Length);
			f.Write(t); f.Write(datos);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] parte in new[] { t, datos })
				foreach (byte b in parte)
				{
					crc ^= b;
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			Entero(f, ~crc);
		}
		static void Entero(MemoryStream f, uint v) { f.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
		static int Grande(byte[] d, int i, int n) { int v = 0; for (int k = 0; k < n; k++) v = (v << 8) | d[i + k]; return v; }
	}
}
