/*
 * Runs the app's start-up steps in two phases through one object that survives scene loads.
 * InicializarAntesLogin lowers the user's invitation counters and starts the App42 API when
 * App42Api has an instance. InicializarTrasLogin starts Facebook social features, and stores a
 * first-install flag in PlayerPrefs when the device was not registered before. While that flag is
 * set, it registers the device with App42 using the local user's id.
 */
using UnityEngine;
using zaltanix.osiris.almacen;
using MiniJSON;
using zaltanix.util;

namespace zaltanix.osiris
{
	public class InicializacionGeneral : zaltanix.util.MonoBehaviour
	{
		private const string KEY_PRIMERA_INSTALACION = "PrimeraInstalacion";

		private static InicializacionGeneral instance;

		/// <summary>
		/// Looks for an existing instance, then for one in the scene, and creates a new GameObject
		/// with the component as a last resort.
		/// </summary>
		public static InicializacionGeneral GetInstance ()
		{
			if (instance == null) {
				instance = FindObjectOfType (typeof(InicializacionGeneral)) as InicializacionGeneral;
				if (instance == null) {
					GameObject singleton = new GameObject ("InicializacionGeneral");
					instance = singleton.AddComponent<InicializacionGeneral> ();
				}
			}
			return instance;
		}

		#region Propiedades

		/// <summary>
		/// Indica si es la primera vez que se inicia la aplicación en este dispositivo.
		/// </summary>
		/// <value><c>true</c> si primera instalacion; en caso contrario, <c>false</c>.</value>
		private bool PrimeraInstalacion {
			// The value defaults to false until InicializarTrasLogin stores true, and it persists
			// between runs.
			get{ return PlayerPrefsX.GetBool (KEY_PRIMERA_INSTALACION, false); }
			set{ PlayerPrefsX.SetBool (KEY_PRIMERA_INSTALACION, value); }
		}

		#endregion

		// ************ Inicio de los metodos ************

		#region Ciclo de vida de la actividad

		void Awake ()
		{
			// Patron Singleton
			if (instance == null) {
				instance = this;
				if (Application.isPlaying) {
					DontDestroyOnLoad (gameObject);
				}
			} else if (instance != this) {
				Debug.Log ("Instancia innecesaria de InicializacionGeneral descartada.");
				Destroy (gameObject);
				return;
			}
		}

		#endregion

		#region Métodos Públicos

		/// <summary>
		/// Inicializacions antes del login.
		/// </summary>
		public void InicializarAntesLogin ()
		{
			Debug.Log ("Inicio InicializarAntesLogin");

			// Reducir Contadores invitaciones
			Debug.Log ("ReducirContadoresInvitaciones");
			Usuario.GetInstance ().ReducirContadoresInvitaciones ();

			if (App42Api.GetInstance () != null) {
				Debug.Log ("App42Api IniciarApi");
				App42Api.GetInstance ().IniciarApi ("YOUR_APP42_API_KEY", "YOUR_APP42_SECRET_KEY");
				Debug.Log ("Fin InicializarAntesLogin");
			}
		}

		/// <summary>
		/// Inicializacions tras el login.
		/// </summary>
		public void InicializarTrasLogin ()
		{
			Debug.Log ("Inicio InicializarTrasLogin");

			Debug.Log ("FacebookApi IniciarFacebookSocial");
			FacebookApi.GetInstance ().IniciarFacebookSocial ();

			if (!GeneralConfig.registradoPreviamente) {
				
				Debug.Log ("Primera instalacion");
				// Nothing here sets the flag back to false, so every later InicializarTrasLogin
				// registers the device again.
				PrimeraInstalacion = true;
			}

			if (PrimeraInstalacion) {
				
				Debug.Log ("App42Api RegistrarDispositivo");
				if (App42Api.GetInstance () != null) {
					App42Api.GetInstance ().RegistrarDispositivo (GameConfig.GetUsuarioLocalData ().GetId ());
				}
			}
			Debug.Log ("Fin InicializarTrasLogin");
		}

		#endregion
	}
}
