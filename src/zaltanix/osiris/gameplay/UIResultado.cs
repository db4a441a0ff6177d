using System.Collections;
using System.Collections.Generic;using UnityEngine;using zaltanix.util;using zaltanix.osiris.gestion;
namespace zaltanix.osiris.gameplay{public class UIResultado:zaltanix.util.MonoBehaviour{public GameObject Resultado;public UISprite escudo;public UISprite banderaGrande;public GameObject[] objetosSoloEpica;public GameObject[] objetosSoloEscaramuza;public GameObject[] objetosSoloCampaign;public GameObject[] objetosDesactivaSaqueo;public GameObject[] objetosActivaSaqueo;public UIWidget resumenSaqueo;public UILabel[] labelSaqueo;public UISprite[] banderas;public UISprite[] espadas;protected int miPuntuacion;protected List<Friend> amigosOrdenados=new List<Friend>();public UILabel contadorCopasGeneral;public UILabel[] contadorCopas;public UISprite[] avatar;public TweenAlpha copaGrandeTween;public GameObject corazonGrande;public GameObject corazonAnimacion;public UILabel textoCorazon;public TweenPosition[] animacionEspadas;public UISprite[] avatares;public GameObject prefabElementoRanking;public UIGrid GridRanking;public UILabel labelResultado;public UILabel labelDificultad;public UILabel txtDificultad;public UILabel labelVidas;public UILabel txtVidas;public UILabel txtTotal;public UILabel txtTiempo;public UILabel labelCompartir;public GameObject pergaminoGanar;public GameObject pergaminoPerder;public UISprite banderaCampaign;public UILabel tituloNivelCampaign;public UISprite spriteDificultad;public GameObject redesSociales;public GameObject redesSocialesGrande;protected string textoCompartirRedes;public bool mostrarCompartirFacebook;protected delegate void handlerAccion();protected UIResultado.handlerAccion AccionDespuesCompartir;public PopupVideo popupVideo;public VideoAdRecompensaControladorRecursos recompensaRecursos;public VideoAdRecompensaControladorCopas recompensaCopas;private bool NoRestaCopas;protected void AddElementoRanking(int posicion,string nick,int nivel,int avatar,string puntos,bool player){GameObject myelement=NGUITools.AddChild(GridRanking.gameObject,prefabElementoRanking);ElementoRankingVista elementovista=myelement.GetComponent<ElementoRankingVista>();if(puntos=="-1"||puntos.Length!=7){elementovista.Puntos="---";elementovista.Tiempo="--:--";}else{elementovista.Puntos=puntos.Substring(0,3);elementovista.Tiempo=(99-int.Parse(puntos.Substring(3,2))).ToString("00")+":"+(60-int.Parse(puntos.Substring(5,2))).ToString("00");}myelement.name="Ranking"+posicion.ToString("000");elementovista.Nivel=nivel;elementovista.Nombre=nick;elementovista.Posicion=posicion;elementovista.Avatar=avatar;elementovista.Resaltado=player;myelement.transform.parent=GridRanking.transform;}private IEnumerator LeeYOrdenaRankingReto(){bool mostradoJugador=false;int contador=1;
// The numeric arguments are all zero because the top challenge list needs no level or offset.
PeticionRetos pet=new PeticionRetos(PeticionRetos.PETICION_RETOS_ACCION.TOP_RETO,0,0,0,0);
// Rankings is only filled once the request finishes, so reading it before this wait would give
// stale or empty rows.
yield return StartCoroutine(pet.WaitEjecucion());
// This is the shared instance filled by the request above.
Rankings lista=Rankings.GetInstance();
// Challenge scores are 7-character strings: three digits of score, then 99 minus the minutes, then
// 60 minus the seconds. AddElementoRanking reads them that way, so "2459550" shows 245 with a time
// of 04:10. Anything not exactly 7 characters shows "---". An Elo that fails to parse counts as 0,
// so the player is placed above that row. If the player never outranks a row and is not in the
// list, the player is not shown at all, unlike the friends list.
foreach(RankingUser user in lista.GetTopRetos()){int puntuacionRival;int.TryParse(user.Elo,out puntuacionRival);
// comprobamos si nosotros estamos por encima de ese player
if(!mostradoJugador&&puntuacionRival<miPuntuacion){mostradoJugador=true;AddElementoRanking(contador,Usuario.GetInstance().Nick,Usuario.GetInstance().Nivel,Usuario.GetInstance().Skin,miPuntuacion.ToString(),true);contador++;}
// comprobamos no se trata de nosotros para sacar la línea gris
if(user.Id==Usuario.GetInstance().Id){if(!mostradoJugador){mostradoJugador=true;AddElementoRanking(contador,user.Nick,int.Parse(user.Nivel),int.Parse(user.Skin),user.Elo,true);contador++;}}else{AddElementoRanking(contador,user.Nick,int.Parse(user.Nivel),int.Parse(user.Skin),user.Elo,false);contador++;}
// a la #20 dejamos de mostrar
if(contador>20){break;}}
// Rows are added after a network wait, so the grid has to be laid out here, at the end of the
// coroutine, not by the caller.
GridRanking.Reposition();}protected void LeeYOrdenaAmigos(){Debug.Log(CondicionesPartida.GetInstance().Campaign+"_"+CondicionesPartida.GetInstance().CampaignLevel);amigosOrdenados=Usuario.GetInstance().GetScoreAmigos(CondicionesPartida.GetInstance().Campaign,CondicionesPartida.GetInstance().CampaignLevel);int contador=1;bool mostradoJugador=false;foreach(Friend friend in amigosOrdenados){int puntuacion=friend.GetScore(CondicionesPartida.GetInstance().Campaign,CondicionesPartida.GetInstance().CampaignLevel);
// comprobamos si nosotros estamos por encima de ese player
if(!mostradoJugador&&miPuntuacion>puntuacion){Debug.Log(contador.ToString()+" "+miPuntuacion.ToString()+" "+Usuario.GetInstance().Nick+" <<<");AddElementoRanking(contador,Usuario.GetInstance().Nick,Usuario.GetInstance().Nivel,Usuario.GetInstance().Skin,miPuntuacion.ToString(),true);contador++;mostradoJugador=true;}
// añadimos el friend en cuestión
AddElementoRanking(contador,friend.GetNick(),friend.GetNivelCiudad(),friend.GetSkin(),puntuacion.ToString(),false);Debug.Log(contador.ToString()+" "+puntuacion+" "+friend.GetNick());
// añadimos la cantidad
contador++;}
// comprobamos que al menos estemos en el ranking
if(!mostradoJugador){Debug.Log(contador.ToString()+" "+miPuntuacion.ToString()+" "+Usuario.GetInstance().Nick+" <<<");AddElementoRanking(contador,Usuario.GetInstance().Nick,Usuario.GetInstance().Nivel,Usuario.GetInstance().Skin,miPuntuacion.ToString(),true);contador++;mostradoJugador=true;}
// The grid is laid out once after the player row has been added, either inside the loop or at the
// end. This keeps the highlighted row in its sorted place.
GridRanking.Reposition();}private void SonidoFinPartida(bool ganar){if(!ganar){AudioCollection._instance.Play("OTD_LOSE",1f);}else{AudioCollection._instance.Play("OTD_WIN",1f);}}protected void SetObject(GameObject[] objs,bool nuevoEstado){foreach(GameObject gameobject in objs){gameobject.SetActive(nuevoEstado);}}protected void PonBanderaGrande(string spriteBase,bool ganar){if(ganar){banderaGrande.spriteName=spriteBase;}else{banderaGrande.spriteName=spriteBase+"_rota";}}protected void PonEspadas(string sprite){foreach(UISprite espada in this.espadas){espada.spriteName=sprite;}}protected void MostrarFacebookFull(UIResultado.handlerAccion accion){// mostramos la ventana de petición
// The stored action calls the same end-of-match method again with ignorarCompartirGrande set to
// true, so the large share panel is shown once and the results screen follows it.
AccionDespuesCompartir=accion;redesSocialesGrande.SetActive(true);// animamos el sonido
// This sound plays each time the panel opens.
AudioCollection._instance.Play("live_up");}public void OnCompartirFacebookGrande(){CompartirFacebook();OnCompartirRedesCerrar();// Nuevo flujo con recompensa diaria y Ad
// Closing runs the stored action, which builds the results screen. The reward is marked only after
// sharing, never when the panel is simply closed.
Usuario.GetInstance().MarcarCompartirFacebookComoRecompensado();}public void OnCompartirRedesCerrar(){StartCoroutine(CerrarRedesGrande());if(AccionDespuesCompartir!=null)AccionDespuesCompartir();}private IEnumerator CerrarRedesGrande(){// desaparecemos
// The fade must start before the object is switched off, or the panel would vanish at once.
redesSocialesGrande.GetComponent<TweenAlpha>().PlayForward();// esperamos a que anime
// One second covers the fade-out. After that the object is switched off, so a second close event
// finds it already hidden.
yield return new WaitForSeconds(1.0f);
// limpiamos (necesario por si acaso viene más de un evento)
redesSocialesGrande.SetActive(false);}public void FinPartidaCampaign(bool ganar,int puntos,int tiempoAlFinal,bool ignorarCompartirGrande){
// En el caso de que seas un nuevo usuario y hayas ganado el nivel 1 del campaign
if((int)(CondicionesPartida.GetInstance().NivelDificultad)==0&&CondicionesPartida.GetInstance().Campaign==1&&CondicionesPartida.GetInstance().CampaignLevel==2){if(ganar){// si ganas 
// Tutorial step events fire only for difficulty 0, campaign 1, level 2.
AnalyticsApi.GetInstance().EventoTrackTutorial("12");}else{// si pierdes
// A loss on that level is tracked as a separate tutorial step.
AnalyticsApi.GetInstance().EventoTrackTutorial("13");}}
// Ponemos el titulo del nivel que acabas de jugar
if(CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.RETO){tituloNivelCampaign.text=Language.Get(CondicionesPartida.GetInstance().Reto.Titulo,"CAMPAIGN");}else{tituloNivelCampaign.text=Language.Get("CP_"+CondicionesPartida.GetInstance().Campaign+"_"+CondicionesPartida.GetInstance().CampaignLevel+"_NOMBRE","CAMPAIGN");}
// PREPARAMOS EL TEXTO PARA COMPARTIR DEL RESULTADO
if(ganar){textoCompartirRedes=string.Format(Language.Get("GP_COMPARTIR_CAMPAIGN_GANAR","GAMEPLAY"),Language.Get("CP_"+CondicionesPartida.GetInstance().Campaign+"_"+CondicionesPartida.GetInstance().CampaignLevel+"_NOMBRE","CAMPAIGN"));}else{textoCompartirRedes=string.Format(Language.Get("GP_COMPARTIR_CAMPAIGN_PERDER","GAMEPLAY"),Language.Get("CP_"+CondicionesPartida.GetInstance().Campaign+"_"+CondicionesPartida.GetInstance().CampaignLevel+"_NOMBRE","CAMPAIGN"));}if(ganar&&mostrarCompartirFacebook&&!ignorarCompartirGrande&&CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.CAMPAIGN){MostrarFacebookFull(delegate{
// y volvemos a hacer el finpartida pero sin compartir para que nos muestre la pantalla
FinPartidaCampaign(ganar,puntos,tiempoAlFinal,true);});return;}
// Aqui comienza FinPartidaCampaign
PararMusica();
// Challenges (RETO) use this same method but never show the share buttons.
AudioCollection._instance.Play("camp_score_hit",2.5f);if(CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.CAMPAIGN){// En caso de ser otro tipo de partida que no quieres compartir no lo ponemos
// The share buttons are shown only in plain campaign matches.
redesSociales.SetActive(true);}
// Pequeña animacion del titulo y fuente del sonido
SonidoFinPartida(ganar);if(!ganar){labelResultado.text=Language.Get("GP_FIN_PARTIDA_PERDER","GAMEPLAY");}else{labelResultado.text=Language.Get("GP_FIN_PARTIDA_GANAR","GAMEPLAY");}switch(CondicionesPartida.GetInstance().NivelDificultad){case CondicionesPartida.enumNivelDificultad.FACIL:labelDificultad.text=Language.Get("CP_DIFICULTAD_FACIL","CAMPAIGN");spriteDificultad.spriteName="icono_dificultad_1";break;case CondicionesPartida.enumNivelDificultad.NORMAL:labelDificultad.text=Language.Get("CP_DIFICULTAD_NORMAL","CAMPAIGN");spriteDificultad.spriteName="icono_dificultad_2";break;case CondicionesPartida.enumNivelDificultad.DIFICIL:labelDificultad.text=Language.Get("CP_DIFICULTAD_DIFICIL","CAMPAIGN");spriteDificultad.spriteName="icono_dificultad_3";break;default:labelDificultad.text=Language.Get("CP_DIFICULTAD_SUPERDIFICIL","CAMPAIGN");spriteDificultad.spriteName="icono_dificultad_4";break;}labelVidas.text=GameplayController._instance.jugadorLocal.modelo.vidas.ToString("00");txtTiempo.text=Mathf.FloorToInt(tiempoAlFinal/60).ToString("00")+":"+(tiempoAlFinal%60).ToString("00");labelCompartir.text=string.Format(Language.Get("GP_RESULTADO_CAMPAIGN_SHARE","GAMEPLAY"),100.ToString());SetObject(objetosSoloEpica,false);SetObject(objetosSoloEscaramuza,false);SetObject(objetosSoloCampaign,true);
// Le cambiamos la puntuacion a la del usuario actual en caso de que no haya ganado
miPuntuacion=puntos;if(!ganar){miPuntuacion=Usuario.GetInstance().GetScore(CondicionesPartida.GetInstance().Campaign,CondicionesPartida.GetInstance().CampaignLevel);}
// en la campaña general siempre leemos amigos, en los retos leemos el ranking del reto
if(CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.CAMPAIGN){LeeYOrdenaAmigos();}else{StartCoroutine(LeeYOrdenaRankingReto());}if(ganar){pergaminoPerder.SetActive(false);StartCoroutine(ContadoresCampaign());}else{banderaCampaign.spriteName=banderaCampaign.spriteName+"_rota";pergaminoGanar.SetActive(false);}}private IEnumerator ContadoresCampaign(){
// pequeño delay
txtDificultad.text="0";txtVidas.text="0";txtTotal.text="0";yield return new WaitForSeconds(5f);audio.Play();
// porcentaje de dificultad
for(int i=0;i<=(int)(CondicionesPartida.GetInstance().NivelDificultad)*100+100;i+=10){txtDificultad.text="+"+i;yield return new WaitForSeconds(0.025f);}audio.Stop();
// pequeño delay
yield return new WaitForSeconds(0.5f);audio.Play();
// vidas
for(int i=0;i<=GameplayController._instance.jugadorLocal.modelo.vidas;i++){txtVidas.text="+"+i;yield return new WaitForSeconds(0.025f);}audio.Stop();
// pequeño delay
yield return new WaitForSeconds(0.5f);audio.Play();
// el total de las dos cosas
int total=(int)(CondicionesPartida.GetInstance().NivelDificultad)*100+100+GameplayController._instance.jugadorLocal.modelo.vidas;for(int i=0;i<=total;i+=10){txtTotal.text=i.ToString();yield return new WaitForSeconds(0.01f);}txtTotal.text=total.ToString();audio.Stop();}public void FinPartidaEpica(bool ganar,bool ignorarCompartirGrande){this.NoRestaCopas=false;// aplicar el video si se pierde 
// On a loss, the trophy video is offered first. The callback always continues to
// FinPartidaEpicaReal whether or not the video was watched. NoRestaCopas is reset at the top and
// set here before the screen starts, so CopasVoladoras reads the value for this match only.
if(ganar){FinPartidaEpicaReal(ganar,ignorarCompartirGrande);}else{
// cargar la recompensa de copas
recompensaCopas.copas=CondicionesPartida.GetInstance().JugadorLocal.Elo;VideoAdControlador.GetInstance().SetRecompensaControlador(recompensaCopas);popupVideo.Activar(PopupVideo.enumRecompensa.COPAS,delegate(bool result){if(result){AnalyticsApi.GetInstance().TrackVideoVisto("PVP");this.NoRestaCopas=true;}FinPartidaEpicaReal(ganar,ignorarCompartirGrande);});}}public void FinPartidaEpicaReal(bool ganar,bool ignorarCompartirGrande){
// PREPARAMOS EL TEXTO PARA COMPARTIR DEL RESULTADO
if(ganar){textoCompartirRedes=string.Format(Language.Get("GP_COMPARTIR_BATALLA_MULTIJUGADOR_GANAR","GAMEPLAY"),CondicionesPartida.GetInstance().JugadorRival.Nick);}else{textoCompartirRedes=string.Format(Language.Get("GP_COMPARTIR_BATALLA_MULTIJUGADOR_PERDER","GAMEPLAY"),CondicionesPartida.GetInstance().JugadorRival.Nick);}if(ganar&&mostrarCompartirFacebook&&!ignorarCompartirGrande){MostrarFacebookFull(delegate{
// y volvemos a hacer el finpartida pero sin compartir para que nos muestre la pantalla
FinPartidaEpicaReal(ganar,true);});return;}PararMusica();
// Parte de compartir
redesSociales.SetActive(true);
// Sonido del fin de partida
SonidoFinPartida(ganar);
// Lanzar el resultado
LanzarResultado();
// Pequeña animacion del resultado
SetObject(objetosSoloEpica,true);SetObject(objetosSoloEscaramuza,false);
// Desactivamos toda la campaign en pvp
SetObject(objetosSoloCampaign,false);
// Primero le ponemos el fondo lateral
escudo.spriteName="escudo";
// Partida Épica -> contadores de copas, animación de los escudos, colores sencillos
PonBanderaGrande("bandera_grande_epica",ganar);foreach(UISprite bandera in banderas){if(ganar){bandera.spriteName="bandera_normal_epica";}else{bandera.spriteName="bandera_normal_epica_rota";}}
// Le ponemos la espada
PonEspadas("espada_curva");
// Le cambiamos el texto de los cuadrados
contadorCopasGeneral.text="0";
// corazon
corazonGrande.SetActive(false);
// Lanzamos la puntuacion
if(!GameplayController._instance.ResultadoEmpate){StartCoroutine(CopasVoladoras(ganar));}}public void FinSaqueo(bool ganar,bool ignorarCompartirGrande){recompensaRecursos.recursosOro=(int)(UIGeneral._instance.saqueoOro*0.25f);recompensaRecursos.recursosPiedra=(int)(UIGeneral._instance.saqueoPiedra*0.25f);VideoAdControlador.GetInstance().SetRecompensaControlador(recompensaRecursos);popupVideo.Activar(PopupVideo.enumRecompensa.RECURSOS,delegate(bool result){if(result){AnalyticsApi.GetInstance().TrackVideoVisto("SAQUEOS");}FinSaqueoReal(ganar,ignorarCompartirGrande);});}public void FinSaqueoReal(bool ganar,bool ignorarCompartirGrande){
// PREPARAMOS EL TEXTO PARA COMPARTIR DEL RESULTADO
Debug.Log(Language.Get("SQ_COMPARTIR_GANAR","SAQUEOS"));textoCompartirRedes=string.Format(Language.Get("SQ_COMPARTIR_GANAR","SAQUEOS"),CondicionesPartida.GetInstance().JugadorRival.Nick.ToString(),UIGeneral._instance.saqueoOro.ToString(),UIGeneral._instance.saqueoPiedra.ToString());Debug.Log(textoCompartirRedes);if(mostrarCompartirFacebook&&ganar&&!ignorarCompartirGrande){MostrarFacebookFull(delegate{
// y volvemos a hacer el finpartida pero sin compartir para que nos muestre la pantalla
FinSaqueoReal(ganar,true);});return;}PararMusica();if(CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO){// en el caso de replay
// A raid replay reuses this screen but does not show the share buttons.
redesSociales.SetActive(true);}
// Sonido del fin de partida
SonidoFinPartida(ganar);
// Lanzar el resultado
LanzarResultado();
// Pequeña animacion del resultado
SetObject(objetosSoloEpica,true);SetObject(objetosSoloEscaramuza,false);
// Desactivamos toda la campaign en pvp
SetObject(objetosSoloCampaign,false);
// Desactivar copas
SetObject(objetosDesactivaSaqueo,false);SetObject(objetosActivaSaqueo,true);
// Primero le ponemos el fondo lateral
PonBanderaGrande("bandera_grande_epica",ganar);banderaGrande.color=new Color(1.0f,0.75f,0.45f);
// Partida Épica -> contadores de copas, animación de los escudos, colores sencillos
foreach(UISprite bandera in banderas){if(ganar){bandera.spriteName="bandera_normal_epica";}else{bandera.spriteName="bandera_normal_epica_rota";}bandera.color=new Color(1.0f,0.75f,0.45f,0.0f);}
// Le cambiamos el texto de los cuadrados
contadorCopasGeneral.text="0";
// corazon
corazonGrande.SetActive(false);
// Mostramos el resumen del saqueo
StartCoroutine(ResumenSaqueo());}private IEnumerator ResumenSaqueo(){
// efecto contador
int updatedPerSecond=50;string prefijo=string.Empty;
// pequeño delay
yield return new WaitForSeconds(5f);if(CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO){prefijo="-";}labelSaqueo[0].text="0";labelSaqueo[1].text="0";labelSaqueo[2].text="0%";resumenSaqueo.gameObject.SetActive(true);// animar el texto
// This short pause lets the summary widget appear before the counters start.
yield return new WaitForSeconds(0.5f);// pequeño delay
// Each counter runs i from 1 to 49 and shows ceil(value * i / 50), then writes the exact value, so
// the last figure is always exact. For example, 1000 gold steps 20, 40, … 980 and ends on 1000.
// The "-" prefix is only added in a replay, and only when the amount is above zero.
audio.Play();for(int i=1;i<updatedPerSecond;i++){labelSaqueo[0].text=(UIGeneral._instance.saqueoOro>0?prefijo:string.Empty)+Mathf.CeilToInt(UIGeneral._instance.saqueoOro*((float)i/(float)updatedPerSecond)).ToString();yield return new WaitForSeconds(0.01f);}labelSaqueo[0].text=(UIGeneral._instance.saqueoOro>0?prefijo:string.Empty)+UIGeneral._instance.saqueoOro.ToString();for(int i=1;i<updatedPerSecond;i++){labelSaqueo[1].text=(UIGeneral._instance.saqueoPiedra>0?prefijo:string.Empty)+Mathf.CeilToInt(UIGeneral._instance.saqueoPiedra*((float)i/(float)updatedPerSecond)).ToString();yield return new WaitForSeconds(0.01f);}labelSaqueo[1].text=(UIGeneral._instance.saqueoPiedra>0?prefijo:string.Empty)+UIGeneral._instance.saqueoPiedra.ToString();for(int i=1;i<updatedPerSecond;i++){labelSaqueo[2].text=Mathf.CeilToInt((UIGeneral._instance.saqueoPocentaje)*((float)i/(float)updatedPerSecond)).ToString()+"%";yield return new WaitForSeconds(0.01f);}labelSaqueo[2].text=(UIGeneral._instance.saqueoPocentaje).ToString()+"%";audio.Stop();if(UIGeneral._instance.saqueoPocentaje<50&&CondicionesPartida.GetInstance().TipoPartida!=CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO){// vida
// The heart is lost only in a live raid that took less than 50 percent; a replay never costs a
// life here.
yield return new WaitForSeconds(0.5f);// pequeño delay
// The text is cleared so the "-1" appears only at the end of the animation.
textoCorazon.text=string.Empty;resumenSaqueo.GetComponent<TweenAlpha>().PlayReverse();// hacemos desaparecer el rango variable
yield return new WaitForSeconds(0.5f);// pequeño delay
// The full heart is shown first, so the loss animation has something to take away.
corazonGrande.SetActive(true);// se ponde vida completa
corazonAnimacion.SetActive(false);// ocultamos el corazon de animacion
// This pause separates the full heart from the loss animation.
yield return new WaitForSeconds(0.6f);// pequeño delay
AudioCollection._instance.Play("score_heart_lose");// sonido corazon
// The loss animation is re-enabled so it plays from the start.
corazonAnimacion.SetActive(true);// animacion de perder el corazon
yield return new WaitForSeconds(0.3f);// pequeño delay
// "-1" is written only after the animation has had time to play.
textoCorazon.text="-1";}}public void SonidoIconoBatalla(){if(CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.PARTIDA_SAQUEO||CondicionesPartida.GetInstance().TipoPartida==CondicionesPartida.enumTipoPartida.REPLAY_SAQUEO){AudioCollection._instance.Play("plunde_hit");}else{AudioCollection._instance.Play("pvp_score_hit");}}private IEnumerator CopasVoladoras(bool ganar){
// pequeño delay
yield return new WaitForSeconds(5f);if(!ganar){Usuario.GetInstance().Vidas--;
// copas
audio.Play();for(int i=1;i<=CondicionesPartida.GetInstance().JugadorLocal.CambioElo[1];i++){AudioCollection._instance.Play("score_cup_lose");UIGeneral._instance.CreaIconoVolador(avatar[GameplayController._instance.jugadorLocal.modelo.numPlayer].transform.position+new Vector3(Random.Range(-0.2f,0.2f),Random.Range(-0.2f,0.2f),0.0f),avatar[GameplayController._instance.jugadorRival.modelo.numPlayer].transform.position,"copa_ranking",()=>{AudioCollection._instance.Play("score_cup_get");});
// pequeño delay
yield return new WaitForSeconds(0.15f);
// si se ha visto el video no restamos copas
if(!this.NoRestaCopas){contadorCopasGeneral.text="-"+i;contadorCopas[GameplayController._instance.jugadorLocal.modelo.numPlayer].text=(CondicionesPartida.GetInstance().JugadorLocal.Elo-i).ToString();}else{contadorCopasGeneral.text="0";}contadorCopas[GameplayController._instance.jugadorRival.modelo.numPlayer].text=(CondicionesPartida.GetInstance().JugadorRival.Elo+i).ToString();}audio.Stop();
// pequeña pausa
yield return new WaitForSeconds(2f);textoCorazon.text=string.Empty;
// animacion letras de GANAS
copaGrandeTween.delay=0.0f;copaGrandeTween.duration=copaGrandeTween.duration/2;// mas rapido
// The copy of the tween's duration is halved before it is played in reverse, so this fade is twice
// as fast as its set length.
copaGrandeTween.PlayReverse();// hacemos desaparecer el rango variable
yield return new WaitForSeconds(0.5f);// pequeño delay
// On a loss the life counter was already decremented above; from here on the heart animation is
// only visual.
corazonGrande.SetActive(true);// se ponde vida completa
corazonAnimacion.SetActive(false);// ocultamos el corazon de animacion
// This gap gives the full heart time to be seen before the loss sound.
yield return new WaitForSeconds(0.6f);// pequeño delay
AudioCollection._instance.Play("score_heart_lose");// sonido corazon
// The heart loss animation is turned back on so it restarts.
corazonAnimacion.SetActive(true);// animacion de perder el corazon
yield return new WaitForSeconds(0.3f);// pequeño delay
// CambioElo[0] is the gain on a win and CambioElo[1] the loss on a defeat. On a win the trophies
// fly from the rival's avatar to the local one, the reverse of the loss branch. Counters show each
// Elo moved by i, so with an Elo of 1200 and a gain of 15 the local counter ends at 1215.
textoCorazon.text="-1";}else{// copas
audio.Play();for(int i=1;i<=CondicionesPartida.GetInstance().JugadorLocal.CambioElo[0];i++){AudioCollection._instance.Play("score_cup_lose");UIGeneral._instance.CreaIconoVolador(avatar[GameplayController._instance.jugadorRival.modelo.numPlayer].transform.position+new Vector3(Random.Range(-0.2f,0.2f),Random.Range(-0.2f,0.2f),0.0f),avatar[GameplayController._instance.jugadorLocal.modelo.numPlayer].transform.position,"copa_ranking",()=>{AudioCollection._instance.Play("score_cup_get");});
// pequeño delay
yield return new WaitForSeconds(0.15f);contadorCopasGeneral.text="+"+i;contadorCopas[GameplayController._instance.jugadorRival.modelo.numPlayer].text=(CondicionesPartida.GetInstance().JugadorRival.Elo-i).ToString();contadorCopas[GameplayController._instance.jugadorLocal.modelo.numPlayer].text=(CondicionesPartida.GetInstance().JugadorLocal.Elo+i).ToString();}audio.Stop();}}private static void PararMusica(){if(GameObject.Find("_Musica")!=null){GameObject.Find("_Musica").GetComponent<MusicController>().FadeOut();}}public void FinPartidaEscaramuza(bool ganar,bool ignorarCompartirGrande){
// PREPARAMOS EL TEXTO PARA COMPARTIR DEL RESULTADO
if(ganar){textoCompartirRedes=string.Format(Language.Get("GP_COMPARTIR_BATALLA_MULTIJUGADOR_GANAR","GAMEPLAY"),CondicionesPartida.GetInstance().JugadorRival.Nick);}else{textoCompartirRedes=string.Format(Language.Get("GP_COMPARTIR_BATALLA_MULTIJUGADOR_PERDER","GAMEPLAY"),CondicionesPartida.GetInstance().JugadorRival.Nick);}if(ganar&&mostrarCompartirFacebook&&!ignorarCompartirGrande){MostrarFacebookFull(delegate{
// y volvemos a hacer el finpartida pero sin compartir para que nos muestre la pantalla
FinPartidaEscaramuza(ganar,true);});return;}PararMusica();
// Parte de compartir
redesSociales.SetActive(true);
// Sonido del fin de partida
SonidoFinPartida(ganar);
// Lanzar el resultado
LanzarResultado();
// Pequeña animacion del resultado
SetObject(objetosSoloEpica,false);SetObject(objetosSoloEscaramuza,true);
// Desactivamos toda la campaign en pvp
SetObject(objetosSoloCampaign,false);
// Partida Escaramuza -> escudo + espada diferente
escudo.spriteName="escudo_escaramuza";PonBanderaGrande("bandera_grande_escaramuza",ganar);PonEspadas("espada_escaramuza");// cambiamos el tween
// Only skirmish matches enable the sword tweens. The epic screen leaves them disabled, so the same
// objects stay still there.
foreach(TweenPosition tween in animacionEspadas){tween.enabled=true;}}protected void LanzarResultado(){Resultado.SetActive(true);avatares[GameplayController._instance.jugadorLocal.modelo.numPlayer].spriteName=Usuario.CalcularSkin(CondicionesPartida.GetInstance().JugadorLocal.Skin);avatares[GameplayController._instance.jugadorRival.modelo.numPlayer].spriteName=Usuario.CalcularSkin(CondicionesPartida.GetInstance().JugadorRival.Skin);}public void CompartirFacebook(){AnalyticsApi.GetInstance().EventoTrackCompartirRedesSociales("FACEBOOK");FacebookApi.GetInstance().ShareFacebook(textoCompartirRedes);redesSociales.SetActive(false);}public void CompartirTwitter(){AnalyticsApi.GetInstance().EventoTrackCompartirRedesSociales("TWITTER");FacebookApi.GetInstance().ShareTwitter(textoCompartirRedes);redesSociales.SetActive(false);}}}
