using UnityEngine;
using System.Collections;

/// <summary>
/// Match controller for one client. Per-player arrays are indexed by player number minus one, so
/// players 1 and 2 map to slots 0 and 1.
/// </summary>
public class GameManager:MonoBehaviour{
	public tk2dSprite rezoPlayer1;
	public tk2dTextMesh rezoTextPlayer1;
	public tk2dSprite nickImgPlayer1;
	public tk2dTextMesh nickPlayer1;
	
	public tk2dSprite rezoPlayer2;
	public tk2dTextMesh rezoTextPlayer2;
	public tk2dSprite nickImgPlayer2;
	public tk2dTextMesh nickPlayer2;
	
	public GameObject[] nidoSpawn;
	public GameObject prefabUnidades;
	public GameObject[] botonesUnidades;
	public tk2dTextMesh botonSwitchLabel;
	
	public bool finished;
	public bool start;
	public int readyPlayers;
	public Player youPlayer;
	public Player rivalPlayer;
	public int numPlayerRival;
	public Player[] players;
	public Transform[] waypointsPlayer1;
	public Transform[] waypointsPlayer2;
	public Torre[] torresPlayer1;
	public Torre[] torresPlayer2;
	
	public tk2dTextMesh[] labelsPreciosUnidades;
	/// <summary>
	/// Set in Awake, so GetInstance returns null for anything that asks before this component has
	/// woken.
	/// </summary>
	private static GameManager instance;
	public tk2dTextMesh[] labelPlayer; //Los 3 primeros pertenecen al jugador 1 y los otros 3 al 2. El orden es vidas, oro, dps

	public GameObject guiMsgGanar;
	public GameObject guiMsgPerder;
	public tk2dTextMesh textoEstadoInicio;
	
	public GameObject objImpacto;
	public float duracionImpacto=0.22f;
	public tk2dTextMesh textoInfoHechizo;
	
	public tk2dSprite botonHomeBaseEnemy;
	/// <summary>
	/// Read from PlayerPrefs "NoVerDinero". When the key is missing it defaults to 1, so the
	/// rival's gold is hidden unless the preference was set to 0 or below.
	/// </summary>
	protected bool lNoVerDineroRival;
	
	public GameObject loadingIcon;
	
	public bool camaraHome=true;
	public float segundosParaEmpezar=10f;

	private AutoOleadas autoOleadas;
	
	public void CreaImpacto(Vector3 pos){
		// The effect object destroys itself after duracionImpacto seconds, so callers never need
		// to clean it up.
		Destroy((GameObject)Instantiate(objImpacto, pos, Quaternion.identity), duracionImpacto);
	}
	
	void Awake(){
		loadingIcon.SetActive(false);
		lNoVerDineroRival = PlayerPrefs.GetInt("NoVerDinero", 1) > 0 ? true : false;
	
		instance=this;
		// Torres are collected from the children of these named scene objects. If either object is
		// missing, Find returns null and Awake throws.
		torresPlayer1 = GameObject.Find("_Construibles1").GetComponentsInChildren<Torre>();
		torresPlayer2 = GameObject.Find("_Construibles2").GetComponentsInChildren<Torre>();
		autoOleadas = GetComponent<AutoOleadas>();
		// Price labels need Modificadores to exist already, because each cost is the level-1 cost
		// from MatrizBalance multiplied by CosteUnidades.
		ActualizarPrecios();
	}
	
	private void ActualizarPrecios(){
		// Label slots 0 to 4 follow the order of the unit buttons. For example, a level-1 cost of
		// 100 with CosteUnidades 0.8 shows "80".
		labelsPreciosUnidades[0].text = MatrizBalance.GetCampoUnidad(MatrizBalance.TIPO_UNIDAD.ESCARABAJO, 1, MatrizBalance.CAMPO_UNIDAD.COSTE)*
			Modificadores.getInstance().CosteUnidades + "";
		labelsPreciosUnidades[1].text = MatrizBalance.GetCampoUnidad(MatrizBalance.TIPO_UNIDAD.AGUILA, 1, MatrizBalance.CAMPO_UNIDAD.COSTE)*
			Modificadores.getInstance().CosteUnidades + "";
		labelsPreciosUnidades[2].text = MatrizBalance.GetCampoUnidad(MatrizBalance.TIPO_UNIDAD.ESCORPION, 1, MatrizBalance.CAMPO_UNIDAD.COSTE)*
			Modificadores.getInstance().CosteUnidades + "";
		labelsPreciosUnidades[3].text = MatrizBalance.GetCampoUnidad(MatrizBalance.TIPO_UNIDAD.HORUS_AVENGER, 1, MatrizBalance.CAMPO_UNIDAD.COSTE)*
			Modificadores.getInstance().CosteUnidades + "";
		labelsPreciosUnidades[4].text = MatrizBalance.GetCampoUnidad(MatrizBalance.TIPO_UNIDAD.MOMIA, 1, MatrizBalance.CAMPO_UNIDAD.COSTE)*
			Modificadores.getInstance().CosteUnidades + "";
	}
	
	void Start(){
		StartCoroutine(WaitNetwork());
	}
	
	IEnumerator WaitNetwork(){		
		string[] puntos = {".", "..", "..."};
		int pos=0;
		
		textoEstadoInicio.text = "Conectando con el servidor...";
		loadingIcon.SetActive(true);
		iTween.RotateBy(loadingIcon, iTween.Hash("z",1,"time",5.0f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
		// Polls once per frame until Photon has put us in a room, because PhotonNetwork.player.ID
		// only identifies the side after joining.
		while(PhotonNetwork.room==null){
			yield return 0;
		}
		// The local player registers itself first. The rival's registration arrives later and
		// pushes readyPlayers up to 2.
		IniciarJugador(PhotonNetwork.player.ID, PhotonNetwork.player.name, true);
	
	
	
		// Each side hides the other side's rezo widgets and shifts that nickname 7 units outward.
		if (PhotonNetwork.player.ID==1) {
			rezoPlayer2.gameObject.SetActive(false);
			rezoTextPlayer2.gameObject.SetActive(false);
			
			nickPlayer2.gameObject.transform.position+=new Vector3(7,0,0);
			nickImgPlayer2.transform.position+=new Vector3(7,0,0);
		} else {
			rezoPlayer1.gameObject.SetActive(false);
			rezoTextPlayer1.gameObject.SetActive(false);
			
			nickPlayer1.transform.position-=new Vector3(7,0,0);
			nickImgPlayer1.transform.position-=new Vector3(7,0,0);
		}
		
		string originalText = "¡BIENVENIDO JUGADOR "+PhotonNetwork.player.ID+"!\n ESPERANDO AL OTRO JUGADOR";
		textoEstadoInicio.text = originalText;
		while(readyPlayers<2) yield return new WaitForSeconds(0.3f);
		yield return new WaitForSeconds(1);

		loadingIcon.SetActive(false);
		
		originalText = "LA BATALLA COMENZARA EN %s SEGUNDOS\nARMA TUS DEFENSAS"; 
		iTween.MoveTo(textoEstadoInicio.transform.parent.gameObject, iTween.Hash("y", textoEstadoInicio.transform.parent.transform.position.y-12.0f,
			"easetype", iTween.EaseType.easeInOutBack, "time", 1.0f));
		
		// Unit buttons stay hidden and spells stay disabled for the whole countdown, so during
		// that time players can only build defences.
		OcultarBotonesUnidades();
		MenuHechizos.getInstance().DesactivaHechizos(segundosParaEmpezar, MenuHechizos.TipoHechizo.TODOS);

		// Counts down in 0.2 s steps while the label shows the rounded-up value. For example, 9.8
		// s left displays "10". Because float subtraction drifts, the last step may stop slightly
		// below or above 0.
		while(segundosParaEmpezar>0){
			textoEstadoInicio.text = originalText.Replace("%s", Mathf.Ceil(segundosParaEmpezar).ToString());
			yield return new WaitForSeconds(0.2f);
			segundosParaEmpezar -= 0.2f;
		}
		
		OcultarBotonesUnidades(false);
		// The status panel moves down another 12 units from where it now is, taking it off screen.
		iTween.MoveTo(textoEstadoInicio.transform.parent.gameObject, iTween.Hash("y", textoEstadoInicio.transform.parent.transform.position.y-12.0f,
			"easetype", iTween.EaseType.easeInOutBack, "time", 1.0f));
		
		iTween.MoveTo(MenuHechizos.getInstance().gameObject, iTween.Hash("y", MenuHechizos.getInstance().transform.position.y+9.0f,
			"easetype", iTween.EaseType.easeInOutBack, "time", 1.0f, "delay", 0.25f));
		
		// aqui empiezan a salir las oleadas
		autoOleadas.LanzaOleadas();
	}
	
	public void IniciarJugador(int numJugador, string nickName, bool owner){
		// Counts every registration, local and remote. Calling this twice for the same player
		// would start the match early.
		readyPlayers++;

		if(owner) {
			// Only the local owner sets youPlayer and rivalPlayer. The camera is centred after
			// numPlayerRival is set, because CenterCamara reads it.
			youPlayer = players[numJugador-1];
			
			camaraHome = true;
			if (numJugador==1) {
				//Enemigo
				numPlayerRival=2;
				CenterCamara();
			}else{
				//enemigo
				numPlayerRival=1;
				CenterCamara();
			}
			rivalPlayer= players[numPlayerRival-1];
		}
		players[numJugador-1].Ini(numJugador,nickName);
		
		if(readyPlayers==2){
			start = true;
			// Closes the room once two players are in, so no third client can join.
			PhotonNetwork.room.open = false;
		}
		// Until the match starts, this player's state is sent as a buffered action, so the peer
		// still receives it if it joins later. It reads youPlayer, so the owner call must come
		// before any remote one.
		if(!start) NetworkManager.GetInstance().ActionBuffered(numJugador, 0, 0, youPlayer.GetVidas(), youPlayer.GetOro(), youPlayer.GetIncoming(), "NetIniciarJugador");
	}
	
	
	//Acaba la partida
	public void AcabarPartida(){
		finished=true;
		Modificadores.getInstance().PuedeCrearUnidades = false;
		MenuHechizos.getInstance().OcultarDefensa();
		MenuHechizos.getInstance().OcultarAtaque();
	}
	
	// Devuelve el vector para mover las unidades
	public Transform[] GetWaypoints(int carril){
		if(carril == 1) {
			return waypointsPlayer1;
		}else {
			return waypointsPlayer2;
		}
	}
	
	// Método estático que devuelve la instancia del game manager
	public static GameManager GetInstance(){
		return instance;
	}
	
	// Dibuja la ruta de los caminos de las unidades mediante iTween de azul a los del jugador 1 y rojo a los del jugador 2
	void OnDrawGizmos() {
		iTween.DrawLine(waypointsPlayer1, Color.blue);
		iTween.DrawLine(waypointsPlayer2, Color.red);
	}
	
	public void IniLabelsPlayer(int numPlayer){
		// labelPlayer holds three labels per player: lives, gold, dps. Player 2's lives label is
		// at index 3.
		labelPlayer[(numPlayer-1)*3].text = ""+players[numPlayer-1].GetVidas();
		// The rival's gold is masked as "---" when lNoVerDineroRival is set.
		if(numPlayer==numPlayerRival && lNoVerDineroRival)	labelPlayer[(numPlayer-1)*3+1].text = "---";
		else labelPlayer[(numPlayer-1)*3+1].text = ""+players[numPlayer-1].GetOro();
	}
	
	public void RefrescoLabelPlayer(int numPlayer){
		IniLabelsPlayer(numPlayer);
	}
	
	
	// Funcion que centra la camara en el campo del player
	public void CenterCamara(){
		if (camaraHome)	{ 
			// The base at x 0 belongs to player 1 and the one at x 56.8 to player 2. The "home"
			// view is whichever base is not the rival's.
			Camera.main.transform.position = numPlayerRival==2?new Vector3(0,0,-30):new Vector3(56.8f,0,-30);
			botonSwitchLabel.text = "";
		}
		else {
			Camera.main.transform.position = numPlayerRival==2?new Vector3(56.8f,0,-30):new Vector3(0,0,-30);
			botonSwitchLabel.text = "";
		}
	}



	public void SwitchCamara(){
		if (camaraHome){ 
			// The view changes before the flag flips, so camaraHome still describes the view being
			// left.
			Camera.main.transform.position = numPlayerRival==2?new Vector3(56.8f,0,-30):new Vector3(0,0,-30);
			botonSwitchLabel.text = "";
			botonHomeBaseEnemy.SetSprite("boton_casa");
		}
		else {
			Camera.main.transform.position = numPlayerRival==2?new Vector3(0,0,-30):new Vector3(56.8f,0,-30);
			botonSwitchLabel.text = "";
			botonHomeBaseEnemy.SetSprite("boton_rival");
		}
		camaraHome = !camaraHome;
	}
	
	public void SpawnUnidad1() {
		// Each spawn button sends a unit of index 0 to 4 toward the rival's side. The unit gets a
		// random offset in the 0 to 1 range on x and y so units don't stack exactly.
		youPlayer.SpawnUnidad(numPlayerRival,0, new Vector3(Random.Range(0f,1f),Random.Range(0f,1f),0), 0);
	}
	public void SpawnUnidad2() {
		youPlayer.SpawnUnidad(numPlayerRival,1, new Vector3(Random.Range(0f,1f),Random.Range(0f,1f),0), 0);
	}
	public void SpawnUnidad3() {
		youPlayer.SpawnUnidad(numPlayerRival, 2, new Vector3(Random.Range(0f,1f),Random.Range(0f,1f),0), 0);
	}
	public void SpawnUnidad4() {
		youPlayer.SpawnUnidad(numPlayerRival, 3, new Vector3(Random.Range(0f,1f),Random.Range(0f,1f),0), 0);
	}
	public void SpawnUnidad5(){
		youPlayer.SpawnUnidad(numPlayerRival, 4, new Vector3(Random.Range(0f,1f),Random.Range(0f,1f),0), 0);
	}
	
	public void RestartGame(){
		PhotonNetwork.LeaveRoom();
		Application.OpenURL("https://survey.example/forms/feedback/viewform");
	}
	
	public void OcultarBotonesUnidades(bool ocultar=true){
		foreach(GameObject aux in botonesUnidades) aux.SetActive(!ocultar);
	}
	
	protected delegate void ProcesaUnidad(Unidad u);
	
	protected void ProcesaUnidades(Unidad.bando bando, ProcesaUnidad p){
		// buscamos todos las unidades
		GameObject[] unidades = GameObject.FindGameObjectsWithTag("Unidad");
		foreach(GameObject ud in unidades){
			// seleccionamos si corresponde con el bando a la que afectara el hechizo 
			// o si es ignore afectara a todas las unidades 
			// y ejecutamos el delegado sobre las unidades tipo unidad
			if(ud.GetComponent<Unidad>().Bando == bando || bando == Unidad.bando.Ignore)p(ud.GetComponent<Unidad>());
		}
	}
	
	// Hechizos
	
	//PAZ
	public void HechizoPaz(bool DesactivarHechizos=true){
		// Paz == 0 means no peace is active. While the timer runs, a second cast is ignored.
		if(Modificadores.getInstance().Paz==0){
			MenuHechizos.getInstance().OcultarDefensa();
			//me creo una referencia al valor ya que me ayudara en caso de cambiar de el valor de la matriz
			Modificadores.getInstance().Paz = MatrizBalance.VALORES_HECHIZOS_DEFENSA[0][0];
			// creo el cartel
			StartCoroutine(CartelHechizos("PAZ", "Ningún jugador puede lanzar unidades durante " 
				+ Modificadores.getInstance().Paz + " segundos"));
			StartCoroutine(DesactivarPaz());
			// al hechizo de la paz solo quiero que se desactive cuando se pulse sobre el, no en las RPC
			if(DesactivarHechizos) MenuHechizos.getInstance().DesactivaHechizos(MatrizBalance.VALORES_HECHIZOS_DEFENSA[0][2],
				MenuHechizos.TipoHechizo.DEFENSA);
			
			NetworkManager.GetInstance().Action(youPlayer.GetNumPlayer(), 0, 0, 0, 0, 0, "ActivarPaz");
		}
	}
	
	public void DoHechizoPaz(){
		if(GetInstance().finished) return;
		HechizoPaz();
	}
	
	IEnumerator DesactivarPaz(){
		// ocultamos boton de unidades
		OcultarBotonesUnidades();
		// The wait length is read once, at the moment the coroutine resumes after
		// OcultarBotonesUnidades.
		yield return new WaitForSeconds(Modificadores.getInstance().Paz);
		Modificadores.getInstance().Paz=0;
		//reactivamos boton de unidades
		OcultarBotonesUnidades(false);
	}
	
	//Congelar
	public void HechizoCongelar(bool DesactivarHechizos=true){
		// Congelacion is used as the "already active" flag. DesactivarCongelacion resets it to 0
		// when the freeze ends.
		if(Modificadores.getInstance().Congelacion==0){
			MenuHechizos.getInstance().OcultarDefensa();
			Modificadores.getInstance().Congelacion = MatrizBalance.VALORES_HECHIZOS_DEFENSA[1][0];
			// quiero que se desactive en cuanto se elija el hechizo
			StartCoroutine(DesactivarCongelacion(Unidad.bando.Rival, Modificadores.getInstance().Congelacion));
			// hacemos que las unidades rivales pausen su movimiento
			GameObject[] unidades = GameObject.FindGameObjectsWithTag("Unidad");
			foreach(GameObject ud in unidades){ // nos aseguramos que afectamos sólo a las unidades devaladas
				if(ud.GetComponent<Unidad>().Bando == Unidad.bando.Rival){
					ud.GetComponent<Unidad>().PausarMovimiento();
				}
			}
			// creo el cartel
			StartCoroutine(CartelHechizos("CONGELAR", "Has congelado las unidades de tu rival"));
			
			// el hechizo solo quiero que se desactive cuando se pulse sobre el, no en las RPC
			if(DesactivarHechizos) MenuHechizos.getInstance().DesactivaHechizos(MatrizBalance.VALORES_HECHIZOS_DEFENSA[1][2],
				MenuHechizos.TipoHechizo.DEFENSA);
			
			// The duration is cast to int before sending, so the peer freezes for whole seconds
			// only, for example 3.7 s arrives as 3.
			NetworkManager.GetInstance().Action(youPlayer.GetNumPlayer(), (int)Modificadores.getInstance().Congelacion, 0, 0, 0, 0, "CongelarPropios");
		}
	}
	
	/// <summary>
	/// Runs on the receiving side: it pauses this client's own units for the time the rival sent.
	/// </summary>
	public void HechizoCongelarPropias(float tiempo){
		StartCoroutine(CartelHechizos("CONGELAR", "¡Tu rival ha congelado tus unidades!"));
		GameObject[] unidades = GameObject.FindGameObjectsWithTag("Unidad");
		foreach(GameObject ud in unidades){ // nos aseguramos que afectamos sólo a las unidades no devaladas
			if(ud.GetComponent<Unidad>().Bando == Unidad.bando.Local){
				ud.GetComponent<Unidad>().PausarMovimiento();
			}
		}
		StartCoroutine(DesactivarCongelacion(Unidad.bando.Local, tiempo));
	}
	
	public void DoHechizoCongelar(){
		if(GetInstance().finished) return;
		HechizoCongelar();
	}
	
	/// <summary>
	/// Resumes every unit of that side still alive after the wait. Units spawned during the freeze
	/// are resumed too.
	/// </summary>
	IEnumerator DesactivarCongelacion(Unidad.bando bando, float tiempo){
		yield return new WaitForSeconds(tiempo);
		GameObject[] unidades = GameObject.FindGameObjectsWithTag("Unidad");
		foreach(GameObject ud in unidades){ // nos aseguramos que afectamos sólo a las unidades del bando indicado
			if(ud.GetComponent<Unidad>().Bando == bando){
				ud.GetComponent<Unidad>().ContinuarMovimiento();
			}
		}
		Modificadores.getInstance().Congelacion=0;
	}
	
	
	// Aumentar velocidad
	public void HechizoAumentarVelocidadLocal(bool OcultarHechizos = true){
		
		// cuando se use el hechizo, hay que actualizar la acción en todos los dispositivos
		StartCoroutine(AumentarVelocidad(Unidad.bando.Local));
		// el hechizo solo quiero que se desactive cuando se pulse sobre el, no en las RPC
		if(OcultarHechizos) MenuHechizos.getInstance().DesactivaHechizos(MatrizBalance.VALORES_HECHIZOS_ATAQUE[0][2],
			MenuHechizos.TipoHechizo.ATAQUE);
		
		NetworkManager.GetInstance().Action(youPlayer.GetNumPlayer(), 0, 0, 0, 0, 0, "AumentarVelocidadRival");
	}
	
	public void DoHechizoAumentarVelocidadLocal(){
		if(GetInstance().finished) return;
		// creo el cartel
		StartCoroutine(CartelHechizos("VELOCIDAD", "¡Tus unidades aumentan su velocidad!"));
		HechizoAumentarVelocidadLocal();
	}
	
	public void AumentarVelocidadRival(){
		StartCoroutine(CartelHechizos("VELOCIDAD", "¡Tu rival ha aumentando la velocidad!"));
		StartCoroutine(AumentarVelocidad(Unidad.bando.Rival));
	}
	
	// Aumenta la velocidad de las unidades del bando indicado
	IEnumerator AumentarVelocidad(Unidad.bando bando){

		// Se modifica la velocidad base, pues modificadores reparte la velocidad entre las unidades
		if (bando == Unidad.bando.Local){ // Modificamos las locales
			// The multiply and the later divide must use the same factor. For example, a factor of
			// 0.5 turns speed 2 into 3, and 3 back into 2. Overlapping casts stack, and each one
			// undoes only its own share.
			Modificadores.getInstance().VelocidadUnidadesLocales *= (1+MatrizBalance.VALORES_HECHIZOS_ATAQUE[0][0]);
		}else{ // Modificamos las rivales
			Modificadores.getInstance().VelocidadUnidadesRivales *= (1+MatrizBalance.VALORES_HECHIZOS_ATAQUE[0][0]);
		}
		
		yield return new WaitForSeconds(MatrizBalance.VALORES_HECHIZOS_ATAQUE[0][1]);
		// descontamos la velocidad extra que nos proporcionaba el hechizo
		if (bando == Unidad.bando.Local){ 
			Modificadores.getInstance().VelocidadUnidadesLocales /= (1+MatrizBalance.VALORES_HECHIZOS_ATAQUE[0][0]);
		}else{ 
			Modificadores.getInstance().VelocidadUnidadesRivales /= (1+MatrizBalance.VALORES_HECHIZOS_ATAQUE[0][0]);
		}
	}
	
	// Reducir costes unidades
	public void HechizoReducirCoste(bool OcultarHechizos=true){
		// creo el cartel
		StartCoroutine(CartelHechizos("REDUCIR COSTE", "Has reducido el coste de creación de unidades"));
		// The reduction runs for VALORES_HECHIZOS_ATAQUE[1][1] seconds, and the menu cooldown uses
		// [1][2].
		StartCoroutine(EjecutaHechizoReducirCoste(MatrizBalance.VALORES_HECHIZOS_ATAQUE[1][1]));
		// el hechizo solo quiero que se desactive cuando se pulse sobre el, no en las RPC
		if(OcultarHechizos) MenuHechizos.getInstance().DesactivaHechizos(MatrizBalance.VALORES_HECHIZOS_ATAQUE[1][2],
			MenuHechizos.TipoHechizo.ATAQUE);
	}
	
	public void DoHechizoReducirCoste(){
		if(GetInstance().finished) return;
		HechizoReducirCoste();
	}
	
	//realmente no hace falta que sea una corutina asi ya que solo estoy ejecutando una funcion
	// podria haber reducido sin problemas el fishero y dejar solo el hechizo que modifcamos
	// modificadores, pero quiero dejar la posibilidad de añadir mas cosas a la corrutina
	IEnumerator EjecutaHechizoReducirCoste(float tiempo){
		// The value is subtracted and later added back, so overlapping casts stack and then
		// unwind. For example, 1.0 minus 0.2 gives 0.8, and it returns to 1.0 afterwards.
		Modificadores.getInstance().CosteUnidades -= (float)MatrizBalance.VALORES_HECHIZOS_ATAQUE[1][0];
		ActualizarPrecios();	
		yield return new WaitForSeconds(tiempo);
		// se termino el efecto del hechizo vuelvo a aumentar la economia de las unidades
		Modificadores.getInstance().CosteUnidades += (float)MatrizBalance.VALORES_HECHIZOS_ATAQUE[1][0];
		ActualizarPrecios();
	}
	
	// funcion que crea el cartel que toda la vida se ha llamado hellerin
	IEnumerator CartelHechizos(string texto, string subtexto){
		textoInfoHechizo.text = texto + "\n" + subtexto;
		// The banner slides to y 7 and stays there 5 s. If a new banner is started, its text
		// replaces the old one, but the earlier coroutine can still slide it away early.
		iTween.MoveTo(textoInfoHechizo.gameObject, iTween.Hash("y", 7.0f, "easetype", iTween.EaseType.easeInOutBack, "time", 1.0f));
		yield return new WaitForSeconds(5);
		iTween.MoveTo(textoInfoHechizo.gameObject, iTween.Hash("y", -5.0f, "easetype", iTween.EaseType.easeInOutBack, "time", 1.0f));
	}
	
}
