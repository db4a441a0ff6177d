/*
 * Fetches one banner texture at a time and keeps a status so that repeat requests for the same id
 * are answered from state. A call made while a download is running gets false, a ready texture for
 * that id gets true at once, and an id flagged as ignored in PlayerPrefs gets false without a
 * request. Ignore writes that flag for the most recently requested id.
 */
using UnityEngine;
using System.Collections;

namespace zaltanix.util
{
	public class SplashInfo : MonoBehaviour {
		public enum enumStatus {
			UNKOWN,
			DOWNLOADING,
			READY,
			IGNORED
		}
		public enumStatus status;
		public const string URL = "http://banners.example/";
		public Texture2D downloadedTexture;
		protected string lastId = string.Empty;
		[HideInInspector]
		public static SplashInfo _instance;
		
		void Awake()
		{
			status = enumStatus.UNKOWN;
			if (_instance == null)
			{
				_instance = this;
			}
		}
		
		public void Download (string id, System.Action<bool> callback) {
			if (status == enumStatus.DOWNLOADING) {
				callback(false);
				return;
			}
			if (status == enumStatus.IGNORED && id == lastId) {
				callback(false);
				return;
			}
			if (status == enumStatus.READY && id == lastId) {
				callback(true);
				return;
			}
			// This is set before the ignore check, so Ignore and the cache checks refer to this id
			// even when no download starts.
			lastId = id;
			if (PlayerPrefs.GetInt("banner_" + id + "_ignored", 0) == 1) {
				status = enumStatus.IGNORED;
				callback(false);
				return;
			}
			status = enumStatus.DOWNLOADING;
			StartCoroutine (_Download(id, callback));
		}
		
		public void Ignore () {
			PlayerPrefs.SetInt("banner_" + this.lastId + "_ignored", 1);
			status = enumStatus.IGNORED;
		}
		
		private IEnumerator _Download(string id, System.Action<bool> callback) {
			
			// The previous texture is destroyed before the request, so a failed download also
			// loses it.
			Destroy(downloadedTexture);
			
			Debug.Log("DOWNLOADING " + URL + id + "_" + Language.CurrentLanguage().ToString().ToLower() + ".png");
			
			WWW wwwTexture = new WWW( URL + id + "_" + Language.CurrentLanguage().ToString().ToLower() + ".png" );
			
			yield return wwwTexture;
			
			// A null or empty error counts as success. On failure the status goes back to UNKOWN,
			// so a later Download call tries again.
			if (!wwwTexture.isDone || (wwwTexture.error != string.Empty && wwwTexture.error != null)) {
				this.status = enumStatus.UNKOWN;
				callback(false);
				yield break;
			}
			
			this.downloadedTexture = wwwTexture.texture;
			
			this.status = enumStatus.READY;
			
			callback(true);
			
			
		}
		
	}
}
