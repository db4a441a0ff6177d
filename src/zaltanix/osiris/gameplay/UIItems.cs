/*
 * Handles using consumable items during gameplay. OnClick checks and decrements the local user's
 * count, sends the new count to the server in a coroutine, applies the item's effect by id using
 * its model parameter, then refreshes the inventory menu. The effects are extra lives, extra gold,
 * a staggered meteor strike on non-local units, or a timed halving of rival unit speed. Awake
 * publishes the instance in a static field and OnDisable clears it, so other code can reach it
 * only while it is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.almacen;
using zaltanix.util;

namespace zaltanix.osiris.gameplay
{
	public class UIItems : zaltanix.util.MonoBehaviour 
	{
		public static UIItems _instance;
		public MenuInventario inventario;

		public UIItems(){}

		void Awake()
		{
			_instance = this;
		}

		void OnDisable()
		{
			_instance = null;
		}

		/// <summary>
		/// Waits for the server request but never checks its result, so the local decrement stands
		/// either way.
		/// </summary>
		IEnumerator ActualizaItem(int idItem, int cantidad)
		{
			PeticionGeneral pet = new PeticionGeneral(idItem, cantidad);
			yield return StartCoroutine(pet.WaitEjecucion());
		}

		public void OnClick(int idConsumible)
		{
			// The count is decremented locally before the server request, only when it
			// is above zero.
			if(Usuario.GetInstance().InventariConsumibles[idConsumible] <= 0) return;
			Usuario.GetInstance().InventariConsumibles[idConsumible]--;
			StartCoroutine(ActualizaItem(idConsumible, Usuario.GetInstance().InventariConsumibles[idConsumible]));
			var m = AlmacenConsumibles._GetModelo(idConsumible);
			int parametro = m.parametro;
			// An id with no case here, such as 4, is still used up and the menu refreshed, but no
			// effect is applied.
			switch(idConsumible)
			{
			case 1:
				GameplayController._instance.jugadorLocal.SumarVidas(parametro);
				break;
			case 2:
				StartCoroutine(_LanzaMeteoritos());
				break;
			case 3:
				GameplayController._instance.jugadorLocal.SumarOro(parametro);
				break;
			case 0:
				StartCoroutine(_Ralentizar(parametro));
				break;
			}
			inventario.Refrescar();
		}

		/// <summary>
		/// Each non-local unit gets a pooled projectile fired from 25 units right and 50 above it,
		/// one every 0.1 seconds; the integer Random.Range overload excludes its maximum, so each
		/// target offset is -1 or 0.
		/// </summary>
		IEnumerator _LanzaMeteoritos()
		{
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("UNIDAD"))
			{
				if(go == null) continue;
				UnidadControlador uc = go.GetComponent<UnidadControlador>();
				if(uc.getModelo().bando != UnidadModelo.BandoUnidad.LOCAL)
				{
					GameObject g = GameObjectPool._instance.getObject(0);
					ProyectilControlador p = g.GetComponent<ProyectilControlador>();
					p.setModelo(AlmacenProyectiles._GetProyectilGameplay(104, GameplayController._instance.jugadorLocal.condiciones).Clone());
					p.modificadorDamage = GameplayController._instance.jugadorLocal.modelo.modificadorAtaqueTorres;
					Vector3 clickPos = go.transform.position;
					p.LanzarCiego(clickPos + new Vector3(25, 50, 0), clickPos + new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0));
					g.GetComponent<SpriteTweenAlpha>().PlayForward();
					yield return new WaitForSeconds(0.1f);
				}
			}
		}

		IEnumerator _Ralentizar(float tiempo)
		{
			Debug.Log("RALENTIZANDO!");
			List<UnidadControlador> listaUnidades = new List<UnidadControlador>();
			// The 0.5 multiplier halves rival unit speed, and the returned handle is kept so
			// exactly this modifier is removed after tiempo seconds.
			Modificador m = GameplayController._instance.jugadorRival.modelo.modificadorVelocidadUnidades.Add(new ModificadorMultiplicador(0.5f));
			foreach(GameObject go in GameObject.FindGameObjectsWithTag("UNIDAD"))
			{
				UnidadControlador uc = go.GetComponent<UnidadControlador>();
				listaUnidades.Add(uc);
				// Refreshing waypoints lets units pick up the new speed; the same units are
				// refreshed again after removal, skipping any destroyed in between.
				uc.RefreshWaypoint();
			}
			yield return new WaitForSeconds(tiempo);
			GameplayController._instance.jugadorRival.modelo.modificadorVelocidadUnidades.Delete(m);
			foreach(UnidadControlador uc in listaUnidades)
			{
				if(uc != null)
				{
					uc.RefreshWaypoint();
				}
			}
			Debug.Log("VELOCIDAD NORMAL!");
		}
	}
}
