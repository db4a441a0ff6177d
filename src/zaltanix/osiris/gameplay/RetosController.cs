/*
 * Fetches the current challenge, checks it against a signature file and turns its JSON into a
 * RetosModelo, which EjecutaReto hands to the match setup. CargarReto chooses between a download
 * and the copy kept in PlayerPrefs, where the JSON and its version persist, while the parsed model
 * is cached in ultimoRetoCargado. Results reach the caller through a callback: at once for cached
 * data, or from the coroutine, which passes null when the download is unfinished or the signature
 * does not match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.osiris.almacen;

namespace zaltanix.osiris.gameplay
{
    public class RetosController : zaltanix.util.MonoBehaviour
    {
        private RetosModelo ultimoRetoCargado = null;
        public RetosModelo UltimoRetoCargado { get { return ultimoRetoCargado; } }


        /// <summary>
        /// Reads as true when the key has never been written, and is set true again after each
        /// verified download.
        /// </summary>
        public bool EsNuevo { get { return PlayerPrefs.GetInt("reto_es_nuevo", 1) == 1 ? true : false; } set { PlayerPrefs.SetInt("reto_es_nuevo", (value) ? 1 : 0); } }

        public bool CargandoNuevoReto { get { return cargandoNuevoReto; } }
        private bool cargandoNuevoReto = false;

        /// <summary>
        /// The default "-1" stands for no stored version. A first run has no stored JSON, so it
        /// downloads either way.
        /// </summary>
        private string ultimaVersion { get { return PlayerPrefs.GetString("reto_ultima_version", "-1"); } set { PlayerPrefs.SetString("reto_ultima_version", value); } }
        private string ultimoJson { get { return PlayerPrefs.GetString("reto_json", string.Empty); } set { PlayerPrefs.SetString("reto_json", value); } }

        private System.Action<RetosModelo> _cbOnCompletado = null;

        public void CargarReto(string actual, System.Action<RetosModelo> _onCompletado)
        {
            // Downloads when the stored version differs from the requested one or no JSON is
            // stored. Otherwise it serves the parsed cache, or parses the stored JSON, which also
            // fills that cache.
            if (ultimaVersion != actual || ultimoJson == string.Empty)
            {
                this._cbOnCompletado = _onCompletado;
                // Stopping by name cancels an earlier download still in progress. The callback
                // field is replaced, so only the newest caller gets the result.
                StopCoroutine("CargarRetoAsync");
                StartCoroutine("CargarRetoAsync", actual);
            }
            else
            {
                if (ultimoRetoCargado == null)
                {
                    RetosModelo reto = ParseaJson(actual, ultimoJson);
                    _onCompletado(reto);
                }
                else
                {
                    _onCompletado(ultimoRetoCargado);
                }
            }
        }

        public void EjecutaReto()
        {
            AnalyticsApi.GetInstance().EventoTrackJugarPartida("RETO");

            if (ultimoRetoCargado == null)
            {
                Debug.LogError("Intentando entrar en el reto, pero no hay reto!");
                return;
            }


            CondicionesPartida.enumNivelDificultad nivelDificultad;

            // Dificultad 0, 1 and 2 map to FACIL, NORMAL and DIFICIL. Any other value, such as 3
            // or -1, becomes SUPERDIFICIL.
            switch (UltimoRetoCargado.Dificultad)
            {
                case 0: nivelDificultad = CondicionesPartida.enumNivelDificultad.FACIL; break;
                case 1: nivelDificultad = CondicionesPartida.enumNivelDificultad.NORMAL; break;
                case 2: nivelDificultad = CondicionesPartida.enumNivelDificultad.DIFICIL; break;
                default: nivelDificultad = CondicionesPartida.enumNivelDificultad.SUPERDIFICIL; break;
            }

            // The match conditions receive the challenge model together with its scene, game type
            // RETO and difficulty, then the Gameplay scene loads behind the loading widget.
            CondicionesPartida.GetInstance().Reto = UltimoRetoCargado;

            CondicionesPartida.GetInstance().PrepararEscenario
            (
                this.UltimoRetoCargado.Escena,
                false,
                CondicionesPartida.enumTipoPartida.RETO,
                string.Empty,
                nivelDificultad,
                0,
                0
            );

            zaltanix.osiris.WidgetCargando.GetInstance().CargarEscenaNombre("Gameplay", "GS_READYING_THE_TROOPS");
        }



        /// <summary>
        /// Downloads reto_&lt;id&gt;.json, then reto_&lt;id&gt;.sign, for the given id.
        /// </summary>
        private IEnumerator CargarRetoAsync(string nuevo)
        {
            this.cargandoNuevoReto = true;

            Debug.Log("Cargando reto desde:" + "http://retos.example/reto_" + nuevo + ".json");

            WWW web = new WWW("http://retos.example/reto_" + nuevo + ".json");
            yield return web;

            if (!web.isDone)
            {
                _cbOnCompletado(null);
                yield break;
            }

            string json = web.text;

            WWW webFirma = new WWW("http://retos.example/reto_" + nuevo + ".sign");
            yield return webFirma;

            // The signature passes when Peticion.Encrypt of the downloaded JSON equals the text of
            // the .sign file. An unfinished signature download is compared as "--".
            string firma = Peticion.Encrypt(json);
            string firmaRecibida = (webFirma.isDone)?webFirma.text:"--";

            if (firma != firmaRecibida)
            {
                Debug.LogError("FIRMA DEL RETO NO VALIDA");
                this.cargandoNuevoReto = false;
                _cbOnCompletado(null);
                yield break;
            }

            // The version and the new-challenge flag are stored only after the signature passes,
            // while ParseaJson stores the JSON itself.
            RetosModelo reto = ParseaJson(nuevo, json);
            this.EsNuevo = true;
            this.ultimaVersion = nuevo;
            this.cargandoNuevoReto = false;
            _cbOnCompletado(reto);
        }

        /// <summary>
        /// Every key read here has to be present with the right number kind. MiniJSON yields whole
        /// numbers as long and decimals as double, so a missing key, or a whole number written for
        /// velocidad or vida, makes a cast throw.
        /// </summary>
        private RetosModelo ParseaJson( string id, string json)
        {
            RetosModelo reto = new RetosModelo();

            IDictionary chJson = (IDictionary)MiniJSON.Json.Deserialize(json);

            reto.ID = id;
            reto.Titulo = (string)chJson["titulo"];
            reto.Escena = (string)chJson["escena"];
            reto.Dificultad = (int)((long)chJson["dificultad"]);
            reto.Vidas = (int)((long)chJson["vidas"]);

            IDictionary torres = (IDictionary)chJson["torres"];
            reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_FARMEO] = (int)((long)torres["rezo"]);
            reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_FLECHAS] = (int)((long)torres["arquera"]);
            reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_BOMBAS] = (int)((long)torres["artillera"]);
            reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_MAGICA] = (int)((long)torres["magica"]);
            reto.torres[AlmacenTorres.TIPO_TORRE.TORRE_SOLDADOS] = (int)((long)torres["cuartel"]);

            IDictionary enemigos = (IDictionary)chJson["enemigos"];
            reto.ModificadorVelocidad = (float)((double)enemigos["velocidad"]);
            reto.ModificadorVida = (float)((double)enemigos["vida"]);

            // Spell counts use the index order of BotonHechizoIndividual.correspondenciaGestion,
            // so eclipse is stored at 5.
            IDictionary magia = (IDictionary)chJson["hechizos"];
            reto.hechizos[0] = (int)((long)magia["paz"]);
            reto.hechizos[5] = (int)((long)magia["eclipse"]);
            reto.hechizos[1] = (int)((long)magia["congelar"]);
            reto.hechizos[4] = (int)((long)magia["meteoros"]);
            reto.hechizos[6] = (int)((long)magia["tormenta"]);
            reto.hechizos[3] = (int)((long)magia["velocidad"]);
            reto.hechizos[2] = (int)((long)magia["regateo"]);
            reto.hechizos[7] = (int)((long)magia["armadura"]);

            IDictionary recompensa = (IDictionary)chJson["recompensa"];
            reto.RecompensaOro = (int)((long)recompensa["oro"]);
            reto.RecompensaPiedra = (int)((long)recompensa["piedra"]);
            reto.RecompensaGemas = (int)((long)recompensa["gemas"]);

            // Ranking rewards keep the order of the JSON array.
            IList ranking = (IList)chJson["ranking"];
            foreach (var r in ranking)
            {
                reto.RecompensaRanking.Add((int)((long)r));
            }

            // Parsing caches both the text and the model, so the next CargarReto for the stored
            // version skips the download.
            ultimoJson = json;
            ultimoRetoCargado = reto;


            return reto;
        }
    }

    public class RetosModelo
    {
        public string ID { get; set; }
        public string Titulo { get; set; }
        public string Escena { get; set; }
        public int Dificultad { get; set; }
        public int Vidas { get; set; }
        public float ModificadorVida { get; set; }
        public float ModificadorVelocidad { get; set; }
        public Dictionary<AlmacenTorres.TIPO_TORRE, int> torres = new Dictionary<AlmacenTorres.TIPO_TORRE, int>();
        public Dictionary<int, int> hechizos = new Dictionary<int, int>();
        public int RecompensaOro { get; set; }
        public int RecompensaPiedra { get; set; }
        public int RecompensaGemas { get; set; }
        public List<int> RecompensaRanking = new List<int>();

        /// <summary>
        /// Defaults to true, and ParseaJson does not change it.
        /// </summary>
        public bool RetoCobrado = true;
    }
}
