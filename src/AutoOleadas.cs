/*
 * Sends waves of units automatically once GameManager reports start. The coroutine slides the sign
 * in, counts down tiempoPrimeraOleada, and then loops until finished. Each pass launches one wave
 * string from MatrizBalance, waits that wave's pause, and moves oleadaActual to the next wave,
 * going back to 0 after the last one. CuentaAtras also adds up the seconds since the previous
 * wave.
 */
using System.Collections;
using UnityEngine;

public class AutoOleadas : MonoBehaviour
{
	protected int oleadaActual;
	
	public GameObject cartel;
	
	public tk2dTextMesh textoCartel;
	
	private float tiempoDesdeAnteriorOleada;
	
	public float tiempoPrimeraOleada = 10f;
	
	public float tiempoEntreUnidades = 0.2f;
	
	public void LanzaOleadas()
	{
		base.StartCoroutine("DoLanzaOleadas");
	}
	
	private IEnumerator DoLanzaOleadas()
	{
		this.oleadaActual = 0;
		this.tiempoDesdeAnteriorOleada = 0f;
		while (!GameManager.GetInstance().start)
		{
			yield return new WaitForSeconds(0.5f);
		}
		iTween.MoveTo(this.cartel.gameObject, iTween.Hash(new object[]
		{
			"y",
			28f,
			"time",
			1f,
			"easetype",
			iTween.EaseType.easeInOutBack
		}));
		yield return base.StartCoroutine("CuentaAtras", this.tiempoPrimeraOleada);
		while (!GameManager.GetInstance().finished)
		{
			this.tiempoDesdeAnteriorOleada = 0f;
			string oleada = MatrizBalance.OLEADAS[this.oleadaActual];
			for (int i = 0; i < oleada.Length; i++)
			{
				// Each character is a 1-based digit, so the wave "312" launches units 2, 0 and 1,
				// with tiempoEntreUnidades between them. int.Parse throws on any character that is
				// not a digit.
				int sigUnidad = int.Parse(oleada[i].ToString()) - 1;
				GameManager.GetInstance().youPlayer.LanzarUnidades(GameManager.GetInstance().numPlayerRival, sigUnidad, Vector3.zero, true);
				yield return new WaitForSeconds(this.tiempoEntreUnidades);
			}
			yield return base.StartCoroutine("CuentaAtras", MatrizBalance.TIEMPO_ENTRE_OLEADAS[this.oleadaActual]);
			this.oleadaActual++;
			if (this.oleadaActual >= MatrizBalance.OLEADAS.Length)
			{
				this.oleadaActual = 0;
			}
		}
		yield break;
	}
	
	private IEnumerator CuentaAtras(float tiempoAEsperar)
	{
		// Counts down to 0 inclusive, so a value of 10 shows "10" through "00" and waits 11
		// seconds.
		for (float i = tiempoAEsperar; i >= 0f; i -= 1f)
		{
			this.textoCartel.text = i.ToString("00");
			yield return new WaitForSeconds(1f);
			this.tiempoDesdeAnteriorOleada += 1f;
		}
		yield break;
	}
}
