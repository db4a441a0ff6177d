using System;
using UnityEngine;

namespace zaltanix.util
{
	/// <summary>
	/// Movimiento de la camara de 2D Toolkit: arrastre con el dedo (o el raton), zoom y
	/// desplazamientos animados, sin salirse nunca del rectangulo entre limiteCamara1 y
	/// limiteCamara2. OnDisable/OnEnable (llamados tambien por mensaje) paran y reanudan el
	/// arrastre sin desactivar el componente; los desplazamientos animados siguen igual.
	/// </summary>
	public class CamaraMovimiento : MonoBehaviour
	{
		public GameObject limiteCamara1;
		public GameObject limiteCamara2;

		public float zoomMinimo = 0.5f;
		public float zoomMaximo = 2f;
		/// <summary>Zoom minimo propio de los iPad, que ven mas mundo por su pantalla 4:3.</summary>
		public float zoomIPad = 0.75f;
		/// <summary>Pixeles que hay que arrastrar para que la pulsacion deje de contar como toque.</summary>
		public float umbralArrastre = 10f;

		/// <summary>
		/// Cierto si la ultima pulsacion arrastro la camara; entonces los edificios ignoran el
		/// clic que llega al soltar. Vuelve a falso al empezar otra pulsacion.
		/// </summary>
		public bool CamaraMovida { get; private set; }

		private bool activo = true;
		private bool hayLimites;
		private Vector3 limiteMin;
		private Vector3 limiteMax;

		private bool pulsando;
		private Vector3 ratonInicial;
		private Vector3 ultimoRaton;

		private bool moviendo;
		private bool autoCancelar;
		private Vector3 origenTween;
		private Vector3 destinoTween;
		private float tiempoTween;
		private float duracionTween;

		void Awake()
		{
			// En Awake, para que el zoom que otros scripts ajustan en su Start ya tenga limites.
			LeerLimites();
		}

		void Start()
		{
			RecalculaLimites();
		}

		public void OnEnable()
		{
			activo = true;
		}

		public void OnDisable()
		{
			activo = false;
			pulsando = false;
		}

		/// <summary>Toma los limites de las posiciones actuales de los dos objetos y recoloca la camara.</summary>
		public void RecalculaLimites()
		{
			LeerLimites();
			transform.position = CorrigeCamara();
		}

		private void LeerLimites()
		{
			hayLimites = limiteCamara1 != null && limiteCamara2 != null;
			if (!hayLimites)
				return;
			Vector3 a = limiteCamara1.transform.position;
			Vector3 b = limiteCamara2.transform.position;
			limiteMin = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), 0f);
			limiteMax = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), 0f);
		}

		/// <summary>
		/// La posicion actual metida dentro de los limites, de forma que lo que se ve no se salga;
		/// si lo visible es mayor que los limites, la camara se centra en ellos.
		/// </summary>
		public Vector3 CorrigeCamara()
		{
			return Corregir(transform.position);
		}

		private Vector3 Corregir(Vector3 posicion)
		{
			if (!hayLimites)
				return posicion;
			Vector3 mitad = MitadVisible();
			posicion.x = Ajustar(posicion.x, limiteMin.x + mitad.x, limiteMax.x - mitad.x);
			posicion.y = Ajustar(posicion.y, limiteMin.y + mitad.y, limiteMax.y - mitad.y);
			return posicion;
		}

		private static float Ajustar(float valor, float minimo, float maximo)
		{
			if (minimo > maximo)
				return (minimo + maximo) / 2f;
			return Math.Max(minimo, Math.Min(maximo, valor));
		}

		/// <summary>Media anchura y media altura, en unidades del mundo, de lo que ve la camara.</summary>
		private Vector3 MitadVisible()
		{
			Camera camara = GetComponent<Camera>();
			if (camara == null)
				return Vector3.zero;
			Vector3 a = camara.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
			Vector3 b = camara.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
			return new Vector3(Math.Abs(b.x - a.x) / 2f, Math.Abs(b.y - a.y) / 2f, 0f);
		}

		/// <summary>
		/// Suma incremento al zoom (negativo aleja). No lo aplica, y devuelve falso, si se sale de
		/// zoomMinimo..zoomMaximo o si al alejar se veria mas que lo que hay entre los limites.
		/// </summary>
		public bool AplicaNuevoZoom(float incremento)
		{
			tk2dCamera camara2d = GetComponent<tk2dCamera>();
			float actual = camara2d.ZoomFactor;
			float nuevo = actual + incremento;
			if (nuevo < zoomMinimo || nuevo > zoomMaximo || nuevo <= 0f)
				return false;
			if (hayLimites && incremento < 0f)
			{
				// Lo visible es inversamente proporcional al zoom.
				Vector3 mitad = MitadVisible() * (actual / nuevo);
				if (mitad.x * 2f > limiteMax.x - limiteMin.x || mitad.y * 2f > limiteMax.y - limiteMin.y)
					return false;
			}
			camara2d.ZoomFactor = nuevo;
			transform.position = CorrigeCamara();
			return true;
		}

		public void ZoomMinimoIPad()
		{
			zoomMinimo = zoomIPad;
			GetComponent<tk2dCamera>().ZoomFactor = zoomIPad;
			transform.position = CorrigeCamara();
		}

		/// <summary>Lleva la camara a posicion (sin cambiar su z) en tiempo segundos; el arrastre espera.</summary>
		public void MoveTween(Vector3 posicion, float tiempo)
		{
			IniciarTween(posicion, tiempo, false);
		}

		/// <summary>Como MoveTween, pero si el jugador empieza a arrastrar el movimiento se cancela.</summary>
		public void MoveTweenAutoCancel(Vector3 posicion, float tiempo)
		{
			IniciarTween(posicion, tiempo, true);
		}

		private void IniciarTween(Vector3 posicion, float tiempo, bool cancelable)
		{
			origenTween = transform.position;
			destinoTween = new Vector3(posicion.x, posicion.y, origenTween.z);
			duracionTween = tiempo;
			tiempoTween = 0f;
			autoCancelar = cancelable;
			moviendo = true;
			pulsando = false;
		}

		void Update()
		{
			bool pulsado = Input.GetMouseButton(0);

			if (moviendo)
			{
				if (autoCancelar && activo && pulsado)
				{
					moviendo = false;
				}
				else
				{
					tiempoTween += Time.deltaTime;
					float t = (duracionTween > 0f) ? Math.Min(1f, tiempoTween / duracionTween) : 1f;
					float suave = t * t * (3f - 2f * t);
					transform.position = Corregir(origenTween + (destinoTween - origenTween) * suave);
					if (t >= 1f)
						moviendo = false;
					return;
				}
			}

			if (!activo || !pulsado)
			{
				pulsando = false;
				return;
			}

			Vector3 raton = Input.mousePosition;
			if (!pulsando)
			{
				pulsando = true;
				CamaraMovida = false;
				ratonInicial = raton;
			}
			else
			{
				if ((raton - ratonInicial).magnitude > umbralArrastre)
					CamaraMovida = true;
				Camera camara = GetComponent<Camera>();
				if (camara != null)
				{
					Vector3 delta = camara.ScreenToWorldPoint(ultimoRaton) - camara.ScreenToWorldPoint(raton);
					delta.z = 0f;
					transform.position = Corregir(transform.position + delta);
				}
			}
			ultimoRaton = raton;
		}
	}
}
