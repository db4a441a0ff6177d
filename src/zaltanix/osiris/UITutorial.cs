/*
 * Runs the tutorial overlay: a left soldier avatar and a right Horus avatar, each with a speech
 * bubble, an expression sprite and a voice clip; a pointer arrow; full-screen tips that pause
 * gameplay; and a sliding mini tip that opens a full tip when clicked. Other code reaches the
 * overlay through the static _instance. Opening a tip starts a coroutine that pauses gameplay half
 * a second later. Closing a tip cancels that coroutine by name, resumes gameplay, reverses the
 * tip's tweens and deactivates it 0.4 real seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris {
	public class UITutorial : zaltanix.util.MonoBehaviour {

		/// <summary>
		/// Set in Awake and cleared in OnDisable. Awake runs only once per object, so after the
		/// component is disabled and re-enabled this stays null.
		/// </summary>
		static public UITutorial _instance;
	
		public GameObject avatarIzquierda;
		public UITweener animacionAvatarIzquierda;
		public UITweener animacionBocadilloIzquierda;
		public UISprite expresionAvatarIzquierda;
		public TweenScale animacionBocadilloIzquierdaCambio;
		public UILabel textoIzquierda;
		protected string baseExpresionIzquierda = "soldado_tutorial_expresion_";
	
		public GameObject avatarDerecha;
		public UITweener animacionAvatarDerecha;
		public UITweener animacionBocadilloDerecha;
		public UISprite expresionAvatarDerecha;
		public TweenScale animacionBocadilloDerechaCambio;
		public UILabel textoDerecha;
		protected string baseExpresionDerecha = "horus_tutorial_expresion_";
		
		public GameObject flechaIndicadora;
		public TweenAlpha animacionAparecer;

		/// <summary>
		/// A value of -1 means no expression has been voiced yet, so the first call always plays a
		/// clip. The Decir methods compare against these to skip replaying the same voice clip.
		/// </summary>
		protected int ultimaExpresionSoldado =-1;
		protected int ultimaExpresionHorus = -1;
		
		public GameObject pulsaAquiDerecha;
		public GameObject pulsaAquiIzquierda;
		public GameObject Bufido;
		
		public GameObject miniTip;
		public UILabel miniTipTitulo;
		public List<GameObject> tips = new List<GameObject>();
		/// <summary>
		/// ClickOnMiniTip acts only while miniTipAbierto is true and miniTipAnimandose is false.
		/// MostrarMiniTip sets miniTipAnimandose, and miniTipDestino is the tip index opened on
		/// click.
		/// </summary>
		public bool miniTipAbierto = false;
		public bool miniTipAnimandose = false;
		public int miniTipDestino;
		public GameObject backClick;
		
		public string BaseExpresionIzquierda {
			get { return baseExpresionIzquierda;}
			set { baseExpresionIzquierda = value;}
		}
		
		
		public string BaseExpresionDerecha {
			get { return baseExpresionDerecha;}
			set { baseExpresionDerecha = value;}
		}
		
		void Awake()
		{
			_instance = this;
		}
	
		void OnDisable()
		{
			_instance = null;
		}
		
		void Start()
		{
			// Found by name at Start and may be null, which is why AbrirTip and CerrarTip check it
			// before toggling.
			backClick = GameObject.Find("BackClick");
			pulsaAquiDerecha.SetActive(false);
			pulsaAquiIzquierda.SetActive(false);
		}
		
		/// <summary>
		/// Started by name so CerrarTip can cancel it with StopCoroutine("EsperarParaPausar").
		/// WaitForSeconds counts scaled time.
		/// </summary>
		IEnumerator EsperarParaPausar()
		{
			yield return new WaitForSeconds(0.5f);
			GameplayController._instance.PausarGameplay();

		}
		
		/// <summary>
		/// The id indexes tips, so an out-of-range id throws. Each tip object needs TweenAlpha and
		/// TweenScale components.
		/// </summary>
		public void AbrirTip(int id)
		{
			tips[id].SetActive(true);
			tips[id].GetComponent<TweenAlpha>().PlayForward();
			tips[id].GetComponent<TweenScale>().PlayForward();
			if(backClick!=null)backClick.SetActive(false);
			StartCoroutine("EsperarParaPausar");
		}
		
		public bool tipActivo(int id)
		{
			return tips[id].activeSelf;
		}
		
	
		public void CerrarTip(int id)
		{
			
			// If the tip is closed within 0.5 s of opening, this stops the delayed pause from
			// firing after the resume below.
			StopCoroutine("EsperarParaPausar");
			GameplayController._instance.ReanudarGameplay();
			tips[id].GetComponent<TweenAlpha>().PlayReverse();
			tips[id].GetComponent<TweenScale>().PlayReverse();
			StartCoroutine(DesactivaTip(tips[id]));
			if(backClick!=null)backClick.SetActive(true);
		}
		
		/// <summary>
		/// Counts realtimeSinceStartup, so the 0.4 s wait ignores Time.timeScale. The wait lets the
		/// reversed tweens play before the object is deactivated.
		/// </summary>
		IEnumerator DesactivaTip(GameObject g)
		{
			float tiempoInicial = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup-tiempoInicial<0.4f)
			{
				yield return null;
			}
			g.SetActive(false);
		}
		
		
		public void MostrarMiniTip(int tipParaAbrir, string tipTitulo)
		{
			miniTip.SetActive(true);
			miniTipTitulo.text = tipTitulo;
			miniTip.GetComponent<TweenPosition>().Play();
			miniTipDestino = tipParaAbrir;
			
			miniTipAnimandose = true;
		}
		
		public void ClickOnMiniTip()
		{
			Debug.Log("ClickOnMiniTip "+miniTipAnimandose);
			if (miniTipAbierto && !miniTipAnimandose)
			{
				// Setting the flag here blocks a second click from reopening the tip before the
				// mini tip finishes animating.
				miniTipAnimandose = true;
				OcultarMiniTip();
				AbrirTip(miniTipDestino);
			}

		}
		
		public void OcultarMiniTip()
		{
			if (miniTipAbierto)
			{
				miniTip.GetComponent<TweenPosition>().PlayReverse();
			}
		}

		/// <summary>
		/// Expressions 1 to 4 pick distinct clips, and any other value plays the normal clip. Every
		/// value is still stored, so calling 5 and then 1 plays the normal clip twice.
		/// </summary>
		public void DecirExpresionSoldado(int expresion)
		{
			if (ultimaExpresionSoldado==expresion)
			{
				return;
			}
			ultimaExpresionSoldado = expresion;
			switch (expresion)
			{
			case 1:
				zaltanix.util.AudioCollection._instance.Play("habla_soldado_normal");
				break;
			case 2:
				zaltanix.util.AudioCollection._instance.Play("habla_soldado_sorprendido");
				break;
			case 3:
				zaltanix.util.AudioCollection._instance.Play("habla_soldado_alivio");
				break;
			case 4:
				zaltanix.util.AudioCollection._instance.Play("habla_soldado_rie");
				break;
			default:
				zaltanix.util.AudioCollection._instance.Play("habla_soldado_normal");
				break;
			}
		}
		
		public void DecirExpresionHorus(int numero)
		{
			// Clamping maps 7 to 3 and -2 to 0. Zero plays the "ey" clip, and 1 to 3 play
			// "habla_horus_" plus the number. Only the sound uses the clamped value: the sprite in
			// TextoDerecha uses the raw expression.
			numero = Mathf.Clamp(numero, 0, 3);
			if (ultimaExpresionHorus==numero)
			{
				return;
			}
			ultimaExpresionHorus = numero;
			if (numero==0)
			{
				zaltanix.util.AudioCollection._instance.Play("habla_horus_ey");
			}
			else
			{
				zaltanix.util.AudioCollection._instance.Play("habla_horus_"+numero);
			}
		}
	
		
		public void MostrarAvatarIzquierda(string texto, int expresion)
		{
			DecirExpresionSoldado(expresion);
			avatarIzquierda.SetActive(true);
			animacionAvatarIzquierda.gameObject.SetActive(true);
			textoIzquierda.text = texto;
			animacionAvatarIzquierda.PlayForward();
			animacionBocadilloIzquierda.PlayForward();
            // The sprite name is the base prefix plus the number; with the default prefix,
            // expression 2 gives "soldado_tutorial_expresion_2".
            expresionAvatarIzquierda.spriteName = BaseExpresionIzquierda + expresion; 
		}

        public void MostrarBufido()
        {
            Bufido.SetActive(true);
            Bufido.GetComponent<TweenPosition>().ResetToBeginning();
            Bufido.GetComponent<TweenPosition>().PlayForward();
            Bufido.GetComponent<TweenAlpha>().ResetToBeginning();
            Bufido.GetComponent<TweenAlpha>().PlayForward();
       }

		public void TextoIzquierda(string texto, int expresion)
		{
			DecirExpresionSoldado(expresion);
			animacionBocadilloIzquierdaCambio.ResetToBeginning();
			animacionBocadilloIzquierdaCambio.PlayForward();
            textoIzquierda.text = texto;
            expresionAvatarIzquierda.spriteName = BaseExpresionIzquierda + expresion;
		}
		
		public void OcultarAvatarIzquierda()
		{
			animacionBocadilloIzquierda.PlayReverse();
			animacionAvatarIzquierda.PlayReverse();
		}
		
		IEnumerator _DesactivarAvatarIzquierda(float secs)
		{
			yield return new WaitForSeconds(secs);
			avatarIzquierda.SetActive(false);
		}
	
		public void MostrarAvatarDerecha(string texto, int expresion)
		{
			// Always voices clip 0 on show, whatever expression is passed; the expression only
			// selects the sprite.
			DecirExpresionHorus(0);
			avatarDerecha.SetActive(true);
			animacionAvatarDerecha.gameObject.SetActive(true);
			textoDerecha.text = texto;
			animacionAvatarDerecha.PlayForward();
			animacionBocadilloDerecha.PlayForward();
            expresionAvatarDerecha.spriteName = BaseExpresionDerecha + expresion;
		}
		
		public void TextoDerecha(string texto, int expresion)
		{
			DecirExpresionHorus(expresion);
			animacionBocadilloDerechaCambio.ResetToBeginning();
			animacionBocadilloDerechaCambio.PlayForward();
            textoDerecha.text = texto;
            expresionAvatarDerecha.spriteName = BaseExpresionDerecha + expresion;
		}
		
		public void OcultarAvatarDerecha()
		{
			animacionBocadilloDerecha.PlayReverse();
			animacionAvatarDerecha.PlayReverse();
		}
		
		IEnumerator _DesactivarAvatarDerecha(float secs)
		{
			yield return new WaitForSeconds(secs);
			avatarDerecha.SetActive(false);
		}

		public void MostrarFlecha(Vector3 pos, float rotacion)
		{
			// Cancels a pending _OcultarFlecha so an earlier hide cannot switch off the arrow
			// being shown now.
			StopCoroutine("_OcultarFlecha");
			flechaIndicadora.SetActive(true);
			flechaIndicadora.transform.eulerAngles = new Vector3(0,0,rotacion);
			// Positions the arrow through the anchor component. MostrarFlechaGUI instead disables
			// the anchor and writes transform.position directly, as FelchaGUIPosicion does
			// afterwards.
			flechaIndicadora.GetComponent<zaltanix.util.AnclaNGUI2dToolkitPosition>().enabled = true;
			flechaIndicadora.GetComponent<zaltanix.util.AnclaNGUI2dToolkitPosition>().SetPosicion(pos);
			animacionAparecer.ResetToBeginning();
			animacionAparecer.PlayForward();
		}
		
		public void MostrarFlechaGUI(Vector3 pos, float rotacion)
		{
			StopCoroutine("_OcultarFlecha");
			flechaIndicadora.SetActive(true);
			flechaIndicadora.GetComponent<zaltanix.util.AnclaNGUI2dToolkitPosition>().enabled = false;
         	
			flechaIndicadora.transform.position = pos;
			flechaIndicadora.transform.eulerAngles = new Vector3(0, 0, rotacion);
			animacionAparecer.ResetToBeginning();
			animacionAparecer.PlayForward();
		}
		
		public void FelchaGUIPosicion(Vector3 pos)
		{
			flechaIndicadora.transform.position = pos;
		}

		public void OcultarFlecha()
		{
			StartCoroutine ("_OcultarFlecha");
		}
		
		/// <summary>
		/// Started by name so both MostrarFlecha variants can cancel it. The wait matches the
		/// fade's duration in scaled time before the arrow is deactivated.
		/// </summary>
		IEnumerator _OcultarFlecha()
		{
			animacionAparecer.PlayReverse();
			yield return new WaitForSeconds(animacionAparecer.duration);
			flechaIndicadora.SetActive(false);
		}
		
	/// <summary>
	/// Deactivates the arrow at once, without the reverse fade.
	/// </summary>
	public void OcultarFlechaInmediato()
		{
			flechaIndicadora.SetActive(false);
		}
		
	}
}
