/*
 * Moves one pooled tower projectile toward a unit and applies the hit. LanzarProyectil activates
 * it at its parent's position and starts CicloProyectil, which on each frame recomputes the travel
 * time and drives iTween.MoveUpdate toward the target's latest position. If the target is gone or
 * out of the tower's reach, it finishes the flight to the last known position and then deactivates
 * after one second; coming within 2 units calls Hit. enUso tells the pool whether the projectile
 * is busy.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Proyectil de la torre
/// </summary>
public class Proyectil : MonoBehaviour {

	Torre torre;
	Transform origenProyectil;
	Transform destinoProyectil;
	float velocidad;
	public bool enUso;
	protected tk2dSprite spriteFlecha;
	private float lastTimeTravel;
	private Vector3 parabolaCurve;
	private Vector3[] path = new Vector3[2];
	Vector3 lastPositionTarget = Vector3.zero;
	// Use this for initialization
	void Awake () 
	{
		// Expects the Torre two levels up the hierarchy; the speed is read once here, so later
		// changes in the tower are not seen.
		torre = transform.parent.parent.gameObject.GetComponent<Torre>();
		
		velocidad = torre.GetVelocidadProyectil();
		
		
		spriteFlecha = transform.FindChild("Visual").GetComponent<tk2dSprite>();
	}

	void Start () 
	{
		
	}


	void Update()
	{
	}
	
	public void LanzarProyectil(Transform origen, Transform destino, string sprite)
	{
		enUso = true;
		gameObject.SetActive(true);
		gameObject.transform.position = gameObject.transform.parent.position;
		spriteFlecha.SetSprite(sprite);
		
		origenProyectil = gameObject.transform.parent;
		destinoProyectil = destino;
		StartCoroutine(CicloProyectil());
	}
	
	IEnumerator CicloProyectil()
	{
		while(true)
		{
			float travelTime;
			if((destinoProyectil == null) || !torre.IsAlcanzable(destinoProyectil.gameObject))
			{
				travelTime = Vector3.Distance(transform.position,lastPositionTarget) / velocidad;
				if(transform.position == lastPositionTarget)
				{
					yield return new WaitForSeconds(1f);
					gameObject.SetActive(false);
					enUso = false;
					yield break;
				}
			}
			else
			{
				// Travel time is distance over speed: 10 units at speed 20 gives 0.5 seconds. It
				// is recomputed every frame, so the move keeps a steady speed while the target
				// moves.
				travelTime = Vector3.Distance(transform.position,destinoProyectil.position) / velocidad;
				lastTimeTravel = travelTime;
				lastPositionTarget = destinoProyectil.position;
			}
			
			
			
			
			iTween.MoveUpdate(gameObject, iTween.Hash("position", lastPositionTarget, "time", travelTime, "easetype", "linear",
				"looktarget", lastPositionTarget, "orienttopath", true));
			
			// When Hit deactivates the object, this coroutine stops too, as Unity halts coroutines
			// on inactive objects.
			if(Mathf.Abs((lastPositionTarget - transform.position).magnitude) < 2)
			{
				Hit();
			}
			yield return 0;
		}
	}
	
	void NoHit()
	{
		StartCoroutine(EndNoHit());
	}
	
	IEnumerator EndNoHit()
	{
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(false);
		enUso = false;
	}
	
	void Hit()
	{
		// enUso is cleared before the null checks; a projectile whose target is gone is retired
		// here without dealing damage.
		enUso = false;
		if(destinoProyectil == null) { gameObject.SetActive(false); return; }
		GameManager.GetInstance().CreaImpacto(destinoProyectil.transform.position);
		if((destinoProyectil == null) || (torre == null)) return;
		//modificar las salud de la unidad y eliminarlo si es necesario
		destinoProyectil.gameObject.GetComponent<Unidad>().Hit(torre);
		
		//lo reseteamos para poder usarlo luego
		gameObject.SetActive(false);
	}

	void OnDrawGizmos()
	{
		if(destinoProyectil == null) return;
		iTween.DrawLine(new Transform[]{transform, destinoProyectil}, Color.green);

	}
	

}
