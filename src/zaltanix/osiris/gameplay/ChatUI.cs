using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
	/// <summary>
	/// Chat de la partida online: un campo para escribir (txtChat, que UIGeneral manda y vacia) y
	/// las ultimas lineas recibidas. Con el panel cerrado, un aviso marca que hay lineas sin leer.
	/// </summary>
	public class ChatUI : zaltanix.util.MonoBehaviour
	{
		public UIInput txtChat;
		public UILabel textoLineas;
		public UITweener tweenPanel;
		public GameObject oAvisoNuevo;
		public int maximoLineas = 8;

		private List<string> lineas = new List<string>();
		private bool abierto;

		/// <summary>
		/// Al empezar la partida el chat se vacia y queda cerrado.
		/// </summary>
		public void RefrescaChat()
		{
			lineas.Clear();
			textoLineas.text = string.Empty;
			if (oAvisoNuevo != null)
				oAvisoNuevo.SetActive(false);
			abierto = false;
		}

		public void NuevoChat(string linea)
		{
			lineas.Add(linea);
			while (lineas.Count > maximoLineas)
				lineas.RemoveAt(0);
			textoLineas.text = string.Join("\n", lineas.ToArray());
			if (!abierto && oAvisoNuevo != null)
				oAvisoNuevo.SetActive(true);
		}

		public void CerrarChat()
		{
			if (!abierto)
				return;
			abierto = false;
			tweenPanel.PlayReverse();
		}
	}
}
