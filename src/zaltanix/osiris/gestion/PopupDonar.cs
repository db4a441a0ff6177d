/*
 * Shows a donation popup pinned above or below a given Transform, with one button for each
 * configured donation percentage of a clan member's pending request. Activar anchors the container
 * and stores the DonacionModelo and callback. Refrescar then flips the arrow and the anchor
 * offsets and fills the buttons against the player's coins or stones. A button press goes through
 * OnDonar to the PedirDonar coroutine, which updates the donation and the player's resources
 * locally, closes the popup and only then waits for the server. OnPopupTweenFinished switches the
 * panel off once estaMostrandose is false.
 */
using UnityEngine;
using System.Collections.Generic;
using zaltanix.util;
using zaltanix.osiris.gestion;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gestion
{
	public class PopupDonar : zaltanix.util.MonoBehaviour
	{
		public GameObject oContenedor;
		public TweenScale tween;
		public GameObject oFlechaArriba;
		public GameObject oFlechaAbajo;
		public UIWidget contenedor;
		public UIWidget botonCerrar;
		public UILabel titulo;
		public BotonDonar[] botonesDonar;

		public bool EstaMostrandose { get { return estaMostrandose; } }

		bool estaMostrandose;
		UIPanel panel;

		/// <summary>
		/// Anchor offsets read once in Start from the container as set up; RefrescarAnclas derives
		/// both placements from them.
		/// </summary>
		int offsetTopAnchor;
		int offsetBottomAnchor;
		bool debajoDeObjetivo;

		DonacionModelo donacion;
		EventDelegate.Callback callbackCambiosRealizados;

		void Start()
		{
			panel = GetComponent<UIPanel> ();
			panel.enabled = false;
			oContenedor.SetActive(false);

			offsetTopAnchor = contenedor.topAnchor.absolute;
			offsetBottomAnchor = contenedor.bottomAnchor.absolute;

			titulo.text = Language.Get ("GS_POPUP_DONAR_TITULO", "GESTION");
		}

		public void Activar(DonacionModelo _donacion, EventDelegate.Callback _callbackCambiosRealizados, Transform ancla, bool ponerDebajo)
		{
			estaMostrandose = true;

			panel.enabled = true;

			// The close button is anchored to the NGUI root on first use only.
			if (botonCerrar.bottomAnchor.target == null)
			{
				Transform raiz = GameObject.Find("RootNGUI").transform;
				botonCerrar.bottomAnchor.target = raiz;
				botonCerrar.topAnchor.target = raiz;
				botonCerrar.leftAnchor.target = raiz;
				botonCerrar.rightAnchor.target = raiz;
			}
			botonCerrar.cachedGameObject.SetActive(true);

			GestionBotonAtras.Instance.Apilar(Desactivar);
			
			debajoDeObjetivo = ponerDebajo;
			
			// All four sides follow the target, so the container moves with it until Desactivar
			// clears them.
			contenedor.topAnchor.target = ancla;
			contenedor.bottomAnchor.target = ancla;
			contenedor.leftAnchor.target = ancla;
			contenedor.rightAnchor.target = ancla;
			donacion = _donacion;
			callbackCambiosRealizados = _callbackCambiosRealizados;
			Refrescar();
			
			oContenedor.SetActive(true);
			tween.PlayForward();
		}

		public void MostrarFlecha(bool usarFlechaArriba)
		{
			oFlechaArriba.SetActive (usarFlechaArriba);
			oFlechaAbajo.SetActive (!usarFlechaArriba);
		}

		void RefrescarAnclas()
		{
			// Below the target the stored offsets are used as they are; above it they are negated
			// and swapped. With top 100 and bottom 20, below gives top 100 and bottom 20, and
			// above gives top -20 and bottom -100.
			contenedor.topAnchor.absolute = debajoDeObjetivo ? offsetTopAnchor : -offsetBottomAnchor;
			contenedor.bottomAnchor.absolute = debajoDeObjetivo ? offsetBottomAnchor : -offsetTopAnchor;

			// Un hack porque un bug en NGUI que hay que desactivarlo y volverlo a activar para que no ponga el offset en -1.
			if (!oContenedor.activeSelf)
			{
				gameObject.SetActive (false);
				gameObject.SetActive (true);
			}
		}

		void Refrescar ()
		{
			// The up arrow shows when the popup sits below its target.
			MostrarFlecha (debajoDeObjetivo);
			RefrescarAnclas();

			int monedasJugador = 0;
			// An unhandled resource type asserts and leaves the balance at 0, which disables every
			// button.
			switch (donacion.TipoRecurso)
			{
			case (int) RecursosModelo.TIPO_RECURSO.MONEDAS:
				monedasJugador = Usuario.GetInstance().Monedas;
				break;
			case (int) RecursosModelo.TIPO_RECURSO.PIEDRAS:
				monedasJugador = Usuario.GetInstance().Piedras;
				break;
			default:
				DebugExtra.ASSERT(false, "No esta configurado Refrescar en PopupDonar para el tipo de recurso " + donacion.TipoRecurso);
				break;
			}
			for (int i = 0; i < botonesDonar.Length; ++i)
			{
				float porcentajeDonacion = GeneralConfig.GetPorcentajeDonacion(i);
				
				// Truncates, so a percentage of 0.25 shows as "25%".
				int tantoxciento = (int) (porcentajeDonacion * 100f);
				string textoPorcentaje = "" + tantoxciento + "%";
				
				// Also truncated: 150 pending at 0.25 gives 37.5, shown as "(37)".
				int cantidadDonacion = (int) (donacion.CantidadPorDonar * porcentajeDonacion);
				string textoCantidadRecurso = "(" + cantidadDonacion + ")";
				
				botonesDonar[i].Activar(i, textoPorcentaje, textoCantidadRecurso, OnDonar);
				// Each refresh reactivates the button first. It is then disabled when its share
				// truncates to 0 or exceeds the player's balance.
				if (cantidadDonacion == 0 || cantidadDonacion > monedasJugador)
					botonesDonar[i].Deshabilitar();
			}
		}

		void Desactivar()
		{
			estaMostrandose = false;
			// Clearing the targets stops the container from following the object it was pinned to.
			contenedor.bottomAnchor.target = null;
			contenedor.topAnchor.target = null;
			contenedor.leftAnchor.target = null;
			contenedor.rightAnchor.target = null;
			tween.PlayReverse();
			botonCerrar.cachedGameObject.SetActive(false);
		}

		void Cerrar()
		{
			Debug.Log("Cerrar");
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		public void OnPopupTweenFinished()
		{
			// Runs after each tween; the panel is only switched off after a close.
			if (!estaMostrandose)
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}

		public void OnDonar(int _indice)
		{
			// Same formula as Refrescar, so the amount sent matches the button label.
			float porcentajeDonacion = GeneralConfig.GetPorcentajeDonacion(_indice);
			int cantidadDonacion = (int) (donacion.CantidadPorDonar * porcentajeDonacion);
			StartCoroutine ("PedirDonar", cantidadDonacion);
		}

		System.Collections.IEnumerator PedirDonar (int _cantidad)
		{
			string idClan = Usuario.GetInstance().IdClan;
			string idUsuarioReceptor = donacion.IdUsuarioReceptor;
			string cantidadDonada = _cantidad.ToString();
			PeticionClan peticionPedirFusion = new PeticionClan(PeticionClan.PETICION_CLAN_ACCION.GIVE_DONATION, idClan, idUsuarioReceptor, cantidadDonada, string.Empty, string.Empty, true, string.Empty, string.Empty, string.Empty);
			
			// The donated amount, the callback and the resource deduction are all applied before
			// the server replies.
			donacion.CantidadDonada += _cantidad;
			if (callbackCambiosRealizados != null)
				callbackCambiosRealizados();
			
			string tipoRecursoSpriteName = string.Empty;
			switch (donacion.TipoRecurso)
			{
			case (int) RecursosModelo.TIPO_RECURSO.MONEDAS:
				InicializacionGestion.GetInstance().jugador.RestarMonedas (_cantidad);
				break;
			case (int) RecursosModelo.TIPO_RECURSO.PIEDRAS:
				InicializacionGestion.GetInstance().jugador.RestarPiedras (_cantidad);
				break;
			default:
				DebugExtra.ASSERT(false, "No esta configurado PedirDonar en PopupDonar para el tipo de recurso " + donacion.TipoRecurso);
				break;
			}
			
			// Cerrar only plays the closing tween, so this coroutine keeps running and still waits
			// for the reply.
			Cerrar ();
			yield return StartCoroutine(peticionPedirFusion.WaitEjecucion());
			// The local changes above are not undone here; a failed request plays an error sound
			// and restarts the scene.
			if (!peticionPedirFusion.resultadoOk)
			{
				AudioCollection._instance.Play("gui_error");
				InicializacionGestion.GetInstance().ReiniciarEscena ();
				yield break;
			}
		}
	}
}
