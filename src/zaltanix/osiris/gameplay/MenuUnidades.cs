/*
 * Tracks which unit category button is open, with a second press on the same button leaving none
 * open, and drives a construction info panel with a unit's stats. The panel closes by itself seven
 * seconds after the last unit click, and showing it also hides the tower menu.
 */
using UnityEngine;
using System.Collections;

namespace zaltanix.osiris.gameplay
{
	public class MenuUnidades : MonoBehaviour
	{
		public static MenuUnidades _instance = null;

		public BotonCategoriaUnidad[] botones;
		protected BotonCategoriaUnidad seleccionado;
		public PanelInformativoConstruccion panel;

		void Awake()
		{
			// The static reference is set on Awake and cleared on OnDisable, so it is null
			// whenever this menu is disabled.
			_instance = this;
		}

		void OnDisable()
		{
			_instance = null;
		}

		public BotonCategoriaUnidad Seleccionado
		{
			get{return seleccionado;}
			set{seleccionado = value;}
		}

		public void AbreMenu(BotonCategoriaUnidad nuevo)
		{
			// Every sibling button gets OnCerrarTodo before the toggle, so all categories close
			// first.
			nuevo.transform.parent.BroadcastMessage("OnCerrarTodo");
			if(seleccionado == nuevo)
			{
				seleccionado = null;
				return;
			}

			seleccionado = nuevo;
		}

		public void OnBeforeAnimation()
		{
			foreach(BotonCategoriaUnidad boton in botones)
			{
				if(boton != seleccionado)
				{
					panel.Close();
					// StopCoroutine with a string only stops coroutines started by that same
					// string, which is why StartCoroutine is called with the name too.
					StopCoroutine("OcultarPanelInfo");
					boton.PreparaAnimacionAbrirse();
				}else
				{
					boton.PreparaAnimacionCerrarse();
				}
			}
		}

		public void OnPrimerClick(UnidadModelo ud)
		{
			string[] e = new string[4];
			string[] s = new string[4];
			string b = string.Empty;

			zaltanix.osiris.almacen.AlmacenUnidades._GetInformacion(ud, ref s, ref e, ref b);

			// Keeps only the text before the first slash, e.g. "40/40" becomes "40".
			s[2] = s[2].Substring(0, s[2].IndexOf("/"));

			panel.Show(Language.Get("GS_UNIT_" + (ud.idTextos) + "_NAME", "GESTION"), Language.Get("GS_UNIT_" + (ud.idTextos) + "_DESCRIPTION", "GESTION"), s, e);

			StopCoroutine("OcultarPanelInfo");
			// Stopping and restarting resets the seven-second auto-close timer on each click.
			StartCoroutine("OcultarPanelInfo");
			TorreUIManager._instance.OcultarMenuTorre();
		}

		public void OcultarExtras()
		{
			FuerzaCerrarPanelInfo();
			if(Seleccionado)
			{
				Seleccionado.transform.parent.BroadcastMessage("OnCerrarTodo");
			}
		}

		public void FuerzaCerrarPanelInfo()
		{
			StopCoroutine("OcultarPanelInfo");
			panel.Close();
		}

		IEnumerator OcultarPanelInfo()
		{
			yield return new WaitForSeconds(7f);
			panel.Close();
		}
	}
}
