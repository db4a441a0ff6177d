using UnityEngine;

/// <summary>
/// Test lobby screen: nick entry, connection, chat, challenges and random match search, all driven
/// by events of the network controller.
/// </summary>
public class VinculoRed : MonoBehaviour
{
	// Tipo de partida.
	private int tipo;

	// Tier del jugador.
	private int tier;

	// Indica que este jugador está recibiendo una petición de reto...
	public bool enReto;

	// Indica que este jugador está retando. Si está false, podemos retar a alguien y mostrará un cuadro de Label TextField
	public bool retando;

	// Nickname del jugador
	private string nickname = string.Empty;

	// Estado del matchmaking que se muestra en pantalla.
	private string matchReady = string.Empty;

	// Mensaje de chat que estamos enviando
	private string textoChat = string.Empty;
	
	// Mensajes que va recibiendo este jugador
	public string mensajes = string.Empty;

	// El jugador que me reta
	public string retadoPor = string.Empty;

	// El jugador al que reto
	public string retandoA = string.Empty;

	void Start()
	{
		// Aquí estamos registrando eventos del controlador Photon
		// Cuando se conecte el segundo jugador, llamar a la función "Ready"
		zaltanix.osiris.PhotonNetworkController._instance.OnMatchMakingReady += Ready;

		// Cuando un jugador se desconecta
		zaltanix.osiris.PhotonNetworkController._instance.OnPlayerDisconnect += OnPlayerDisconnected;

		// Cuando al chat llega un mensaje
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnMensajeChat += OnMensajeChat;

		// Cuando es retado, mostrar Aceptar o Denegar reto desde la función OnReto
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnReto += OnReto;

		// Cuando el rival ha aceptado tu reto
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnRetoAceptado += OnRetoAceptado;

		// Cuando el rival ha cancelado tu reto
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnRetoCancelado += OnRetoCancelado;

		// Cuando el rival ha denegado tu reto
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnRetoDenegado += OnRetoDenegado;
	}

	// Un jugador se ha desconectado.
	public void OnPlayerDisconnected()
	{
		matchReady = "Otro jugador se ha desconectado... saliendo de la room";
		zaltanix.osiris.PhotonNetworkController._instance.SalirPartida();
	}
	
	// Alguien se ha conectado, es lanzado dentro del evento OnMatchMakingReady
	public void Ready()
	{
		// Fires once the second player is in the room; it builds the status line, detaches every
		// handler and changes scene.
		matchReady = "Numplayer " + zaltanix.osiris.PhotonNetworkController._instance.NumPlayerInRoom + " " + zaltanix.osiris.CondicionesPartida.GetInstance().JugadorLocal.Nick + " vs. " + zaltanix.osiris.CondicionesPartida.GetInstance().JugadorRival.Nick;
  

		// Dejamos de escuchar todos los eventos porque no los necesitamos
		zaltanix.osiris.PhotonNetworkController._instance.OnMatchMakingReady -= Ready;
		zaltanix.osiris.PhotonNetworkController._instance.OnPlayerDisconnect -= OnPlayerDisconnected;

		zaltanix.osiris.PhotonNetworkController._instance.chat.OnMensajeChat -= OnMensajeChat;
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnReto -= OnReto;
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnRetoAceptado -= OnRetoAceptado;
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnRetoCancelado -= OnRetoCancelado;
		zaltanix.osiris.PhotonNetworkController._instance.chat.OnRetoDenegado -= OnRetoDenegado;

		
		// All handlers are removed above before loading, so no lobby event reaches this screen
		// during or after the scene change.
		zaltanix.osiris.WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay test");
	}

	// Recibimos un reto
	public void OnReto(string rival, string data)
	{
		// Only one incoming challenge is held at a time; later ones are logged and dropped until
		// it is answered or cancelled.
		if(!enReto)
		{
			// Pues nada, mete el reto ahí
			enReto = true;
			retadoPor = rival;
		}
		else
		{
			mensajes += "RETADO POR " + rival + " PERO YA ESTAS EN UN RETO\n";
		}
	}

	// Han aceptado tu reto
	public void OnRetoAceptado(string rival)
	{
		// The accepting player creates a room named after its own nick, so we join by the rival's
		// name.
		mensajes += "El usuario " + rival + " HA ACEPTADO TU RETO!\n";
		
		// El rival me ha invitado a su room. Entra.
		zaltanix.osiris.PhotonNetworkController._instance.EntrarEnPartidaConNombre(rival);
		
	}

	// Han cancelado tu reto
	public void OnRetoCancelado(string rival)
	{
		// A cancel only clears the pending challenge when it comes from the player who sent it;
		// cancels from anyone else are ignored.
		if(enReto && retadoPor == rival)
		{
			mensajes += "RETO CANCELADO POR " + rival + "\n";
			enReto = false;
		}
	}

	// Han denegado tu reto
	public void OnRetoDenegado(string rival)
	{
		mensajes += " El usaurio " + rival + " HA DENEGADO TU PETICION DE RETO\n";
		// Clearing retando shows the challenge field again so another player can be challenged.
		retando = false;
	}

	// Han enviado un chat
	public void OnMensajeChat(string remite, string mensaje)
	{
		mensajes += remite + ":" + mensaje + "\n";
	}

	// Aceptar retar
	public void AceptarReto(string rival)
	{
		mensajes += "ACEPTAR RETO. CREANDO ROOM.\n";
		// The room is named after our nick; the challenger joins it by that name once told.
		zaltanix.osiris.PhotonNetworkController._instance.CrearYEntrarEnPartidaConNombre(nickname);

		// Escucho que se haya creado la room para informar al otro jugador
		zaltanix.osiris.PhotonNetworkController._instance.OnRoomCreated += OnCreateRoom;
		
	}

	// Esta room he creado
	public void OnCreateRoom()
	{
		mensajes += "CREADA. INFORMANDO AL RIVAL.\n";
		// Removing itself means each acceptance notifies the rival only once.
		zaltanix.osiris.PhotonNetworkController._instance.OnRoomCreated -= OnCreateRoom;
		// enReto stays true until after this call, so OnReto cannot overwrite retadoPor while the
		// room is being created.
		zaltanix.osiris.PhotonNetworkController._instance.chat.AceptarReto(retadoPor);
		enReto = false;
	}

	void OnGUI()
	{
		GUILayout.BeginHorizontal();

		GUILayout.BeginVertical();
		// Three views: not connected, waiting inside a room, or connected without a room.
		if(!zaltanix.osiris.PhotonNetworkController._instance.Conectado)
		{
			// Si no estás conectado a photon, aparece el cuadro para meter el nick
			GUILayout.Label("Nick");
			nickname = GUILayout.TextField(nickname);

			// Si pulsas el botón de conectar, nos conectamos a la nube de Photon
			if(GUILayout.Button("Conectar a Photon Cloud"))
			{
				// The nick is copied to the local player, and to the user under whose nick the
				// controller connects Photon and its chat, only when Connect is pressed, not while
				// typing.
				zaltanix.osiris.CondicionesPartida.GetInstance().JugadorLocal.Nick = nickname;
				Usuario.GetInstance().Nick = nickname;
				zaltanix.osiris.PhotonNetworkController._instance.Iniciar();
			}
		}
		else if(PhotonNetwork.room != null)
		{
			// Si estás en el modo espera de room...
			
			// Si pulsas el botón de Salir, sales de la room y no esperas a ningún jugador contrario
			if(GUILayout.Button("Salir de la espera"))
			{
				PhotonNetwork.LeaveRoom();
			}
		}
		else
		{
			// Si estás conectado a photon pero no te has unido a una room, aparecen los cuadros para meter un tipo y un tier disponiblas
			GUILayout.Label("Nick: " + nickname);
			int valor;
			GUILayout.Label("Tipo:");
			// Text that does not parse keeps the previous value, so non-digits are discarded and
			// the field cannot be left empty.
			if(int.TryParse(GUILayout.TextField(tipo.ToString()), out valor))
				tipo = valor;
			GUILayout.Label("Tier:");
			if(int.TryParse(GUILayout.TextField(tier.ToString()), out valor))
				tier = valor;

			// Si pulsas el botón de buscar partida, nos unimos a una room aleatoria con este tier
			if(GUILayout.Button("Buscar partida"))
			{
				zaltanix.osiris.PhotonNetworkController._instance.EntrarEnPartidaAleatoria(0,tier);
			}
		}
		GUILayout.EndVertical();
		
		
		
		GUILayout.BeginVertical();
		GUILayout.Label("Rooms:");
		// The room list is read again on every GUI call.
		foreach (RoomInfo ri in PhotonNetwork.GetRoomList())
		{
			GUILayout.Label(ri.name);
		}
		GUILayout.EndVertical();
		
		
		
		GUILayout.BeginVertical();
			GUILayout.Label("CHAT");
			foreach(string canal in zaltanix.osiris.PhotonNetworkController._instance.chat.canales)
			{
				GUILayout.Label("Conectado al canal " + canal);
			}
			GUILayout.TextArea(mensajes,GUILayout.Height(300),GUILayout.Width(400));
			GUILayout.Label("Enviar mensaje:");
			textoChat = GUILayout.TextField(textoChat);
			if(GUILayout.Button("Enviar"))
			{
				zaltanix.osiris.PhotonNetworkController._instance.chat.EnviarChat(textoChat);
				textoChat = string.Empty;
			}
		if(!retando)
		{
			GUILayout.Label("Retar a:");
			retandoA = GUILayout.TextField(retandoA);
			if(GUILayout.Button("Retar"))
			{
				// retando is set before sending, so the field turns into the waiting label this
				// same frame.
				retando = true;
				zaltanix.osiris.PhotonNetworkController._instance.chat.Retar(retandoA,"1");
			}
		}
		else
		{
			GUILayout.Label("Esperando resupuesta de " + retandoA);
			if(GUILayout.Button("Cancelar"))
			{
				// Local state is reset and the rival is told, so both sides drop the challenge.
				retando = false;
				zaltanix.osiris.PhotonNetworkController._instance.chat.CancelarReto(retandoA);
			}
		}
		if(enReto)
		{
			GUILayout.Label("Retado por " + retadoPor);
			if(GUILayout.Button("Aceptar"))
			{
				AceptarReto(retadoPor);
			}
			if(GUILayout.Button("Denegar"))
			{
				zaltanix.osiris.PhotonNetworkController._instance.chat.DenegarReto(retadoPor);
				// Clearing enReto lets the next incoming challenge be stored.
				enReto = false;
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label(matchReady);
		GUILayout.EndHorizontal();
	}

}
