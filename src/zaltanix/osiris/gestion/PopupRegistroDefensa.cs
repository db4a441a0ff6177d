using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.util;

namespace zaltanix.osiris.gestion
{
	/// <summary>
	/// Registro de la ciudad: los saqueos sufridos (con repeticion y venganza), los mensajes de clan
	/// recibidos (invitaciones) y el mensaje del lider del propio clan, del mas nuevo al mas antiguo.
	/// Cada fila la pinta un FichaRegistroDefensa segun que campo del elemento venga relleno.
	/// </summary>
	public class PopupRegistroDefensa : zaltanix.util.MonoBehaviour
	{
		/// <summary>
		/// Solo uno de los tres campos viene relleno.
		/// </summary>
		public class ElementoOrdenado
		{
			public MensajeModelo mensajeGenerico;
			public string defensaSaqueo;
			public string mensajeClan;
			public DateTime fecha;
		}

		public GameObject oContenedor;
		public UITweener tween;
		public UIWidget bloqueoClicks;
		public UILabel textoVacio;
		public InfiniteListPopulator lista;

		private bool estaMostrandose;
		private UIPanel panel;
		private JugadorControlador jugador;
		private CamaraMovimiento camaraMovimiento;

		public bool EstaMostrandose { get { return estaMostrandose; } }

		void Start()
		{
			panel = GetComponent<UIPanel>();
			if (!estaMostrandose)
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}

		public void Activar()
		{
			if (TutorialControlador.Instance.EstaMostrandose)
				return;
			if (panel == null)
				Start();
			estaMostrandose = true;
			panel.enabled = true;
			if (bloqueoClicks.bottomAnchor.target == null)
			{
				Transform rootNGUI = GameObject.Find("RootNGUI").transform;
				bloqueoClicks.bottomAnchor.target = rootNGUI;
				bloqueoClicks.topAnchor.target = rootNGUI;
				bloqueoClicks.leftAnchor.target = rootNGUI;
				bloqueoClicks.rightAnchor.target = rootNGUI;
			}
			bloqueoClicks.cachedGameObject.SetActive(true);
			oContenedor.SetActive(true);
			GestionBotonAtras.Instance.Apilar(Desactivar);

			if (jugador == null)
			{
				jugador = GameObject.Find("InterfazRecursos").GetComponent<JugadorControlador>();
				camaraMovimiento = GameObject.Find("tk2dCamera").GetComponent<CamaraMovimiento>();
			}
			jugador.vista.OnPopupMostrado();
			camaraMovimiento.SendMessage("OnDisable");

			RefrescarAspecto();
			tween.PlayForward();
		}

		public void Cerrar()
		{
			GestionBotonAtras.Instance.Desapilar();
			Desactivar();
		}

		private void Desactivar()
		{
			bloqueoClicks.cachedGameObject.SetActive(false);
			tween.PlayReverse();
			estaMostrandose = false;
			jugador.vista.OnPopupOcultado();
			if (!jugador.vista.MostrandoPopup)
				camaraMovimiento.SendMessage("OnEnable");
		}

		public void OnPopupTweenFinished()
		{
			if (!bloqueoClicks.cachedGameObject.activeSelf)
			{
				panel.enabled = false;
				oContenedor.SetActive(false);
			}
		}

		/// <summary>
		/// Rebuilds the list; the rows call it again after accepting or rejecting an invitation.
		/// </summary>
		public void RefrescarAspecto()
		{
			List<ElementoOrdenado> elementos = new List<ElementoOrdenado>();

			foreach (MensajeModelo mensaje in Usuario.GetInstance().GetMensajes())
			{
				ElementoOrdenado elemento = new ElementoOrdenado();
				elemento.mensajeGenerico = mensaje;
				elemento.fecha = mensaje.FechaEnvio;
				elementos.Add(elemento);
			}

			// Raid records are "_"-separated with the date in field 8, as FichaSaqueo reads them.
			foreach (string saqueo in Usuario.GetInstance().GetRegistroSaqueos())
			{
				ElementoOrdenado elemento = new ElementoOrdenado();
				elemento.defensaSaqueo = saqueo;
				string[] partes = saqueo.Split('_');
				DateTime fecha;
				if (partes.Length > 8 && DateTime.TryParseExact(partes[8], "dd-MM-yyyy H:mm:ss", null, System.Globalization.DateTimeStyles.None, out fecha))
					elemento.fecha = fecha;
				elementos.Add(elemento);
			}

			ClanModelo clan = string.IsNullOrEmpty(Usuario.GetInstance().IdClan) ? null : ClanesControlador.GetInstance().GetClanPorIdSinRefrescar(Usuario.GetInstance().IdClan);
			if (clan != null && !string.IsNullOrEmpty(clan.Mensaje))
			{
				ElementoOrdenado elemento = new ElementoOrdenado();
				elemento.mensajeClan = clan.Mensaje;
				elemento.fecha = clan.FechaMensaje;
				elementos.Add(elemento);
			}

			elementos.Sort((a, b) => b.fecha.CompareTo(a.fecha));
			if (textoVacio != null)
				textoVacio.cachedGameObject.SetActive(elementos.Count == 0);
			lista.InitTableView(new ArrayList(elementos), 0);
		}
	}
}
