using System.Collections;
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Boton de un grupo de hechizos (ataque o defensa): al pulsarlo despliega o recoge sus
	/// BotonHechizoIndividual, lanza el hechizo elegido y queda bloqueado el tiempo de recarga del
	/// hechizo. La lluvia de meteoritos espera a que se toque el mapa (FullClick).
	/// </summary>
	public class BotonHechizos : zaltanix.util.MonoBehaviour
	{
		public UITweener tweenMenu;
		public BotonHechizoIndividual[] botones;
		public GameObject panelInformacion;
		public UILabel textoInformacion;
		public Transform posicionInformacionMeteoritos;
		public UISprite sprite;
		public string spriteBloqueado = "boton_torre_candado";

		[HideInInspector]
		public bool mostrado;
		[HideInInspector]
		public bool bloqueado;

		private string spriteOriginal;
		private Vector3 posicionInformacionOriginal;
		private HechizoModelo meteoritosPendientes;

		void Start()
		{
			if (sprite != null)
				spriteOriginal = sprite.spriteName;
			if (panelInformacion != null)
			{
				posicionInformacionOriginal = panelInformacion.transform.localPosition;
				panelInformacion.SetActive(false);
			}
		}

		public void OnClick()
		{
			if (bloqueado)
			{
				AudioCollection._instance.Play("gui_error");
				return;
			}
			AudioCollection._instance.Play("gui_click");
			if (mostrado)
				Ocultar();
			else
				Mostrar();
		}

		public void Mostrar()
		{
			mostrado = true;
			RestablecerBotones(null);
			tweenMenu.PlayForward();
		}

		public void Ocultar()
		{
			mostrado = false;
			OcultarInformacion();
			tweenMenu.PlayReverse();
		}

		/// <summary>
		/// Puts every spell button but the given one back to its normal sprite, so only one can be
		/// waiting for its confirmation tap.
		/// </summary>
		public void RestablecerBotones(GameObject excepto)
		{
			foreach (BotonHechizoIndividual boton in botones)
			{
				if (boton.gameObject != excepto)
					boton.RestableceSprite();
			}
		}

		public void MostrarInformacion(string texto)
		{
			textoInformacion.text = texto;
			panelInformacion.transform.localPosition = posicionInformacionOriginal;
			panelInformacion.SetActive(true);
		}

		public void OcultarInformacion()
		{
			panelInformacion.SetActive(false);
		}

		/// <summary>
		/// While the meteor shower waits for its target, the hint moves out of the way of the map.
		/// </summary>
		public void MoverPanelInformacion()
		{
			if (posicionInformacionMeteoritos != null)
				panelInformacion.transform.position = posicionInformacionMeteoritos.position;
		}

		public void Bloquea(float tiempo)
		{
			StopCoroutine("DoBloquea");
			StartCoroutine("DoBloquea", tiempo);
		}

		private IEnumerator DoBloquea(float tiempo)
		{
			bloqueado = true;
			if (mostrado)
				Ocultar();
			if (sprite != null)
				sprite.spriteName = spriteBloqueado;
			yield return new WaitForSeconds(tiempo);
			if (sprite != null)
				sprite.spriteName = spriteOriginal;
			bloqueado = false;
		}

		public void OnClickHechizo1() { Lanzar(AlmacenHechizos.PAZ); }
		public void OnClickHechizo2() { Lanzar(AlmacenHechizos.ECLIPSE); }
		public void OnClickHechizo3() { Lanzar(AlmacenHechizos.CONGELAR); }
		public void OnClickHechizo4() { Lanzar(AlmacenHechizos.METEOROS); }
		public void OnClickHechizoAtaque1() { Lanzar(AlmacenHechizos.TORMENTA_ARENA); }
		public void OnClickHechizoAtaque2() { Lanzar(AlmacenHechizos.VELOCIDAD); }
		public void OnClickHechizoAtaque3() { Lanzar(AlmacenHechizos.REGATEO); }
		public void OnClickHechizoAtaque4() { Lanzar(AlmacenHechizos.ARMADURA_OSIRIS); }

		/// <summary>
		/// The spell level is the tier the local player's conditions allow for that type.
		/// </summary>
		private HechizoModelo GetHechizo(int tipo)
		{
			int id = GameplayController._instance.jugadorLocal.condiciones.getHechizoId(tipo);
			return AlmacenHechizos._GetHechizo(id, CondicionesPartida.GetInstance().TierHechizos[id]);
		}

		private void Lanzar(int tipo)
		{
			GameplayController gc = GameplayController._instance;
			HechizoModelo hechizo = GetHechizo(tipo);
			int local = gc.jugadorLocal.modelo.numPlayer;
			int rival = gc.jugadorRival.modelo.numPlayer;

			switch (tipo)
			{
			case AlmacenHechizos.PAZ:
				gc.HechizoPaz(local, hechizo);
				break;
			case AlmacenHechizos.ECLIPSE:
				gc.HechizoEclipse(local, hechizo);
				break;
			case AlmacenHechizos.CONGELAR:
				gc.HechizoCongelar(rival, hechizo);
				break;
			case AlmacenHechizos.METEOROS:
				// Cast when the map is tapped; see LanzarMeteoritos. The menu closes but the hint
				// stays up meanwhile.
				meteoritosPendientes = hechizo;
				mostrado = false;
				tweenMenu.PlayReverse();
				FullClick._instance.Enable(gameObject, "LanzarMeteoritos", tipo);
				return;
			case AlmacenHechizos.TORMENTA_ARENA:
				gc.HechizoTormentaArena(rival, hechizo);
				break;
			case AlmacenHechizos.VELOCIDAD:
				gc.HechizoVelocidad(local, hechizo);
				break;
			case AlmacenHechizos.REGATEO:
				gc.HechizoRegateo(local, hechizo);
				break;
			case AlmacenHechizos.ARMADURA_OSIRIS:
				gc.HechizoArmadura(local, hechizo);
				break;
			}
			Bloquea(hechizo.tiempoDesactivacion);
		}

		/// <summary>
		/// FullClick calls this with the spell type once the player taps the target point.
		/// </summary>
		public void LanzarMeteoritos(int tipo)
		{
			HechizoModelo hechizo = meteoritosPendientes != null ? meteoritosPendientes : GetHechizo(tipo);
			meteoritosPendientes = null;
			GameplayController gc = GameplayController._instance;
			int local = gc.jugadorLocal.modelo.numPlayer;
			Vector3 destino = FullClick._instance.lastPositionGameplay;
			gc.HechizoMeteoritos(local, (int)hechizo.cantidad2, (int)hechizo.cantidad1, destino.x, destino.y);
			if (GameplayController.InNet)
				NetworkGameplay._instance.Meteoritos(local, (int)hechizo.cantidad2, (int)hechizo.cantidad1, destino.x, destino.y);
			OcultarInformacion();
			Bloquea(hechizo.tiempoDesactivacion);
		}
	}
}
