/*
 * Builds a text recording of a raid in static state, so there is one recording per process. Init
 * resets it to a 0.1 header and restarts the clock. Each recorder method then appends an event as
 * "seconds,code,fields", with events separated by semicolons. For example, after Init at realtime
 * 5.0, LanzarUnidad(12,1) at 7.5 leaves "0.1;2.5,1,12,1". Callers read the whole string through
 * Eventos, and Init must run before the first event so the text and the clock start fresh.
 */
using UnityEngine;
using System;

namespace zaltanix.osiris.gameplay
{
		public class SaqueoRecorder
    	{
				/// <summary>
				/// Events are written as their int codes, so reordering these entries changes the
				/// meaning of recordings.
				/// </summary>
				public enum tipoEvento
				{
						SELECCIONA_PORTAL,			//0 : idPortal
						LANZAR_UNIDAD,					//1 : idModelo,carril
						UNIDAD_MUERTA,					//2 : idUnidad
						UNIDAD_LLEGA_A_EDIFICIO, //3 : idUnidad,Empalizada
						LANZAR_HECHIZO,					//4 : idHechizo,Nivel
						DEFENSOR_MUERTO,				//5 : idUnidadDefensora
						CAMBIAR_UNIDAD_PORTAL,	//6 : idUnidad, Portal
						GOLPEO_EMPALIZADA,			//7 : idAtaque
						DATOS_SAQUEO,						//8 : atacante,skin,oroDisponible,piedraDisponible
						DATOS_DEFENSAS,						//9 : defensas usadas
				};

		
		
				private static string eventos;
				private static float timeStart;
				private static bool eventosRecibidos;
		
				public SaqueoRecorder ()
				{
				}
				public static string Eventos {
						get { return eventos; }
				}
				/// <summary>
				/// Puts a semicolon before every event except the first one after Init, because the
				/// header already ends with its own semicolon.
				/// </summary>
				private static void comandoPrevio ()
				{
						if (eventosRecibidos)
								eventos += ";";
						eventosRecibidos = true;
				}
				private static string tiempoActual ()
				{
						// The invariant culture always writes the decimal point as a dot, so times
						// never contain a comma that would split the field.
						return (Time.realtimeSinceStartup - timeStart).ToString (System.Globalization.CultureInfo.InvariantCulture);
				}
				
				public static void Init ()
				{
						// The header is written with the invariant culture too, giving "0.1;" on
						// every locale.
						eventos = 0.1f.ToString (System.Globalization.CultureInfo.InvariantCulture) + ";";
						timeStart = Time.realtimeSinceStartup;
						eventosRecibidos = false;
				}
		
				public static void PonerDefensas (string defensas)
				{
						comandoPrevio ();
						// Commas inside the defences list become plus signs, so the whole list
						// stays in one comma-separated field.
						defensas = defensas.Replace(",","+");
						eventos += string.Format ("{0},{1},{2}", tiempoActual (), (int)tipoEvento.DATOS_DEFENSAS, defensas);
				}
				public static void SeleccionaPortal (int id)
				{
						comandoPrevio ();
						eventos += string.Format ("{0},{1},{2}", tiempoActual (), (int)tipoEvento.SELECCIONA_PORTAL, id);
				}
				public static void LanzarUnidad (int idModelo, int carril)
				{
						comandoPrevio ();
						eventos += string.Format ("{0},{1},{2},{3}", tiempoActual (), (int)tipoEvento.LANZAR_UNIDAD, idModelo, carril);
				}
				public static void MatarUnidad (int idUnidad)
				{
						comandoPrevio ();
						eventos += string.Format ("{0},{1},{2}", tiempoActual (), (int)tipoEvento.UNIDAD_MUERTA, idUnidad);
				}
        public static void AtacarEdificio (string edificio, int idUnidad)
				{
						comandoPrevio ();
						eventos += string.Format ("{0},{1},{2}, {3}", tiempoActual (), (int)tipoEvento.UNIDAD_LLEGA_A_EDIFICIO, idUnidad, edificio);
				}
				public static void LanzarHechizo (int idHechizo, int nivelHechizo)
				{
						comandoPrevio ();
						eventos += string.Format ("{0},{1},{2},{3}", tiempoActual (), (int)tipoEvento.LANZAR_HECHIZO, idHechizo, nivelHechizo);
				}
				public static void SaltarUnidadPortal (int idUnidad, string portal)
				{
						comandoPrevio ();
						eventos += string.Format ("{0},{1},{2},{3}", tiempoActual (), (int)tipoEvento.CAMBIAR_UNIDAD_PORTAL, idUnidad, portal);
				}
				public static void GolpearEmpalizada (string empalizada)
				{
						comandoPrevio ();
						eventos += string.Format ("{0},{1},{2}", tiempoActual (), (int)tipoEvento.GOLPEO_EMPALIZADA, empalizada);
				}
				public static void DatosSaqueo (string atacante, int skin, int oroDisponible, int piedraDisponible)
				{
						comandoPrevio ();
						// The separators of the recording can't stand in the name, which no space holds.
						eventos += string.Format ("{0},{1},{2},{3},{4},{5}",tiempoActual(),(int)tipoEvento.DATOS_SAQUEO, atacante.Replace(',', ' ').Replace(';', ' '), skin, oroDisponible, piedraDisponible);
				}

    	}
}
