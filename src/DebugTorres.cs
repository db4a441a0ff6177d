/*
 * Inspector-linked references to a tower, label, waypoint, target, player, magic indicator and
 * NGUI camera, with no behaviour.
 */
using UnityEngine;
using zaltanix.util;
using zaltanix.osiris.gameplay;

public class DebugTorres : zaltanix.util.MonoBehaviour
{
	public TorreControlador torre;
	public UILabel editNivel;
	
	public Waypoint waypoint;
	public Transform target;
	public JugadorControlador jugador;
	public IndicadorMagia magia;
	public UICamera nguiCamera;

}
