/*
 * Holds the static catalogue of unit definitions as one array of UnidadModelo rows, along with the
 * lookup and display helpers built on it. The rows come in blocks that share sprite and animation
 * names: first the buyable units, then the generic, map, exchange and boss units. Lookups by ID or
 * by type and level scan the array in order and return the first match. _GetUnidadGameplay starts
 * from an ID lookup and applies a player's multipliers from iJugadorCondicional. The speed helpers
 * turn Velocidad into a 0-4 band and a localized label, the maxima helpers scan every row for the
 * largest stat, and _GetInformacion fills a four-slot info panel. The only state is these public,
 * writable static fields, so a change to them is seen by every caller.
 */
using zaltanix.osiris.gameplay;
using zaltanix.util;
using System;
using System.Diagnostics;
using UnityEngine;

namespace zaltanix.osiris.almacen
{
    /// <summary>
    /// Every member is static, so the class acts as a global catalogue and needs no instance. Each
    /// helper reads the shared unidades array directly.
    /// </summary>
    public class AlmacenUnidades
    {
        //BOTON UNIDAD
        public static float[] rangoVelocidad = new float[]{ 4, 3, 2, 1.1f, 0 };

        /// <summary>
        /// Sprite names for unit button states. They are plain static fields rather than const or
        /// readonly, so any code can reassign them at run time.
        /// </summary>
        public static String SPRITE_DOUBLE_CHECK = "boton_unidad_confirmar";
        public static String SPRITE_BLOQUEADO = "boton_unidad_candado";
        public static String SPRITE_UPGRADE = "boton_subir_unidad";

        /// <summary>
        /// The master table of unit definitions. Both lookups return these row objects themselves,
        /// so changing a returned row changes the table for every later lookup. The type-and-level
        /// lookup stops at the first matching row, so row order matters there. Every _Get...Maxima
        /// helper scans all rows, including the generic and boss blocks, so adding or editing any
        /// row can change the ceilings they report.
        /// </summary>
        public static UnidadModelo[] unidades = 
        {
        new UnidadModelo (  0,      1,    10, "boton_unidad_escarabajo", "escarabajo",
                                          4.0f,  0,  0,      65,     65,  35, 7, 0.55f,    false, 1, 45, 140, 1, 1,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.8f, 0.35f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  1,      1,    10, "boton_unidad_escarabajo", "escarabajo",
                                          4.0f,  0,  0,      80,     80,  45, 12, 0.55f,    false, 1, 55, 200, 2, 2,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.8f, 0.35f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  2,      1,    10, "boton_unidad_escarabajo", "escarabajo",
                                          4.0f,  1,  1,     100,    100,  55, 20, 0.55f,    false, 1, 70, 250, 3, 3,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.8f, 0.35f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  3,      1,    10, "boton_unidad_escarabajo", "escarabajo",
                                          4.0f,  1,  1,     125,    125,  70, 31, 0.55f,    false, 1, 85, 290, 4, 4,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.8f, 0.35f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  4,      1,    10, "boton_unidad_escarabajo", "escarabajo",
                                          4.0f,  2,  2,     155,    155,  85, 43, 0.55f,    false, 1, 105, 320, -1, 5,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.8f, 0.35f, "creatdead", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  10,      4,    13, "boton_unidad_aguila", "aguila",
                                          3.2f,  0,  1,     100,    100,  50, 1, 1,         true, 1, 60, 180, 11, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  11,      4,    13, "boton_unidad_aguila", "aguila",
                                          3.2f,  0,  2,     125,    125,  60, 1, 1,         true, 1, 70, 240, 12, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  12,      4,    13, "boton_unidad_aguila", "aguila",
                                          3.2f,  0,  3,     155,    155,  70, 1, 1,         true, 1, 85, 290, 13, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  13,      4,    13, "boton_unidad_aguila", "aguila",
                                          3.2f,  0,  4,     195,    195,  85, 1, 1,         true, 1, 105, 330, 14, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  14,      4,    13, "boton_unidad_aguila", "aguila",
                                          3.2f,  0,  5,     250,    250, 100, 1, 1,         true, 1, 125, 360, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
                                          
        new UnidadModelo (  20,      10,    19, "boton_unidad_escorpion", "escorpion",
                                          2.2f,  1,  0,     200,    200,  60, 15, 0.7f,   false, 1, 75, 220, 21, 1,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.4f, 0.5f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  21,      10,    19, "boton_unidad_escorpion", "escorpion",
                                          2.2f,  2,  0,     340,    340,  75, 25, 0.7f,   false, 1, 90, 280, 22, 2,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.4f, 0.5f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  22,      10,    19, "boton_unidad_escorpion", "escorpion",
                                          2.2f,  3,  0,     520,    520,  90, 40, 0.7f,   false, 1, 110, 330, 23, 3,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.4f, 0.5f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  23,      10,    19, "boton_unidad_escorpion", "escorpion",
                                          2.2f,  4,  0,     720,    720, 110, 56, 0.7f,   false, 1, 130, 370, 24, 4,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.4f, 0.5f, "creatdead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  24,      10,    19, "boton_unidad_escorpion", "escorpion",
                                          2.2f,  5,  0,     900,    900, 130, 70, 0.7f,   false, 1, 160, 400, -1, 5,
                                          "", UnidadModelo.enumColorSangre.VERDE, 0.4f, 0.5f, "creatdead", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  35,      16,    11, "boton_unidad_anubis", "anubis",
                                          2.25f,  0,  0,     250,    250,  65, 15, 0.7f,  false, 1, 80, 230, 36, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  36,      16,    11, "boton_unidad_anubis", "anubis",
                                          2.25f,  0,  0,     425,    425,  80, 25, 0.7f,  false, 1, 95, 290, 37, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  37,      16,    11, "boton_unidad_anubis", "anubis",
                                          2.25f,  0,  0,     650,    650,  95, 40, 0.7f,  false, 1, 115, 340, 38, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  38,      16,    11, "boton_unidad_anubis", "anubis",
                                          2.25f,  0,  0,     910,    910, 115, 56, 0.7f,  false, 1, 135, 380, 39, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  39,      16,    11, "boton_unidad_anubis", "anubis",
                                          2.25f,  0,  0,    1130,   1130, 135, 70, 0.7f,  false, 1, 165, 410, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  40,      11,    20, "boton_unidad_momia", "momia",
                                          1.7f,  1,  0,     640,    640, 180, 35, 1.1f,    false, 1, 210, 360, 41, 1,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 1.2f, "skulldead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  41,      11,    20, "boton_unidad_momia", "momia",
                                          1.7f,  2,  0,     840,    840, 210, 60, 1.1f,    false, 1, 240, 400, 42, 2,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 1.2f, "skulldead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  42,      11,    20, "boton_unidad_momia", "momia",
                                          1.7f,  3,  0,    1140,   1140, 240, 93, 1.1f,    false, 1, 280, 430, 43, 3,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 1.2f, "skulldead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  43,      11,    20, "boton_unidad_momia", "momia",
                                          1.7f,  4,  0,    1590,   1590, 280, 130, 1.1f,    false, 1, 320, 450, 44, 4,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 1.2f, "skulldead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  44,      11,    20, "boton_unidad_momia", "momia",
                                          1.7f,  5,  0,    2190,   2190, 320, 170, 1.1f,    false, 1, 370, 460, -1, 5,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 1.2f, "skulldead", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  50,      0,    9, "boton_unidad_serpiente_voladora", "serpienteVoladora",
                                          3.2f,  1,  0,     100,    100, 50, 35, 1.2f,         true, 1, 60, 180, 51, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  51,      0,    9, "boton_unidad_serpiente_voladora", "serpienteVoladora",
                                          3.2f,  2,  0,     125,    125, 60, 63, 1.1f,         true, 1, 70, 240, 52, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  52,      0,    9, "boton_unidad_serpiente_voladora", "serpienteVoladora",
                                          3.2f,  3,  0,     155,    155, 70, 63, 1.1f,         true, 1, 85, 290, 53, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  53,      0,    9, "boton_unidad_serpiente_voladora", "serpienteVoladora",
                                          3.2f,  4,  0,     195,    195, 85, 63, 1.1f,         true, 1, 105, 330, 54, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  54,      0,    9, "boton_unidad_serpiente_voladora", "serpienteVoladora",
                                          3.2f,  5,  0,     250,    250, 100, 63, 1.1f,         true, 1, 125, 360, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_reptil", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  60,      3,    12, "boton_unidad_golem", "golem",
                                          1.3f,  0,  0,     1200,    1200, 240, 60, 2f,         false, 1, 280, 480, 61, 1,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 2f, "muerte_golem", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  61,      3,    12, "boton_unidad_golem", "golem",
                                          1.3f,  1,  1,    1930,    1930, 290, 102, 2f,         false, 1, 310, 520, 62, 2,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 2f, "muerte_golem", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  62,      3,    12, "boton_unidad_golem", "golem",
                                          1.3f,  1,  1,    2670,    2670, 340, 159, 2f,         false, 1, 390, 550, 63, 3,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 2f, "muerte_golem", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  63,      3,    12, "boton_unidad_golem", "golem",
                                          1.3f,  2,  2,    3425,    3425, 400, 222, 2f,         false, 1, 450, 570, 64, 4,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 2f, "muerte_golem", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  64,      3,    12, "boton_unidad_golem", "golem",
                                          1.3f,  2,  2,    4200,    4200, 460, 300, 2f,         false, 1, 520, 580, -1, 5,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 2f, "muerte_golem", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  75,      14,    14, "boton_unidad_pantera", "pantera",
                                          3.25f,  0,  1,     90,    90,  60, 12, 0.6f,         false, 0, 140, 220, 76, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  76,      14,    14, "boton_unidad_pantera", "pantera",
                                          3.25f,  0,  2,    110,    110, 70, 20, 0.6f,         false, 0, 160, 280, 77, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  77,      14,    14, "boton_unidad_pantera", "pantera",
                                          3.25f,  0,  3,    140,    140, 80, 31, 0.6f,         false, 0, 190, 330, 78, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  78,      14,    14, "boton_unidad_pantera", "pantera",
                                          3.25f,  0,  4,    185,    185, 95, 43, 0.6f,         false, 0, 220, 370, 79, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  79,      14,    14, "boton_unidad_pantera", "pantera",
                                          3.25f,  0,  5,    250,    250, 110, 54, 0.6f,         false, 0, 260, 400, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  80,      6,    15, "boton_unidad_horus", "horus",
                                          2.2f,  0,  1,     200,    200,  60, 15, 0.75f,   false, 1, 75, 220, 81, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  81,      6,    15, "boton_unidad_horus", "horus",
                                          2.2f,  0,  2,     340,    340,  75, 25, 0.75f,   false, 1, 90, 280, 82, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  82,      6,    15, "boton_unidad_horus", "horus",
                                          2.2f,  0,  3,     520,    520,  90, 40, 0.75f,   false, 1, 110, 330, 83, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  83,      6,    15, "boton_unidad_horus", "horus",
                                          2.2f,  0,  4,     720,    720, 110, 56, 0.75f,   false, 1, 130, 370, 84, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  84,      6,    15, "boton_unidad_horus", "horus",
                                          2.2f,  0,  5,     900,    900, 130, 70, 0.75f,   false, 1, 160, 400, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  95,      15,    16, "boton_unidad_cobra", "cobra",
                                          2f,  0,  1,     500,    500, 120, 45, 1.3f,   false, 2, 0, 340, 96, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  96,      15,    16, "boton_unidad_cobra", "cobra",
                                          2f,  0,  2,     845,    845, 145, 77, 1.3f,   false, 2, 0, 380, 97, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  97,      15,    16, "boton_unidad_cobra", "cobra",
                                          2f,  0,  3,    1210,   1210, 170, 118, 1.3f,   false, 2, 0, 410, 98, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  98,      15,    16, "boton_unidad_cobra", "cobra",
                                          2f,  0,  4,    1595,   1595, 200, 165, 1.3f,   false, 2, 0, 430, 99, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1f, "muerte_reptil", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  99,      15,    16, "boton_unidad_cobra", "cobra",
                                          2f,  0,  5,    2000,   2000, 230, 206, 1.3f,   false, 2, 0, 440, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1f, "muerte_reptil", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (   300,      8,    17, "boton_unidad_fenix", "fenix",
                                          3.2f,  1,  1,     130,    130, 65, 35, 1.2f,         true, 1, 80, 200, 301, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  301,      8,    17, "boton_unidad_fenix", "fenix",
                                          3.2f,  1,  1,     160,    160, 75, 63, 1.1f,         true, 1, 95, 260, 302, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  302,      8,    17, "boton_unidad_fenix", "fenix",
                                          3.2f,  2,  2,     195,    195, 85, 63, 1.1f,         true, 1, 115, 310, 303, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  303,      8,    17, "boton_unidad_fenix", "fenix",
                                          3.2f,  2,  2,     240,    240, 100, 63, 1.1f,         true, 1, 135, 350, 304, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  304,      8,    17, "boton_unidad_fenix", "fenix",
                                          3.2f,  3,  3,     300,    300, 120, 63, 1.1f,         true, 1, 165, 380, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  310,      9,    18, "boton_unidad_esfinge", "esfinge",
                                          2.3f,  0,  1,     400,    400, 210, 15, 0.65f,   false, 1, 245, 420, 311, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.55f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  311,      9,    18, "boton_unidad_esfinge", "esfinge",
                                          2.3f,  0,  2,     500,    500, 245, 25, 0.65f,   false, 1, 280, 460, 312, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.55f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  312,      9,    18, "boton_unidad_esfinge", "esfinge",
                                          2.3f,  0,  3,     700,    700, 280, 39, 0.65f,   false, 1, 325, 490, 313, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.55f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  313,      9,    18, "boton_unidad_esfinge", "esfinge",
                                          2.3f,  0,  4,    1000,   1000, 320, 55, 0.65f,   false, 1, 365, 510, 314, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.55f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  314,      9,    18, "boton_unidad_esfinge", "esfinge",
                                          2.3f,  0,  5,    1400,   1400, 360, 69, 0.65f,   false, 1, 415, 520, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.55f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (  70,      5,    21, "boton_unidad_djinn", "djinn",
                                          3.5f,  1,  0,      65,     65,  50, 15, 0.6f,    false, 0, 100, 150, 71, 1,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "dead_djinn", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  71,      5,    21, "boton_unidad_djinn", "djinn",
                                          3.5f,  2,  0,      90,     90,  60, 25, 0.6f,    false, 0, 120, 210, 72, 2,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "dead_djinn", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  72,      5,    21, "boton_unidad_djinn", "djinn",
                                          3.5f,  3,  0,     125,    125,  70, 40, 0.6f,    false, 0, 140, 260, 73, 3,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "dead_djinn", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  73,      5,    21, "boton_unidad_djinn", "djinn",
                                          3.5f,  4,  0,     170,    170,  85, 56, 0.6f,    false, 0, 170, 300, 74, 4,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "dead_djinn", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  74,      5,    21, "boton_unidad_djinn", "djinn",
                                          3.5f,  5,  0,     230,    230, 100, 70, 0.6f,    false, 0, 200, 330, -1, 5,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "dead_djinn", 0, 0, 0, false, 0, "" ),

        new UnidadModelo (   90,      7,    22, "boton_unidad_kamikaze", "esqueletoExplosivo",
                                          3.5f,  0,  1,      65,     65,  50, 110, 0.55f,   false, 2, 0,  150, 91, 1,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "creatdead", 0, 0, 0, true, 4f, "explosion_racimo" ),
        new UnidadModelo (  91,      7,    22, "boton_unidad_kamikaze", "esqueletoExplosivo",
                                          3.5f,  0,  2,      90,     90,  60, 180, 0.55f,   false, 2, 0,  210, 92, 2,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "creatdead", 0, 0, 0, true, 4.5f, "explosion_racimo" ),
        new UnidadModelo (  92,      7,    22, "boton_unidad_kamikaze", "esqueletoExplosivo",
                                          3.5f,  0,  3,     125,    125,  70, 270, 0.55f,   false, 2, 0,  260, 93, 3,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "creatdead", 0, 0, 0, true, 5f, "explosion_racimo" ),
        new UnidadModelo (  93,      7,    22, "boton_unidad_kamikaze", "esqueletoExplosivo",
                                          3.5f,  0,  4,     170,    170,  85, 370, 0.55f,   false, 2, 0,  300, 94, 4,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "creatdead", 0, 0, 0, true, 5.5f, "explosion_racimo" ),
        new UnidadModelo (  94,      7,    22, "boton_unidad_kamikaze", "esqueletoExplosivo",
                                          3.5f,  0,  5,     230,    230, 100, 460, 0.55f,   false, 2, 0,  330, -1, 5,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "creatdead", 0, 0, 0, true, 6f, "explosion_racimo" ),

        new UnidadModelo (  30,      2,    23, "boton_unidad_sacerdote", "curandero",
                                          2.2f,  1,  1,     130,    130,  70, 12, 0.7f,   false, 1, 80, 200, 31, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 50, 10, 5, false, 0, "" ),
        new UnidadModelo (  31,      2,    23, "boton_unidad_sacerdote", "curandero",
                                          2.2f,  1,  1,     220,    220,  85, 20, 0.7f,   false, 1, 95, 260, 32, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 70, 9.5f, 6, false, 0, "" ),
        new UnidadModelo (  32,      2,    23, "boton_unidad_sacerdote", "curandero",
                                          2.2f,  2,  2,     315,    315, 100, 31, 0.7f,   false, 1, 115, 310, 33, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 95, 9, 7, false, 0, "" ),
        new UnidadModelo (  33,      2,    23, "boton_unidad_sacerdote", "curandero",
                                          2.2f,  2,  2,     415,    415, 120, 43, 0.7f,   false, 1, 135, 350, 34, 4,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 120, 8.5f, 8, false, 0, "" ),
        new UnidadModelo (  34,      2,    23, "boton_unidad_sacerdote", "curandero",
                                          2.2f,  2,  2,     520,    520, 140, 54, 0.7f,   false, 1, 165, 380, -1, 5,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 150, 8, 9, false, 0, "" ),


        //GENERICOS
        // Unidades del nexo

        new UnidadModelo (  100,      10, 10, "boton_unidad_momia", "esqueleto",
                                          2.3f,  0,  0,     120,    120,  999, 13, 0.7f,      false, 1, 0, 9999, 101, 1,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  101,      10, 10, "boton_unidad_momia", "esqueleto",
                                          2.3f,  1,  0,     150,    150, 999, 15, 0.7f,      false, 1, 0, 9999, 102, 2,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  102,      10, 10, "boton_unidad_momia", "esqueleto",
                                          2.3f,  2,  0,     360,    360, 999, 25, 0.9f,      false, 1, 0, 9999, -1, 3,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, "" ),

        //ESQUELETO
        new UnidadModelo (  200,      10, 10, "boton_unidad_momia", "esqueleto",
                                          2.50f, 0, 0,  30,   30,  999, 13,  0.70f,     false, 1, 0, 9999, 100, 1,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, "" ),

        // MURCIELAGO
        new UnidadModelo (  500,      10, 10, "boton_unidad_momia", "murcielago",
                                          3.00f,  0,  0,   100,   100,  999, 13, 0.70f, true, 1, 0, 9999, 501, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.6f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  501,      10, 10, "boton_unidad_momia", "murcielago",
                                          3.00f,  1,  0,   250,   250,  999, 13, 0.70f, true, 1, 0, 9999, -1, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.8f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),

        // BRUJO
        new UnidadModelo (  400,      10, 10, "boton_unidad_momia", "brujo",
                                          2.25f,  0, 1, 240,  240,  999, 17, 0.70f,   false, 1, 0, 9999, 401, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  401,      10, 10, "boton_unidad_momia", "brujo",
                                          2.25f,  0, 2, 320,  320, 999, 25, 0.70f,   false, 1, 0, 9999, 402, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),
        new UnidadModelo (  402,      10, 10, "boton_unidad_momia", "brujo",
                                          2.25f,  0, 3, 400,  400, 999, 40, 0.90f,   false, 1, 0, 9999, -1, 3,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, "" ),

        // FENIX
        new UnidadModelo (   221,      10, 10, "boton_unidad_momia", "fenix",
                                          2.25f,  0, 0, 1f,  1f,  999, 13, 0.70f, true, 1, 0, 9999, -1, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),
        // MONTURA DE RA
        new UnidadModelo (   222,      10, 10, "boton_unidad_momia", "fenix",
                                          2.25f,  0, 0, 1f,  1f,  999, 13, 0.70f, true, 1, 0, 9999, -1, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.7f, "muerte_pajaro", 0, 0, 0, false, 0, "" ),

        //PANTERA
        new UnidadModelo (  600,      10, 10, "boton_unidad_momia", "pantera",
                                          4.00f,  0,  2,  40,  40,  999, 15,  0.65f, false, 1, 0, 9999, 601, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        // ROJA
        new UnidadModelo(601, 10, 10, "boton_unidad_momia", "pantera",
                                          4.00f, 0, 3, 90, 90, 999, 25, 0.65f, false, 1, 0, 9999, -1, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, ""),

        //COBRA
        new UnidadModelo ( 700,      10, 10, "boton_unidad_momia", "cobra",
                                          1.75f,  3,  0,    1000,    1000, 999, 130,  0.70f,  false, 1, 0, 9999, 701, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1.4f, "muerte_reptil", 0, 0, 0, false, 0, ""),
        new UnidadModelo ( 701,      10, 10, "boton_unidad_momia", "cobra",
                                          1.75f,  0,  3,    1000,    1000, 999, 130,  0.70f,  false, 1, 0, 9999, -1, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1.4f, "muerte_reptil", 0, 0, 0, false, 0, ""),
        // COBRA ROJA
        new UnidadModelo ( 710,      10, 10, "boton_unidad_momia", "cobra",
                                          1.75f,  4,  0,    1000,    1000, 999, 130,  0.70f,  false, 1, 0, 9999, 701, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1.4f, "muerte_reptil", 0, 0, 0, false, 0, ""),
        new UnidadModelo ( 711,      10, 10, "boton_unidad_momia", "cobra",
                                          1.75f,  0,  4,    1000,    1000, 999, 130,  0.70f,  false, 1, 0, 9999, -1, 2,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 1.4f, "muerte_reptil", 0, 0, 0, false, 0, ""),

        // ANUBIS
        new UnidadModelo ( 800,      10, 10, "boton_unidad_momia", "anubis",
                                          2.25f,  0, 0,   200,    200,  999, 15,  0.70f,  false, 1, 0, 9999, 801, 1,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),
        new UnidadModelo ( 801,      10, 10, "boton_unidad_momia", "anubis",
                                          2.25f,  0, 0,   500,    500,  999, 25,  0.70f,  false, 1, 0, 9999, -1, 2,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),


        //-----------------Unidades del mapa 3------------------//
        // ESQUELETO

        new UnidadModelo (  110,      10, 10, "boton_unidad_momia", "esqueleto",
                                           2.30f, 2, 0,     110,    110, 999, 13,  0.7f,   false, 1, 0, 9999, 111, 1,
                                           "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, ""),
        new UnidadModelo (  111,      10, 10, "boton_unidad_momia", "esqueleto",
                                           2.30f, 3, 0,     160,    160, 999, 15,  0.7f,  false, 1, 0, 9999, 112, 2,
                                           "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, ""),
        new UnidadModelo (  112,      10, 10, "boton_unidad_momia", "esqueleto",
                                           2.30f, 4, 0,     250,    250, 999, 25,  0.9f,    false, 1, 0, 9999, -1, 3,
                                           "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, ""),
        // MURCIELAGO

        new UnidadModelo (  510,      10, 10, "boton_unidad_momia", "murcielago",
                                           3.00f,  3,  0,  80,   80, 999, 13, 0.70f, true, 1, 0, 9999, 511, 1,
                                           "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.6f, "muerte_pajaro", 0, 0, 0, false, 0, ""),
        new UnidadModelo (  511,      10, 10, "boton_unidad_momia", "murcielago",
                                           3.00f,  4,  0, 130,  130, 999, 13, 0.70f, true, 1, 0, 9999, -1, 2,
                                           "", UnidadModelo.enumColorSangre.ROJA, 0.75f, 0.8f, "muerte_pajaro", 0, 0, 0, false, 0, ""),

        // BRUJO
        new UnidadModelo (  410,      10, 10, "boton_unidad_momia", "brujo",
                                           2.25f,  0,  2,    100,    100, 999, 17, 0.70f,   false, 1, 0, 9999, 411, 1,
                                           "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),
        new UnidadModelo (  411,      10, 10, "boton_unidad_momia", "brujo",
                                           2.25f,  0,  3,    150,    150, 999, 25, 0.70f,   false, 1, 0, 9999, 412, 2,
                                           "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),
        new UnidadModelo (  412,      10, 10, "boton_unidad_momia", "brujo",
                                           2.25f,  0,  4,    230,    230, 999, 40, 0.90f,   false, 1, 0, 9999, -1, 3,
                                           "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),

        // PANTERA
        new UnidadModelo (  610,      10, 10, "boton_unidad_momia", "pantera",
                                          4.00f,  0,  3,   40,    40, 999, 15,  0.65f, false, 1, 0, 9999, 611, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, ""),
        // PANTERA ROJA
        new UnidadModelo (  611,      10, 10, "boton_unidad_momia", "pantera",
                                           4.00f, 0, 4,    90,    90, 999, 25,  0.65f, false, 1, 0, 9999, -1, 2,
                                           "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.5f, "muerte_mamifero", 0, 0, 0, false, 0, ""),

        // ------------------Unidades de Intercambio ------------------ //

        // Esqueleto Soldado
        new UnidadModelo (  9000,      10, 10, "boton_unidad_momia", "esqueleto",
                                          2.30f, 4, 0,     80,    80, 999, 15,  0.7f,    false, 1, 0, 9999, 102, 2,
                                          "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, ""),

        // Brujo
        new UnidadModelo (  9001,      10, 10, "boton_unidad_momia", "brujo",
                                          2.25f,  0, 4,  40,  40, 999, 17, 0.70f,    false, 1, 0, 9999, 401, 1,
                                          "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),

        // Esqueleto Arquero
        new UnidadModelo ( 9002, 10, 10, "boton_unidad_momia", "esqueleto",
                                         2.30f, 1, 1, 50, 50, 999, 13, 0.7f, false, 1, 0, 9999, 101, 1,
                                         "", UnidadModelo.enumColorSangre.NINGUNA, 0.8f, 0.5f, "skulldead", 0, 0, 0, false, 0, ""),

        // Ancestro
        new UnidadModelo(422, 10, 10, "boton_unidad_momia", "brujo",
            1.7f, 0, 5, 4989, 4989, 999, 200, 0.9f, false, 5, 0, 9999, -1, 3,
            "", UnidadModelo.enumColorSangre.ROJA, 0.6f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),

        //  ---------------------------------------  //
        //  ---------- UNIDADES DE BOSS ------------  //
        //  ---------------------------------------  //

        // JACKIE
        new UnidadModelo(1001, 10, 10, "boton_unidad_momia", "jackie", 
            1.5f, 0, 0, 3000, 3000, 999, 200, 1f, false, 50, 0, 9999, -1, 1,
            "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "muerte_mamifero", 0, 0, 0, false, 0, "" ),
        // REI ESCORPIÓN
        new UnidadModelo(1002, 10, 10, "boton_unidad_momia", "reinaEscorpion", 
            1.4f, 2, 0, 3600, 3600, 999, 200, 1f, false, 50, 0, 9999, -1, 1,
            "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "muerte_reina", 0, 0, 0, false, 0, "" ),
        // DIOS ANUBIS
        new UnidadModelo(1003, 10, 10, "boton_unidad_momia", "diosAnubis", 
            2f, 0, 2, 7200, 7200, 999, 300, 1f, false, 50, 0, 9999, -1, 1,
            "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "skulldead", 0, 0, 0, false, 0, "" ),

        // ---------------- NORMAL --------------- //

        // JACKIE
        new UnidadModelo(1005, 10, 10, "boton_unidad_momia", "jackie",
            2f, 0, 0, 3000, 3000, 999, 200, 1f, false, 5, 0, 9999, -1, 1,
            "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "muerte_mamifero", 0, 0, 0, false, 0, ""),
        // REI ESCORPIÓN
        new UnidadModelo(1006, 10, 10, "boton_unidad_momia", "reinaEscorpion",
            1.5f, 2, 0, 3200, 3200, 999, 200, 1f, false, 5, 0, 9999, -1, 1,
            "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "muerte_reina", 0, 0, 0, false, 0, ""),
        // DIOS ANUBIS
        new UnidadModelo(1007, 10, 10, "boton_unidad_momia", "diosAnubis",
            1.4f, 0, 2, 4000, 4000, 999, 300, 1f, false, 5, 0, 9999, -1, 1,
            "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "muerte_mamifero", 0, 0, 0, false, 0, ""),

        // SETH
        new UnidadModelo(1004, 10, 10, "boton_unidad_momia", "seth",
            1.5f, 3, 0, 9489, 9489, 999, 400, 1f, false, 50, 0, 9999, -1, 1,
            "", UnidadModelo.enumColorSangre.ROJA, 0.8f, 0.6f, "humandead", 0, 0, 0, false, 0, ""),
        };

        /// <summary>
        /// Physical and magical ground armour tables with identical values. Each has six entries
        /// that fall from 1 at index 0 to 0.05 at index 5.
        /// </summary>
        public static float[] UnidadArmaduraFisica = {1, 0.75f, 0.5f, 0.3f, 0.15f, 0.05f};
        public static float[] UnidadArmaduraMagica = {1, 0.75f, 0.5f, 0.3f, 0.15f, 0.05f};

        /// <summary>
        /// Same six-entry shape as the ground tables, but the values fall more slowly. Index 2
        /// gives 0.65 here against 0.5 on the ground tables, and the last entry stops at 0.3
        /// instead of 0.05.
        /// </summary>
        public static float[] UnidadArmaduraArtilleria = { 1, 0.85f, 0.65f, 0.5f, 0.4f, 0.3f };


        /// <summary>
        /// The flying tables repeat the artillery values exactly, so both flatten out at 0.3 at
        /// index 5.
        /// </summary>
        public static float[] UnidadArmaduraFisicaVoladora = {1, 0.85f, 0.65f, 0.5f, 0.4f, 0.3f};
        public static float[] UnidadArmaduraMagicaVoladora = {1, 0.85f, 0.65f, 0.5f, 0.4f, 0.3f};

        /// <summary>
        /// Linear search by ID over the whole table. The result is the shared row itself, not a
        /// copy. The scan stops at the first row whose ID matches, and it returns null when no row
        /// has that ID.
        /// </summary>
        public static UnidadModelo _GetUnidad(int id)
        {
            foreach (UnidadModelo unidad in unidades)
            {
                // Equality on ID alone: no other field is checked, so it finds rows from any
                // block, bosses included.
                if (unidad.ID == id)
                {
                    // This hands back the table entry itself, so a caller that changes its fields
                    // changes the catalogue for every later lookup.
                    return unidad;
                }
            }
            // Null is the "not found" signal, and callers must check for it. _GetUnidadGameplay
            // does not check, so it throws for an ID missing from the table.
            return null;
        }

        /// <summary>
        /// Builds a unit model for play by starting from the catalogue row for id and scaling it
        /// with the player's conditions. The id must exist in unidades, and condiciones must be
        /// non-null. Otherwise the Clone call or the first call on condiciones throws a
        /// NullReferenceException before any scaling happens.
        /// </summary>
        public static UnidadModelo _GetUnidadGameplay(int id, iJugadorCondicional condiciones) {

            // Every change below is made on the object Clone returns, not on the row held in
            // unidades that _GetUnidad found.
            UnidadModelo modelo = _GetUnidad(id).Clone();
            // The model keeps a reference to the conditions it was built with, so later code
            // reading modelo.condiciones sees the same player object.
            modelo.condiciones = condiciones;
            // The product is cast back to int, which drops any fractional part. For example, a
            // cost of 45 with a multiplier of 1.5 gives 67.5, which becomes 67.
            modelo.coste = (int) ( modelo.coste * condiciones.getCosteUnidades() );
            // Life is multiplied, not replaced, so a multiplier of 1 keeps the value as it is in
            // the table.
            modelo.vida *= condiciones.getVidaUnidades();
            // This must come after the life scaling above. For example, a life of 200 with a
            // multiplier of 1.5 becomes 300, and copying it here makes the panel in
            // _GetInformacion read 300/300. If the two lines were swapped, the unit would start at
            // 300/200.
            modelo.vidaInicial = modelo.vida;
            // The speed field is scaled by multiplication, so a multiplier below 1 slows the unit
            // and 1 leaves it unchanged.
            modelo._velocidad *= condiciones.getVelocidadUnidades();
            // The armour modifier is assigned outright rather than multiplied into either armour
            // field here.
            modelo.modificadorArmadura = condiciones.getArmaduraUnidades();

            // The returned model carries the scaled cost, life, initial life and speed, plus the
            // player's conditions and armour modifier.
            return modelo;
        }

        /// <summary>
        /// Finds a unit by its type and level instead of by ID. The scan runs in table order and
        /// the first row matching both values wins, so if several rows share a type and level,
        /// moving rows can change which one comes back. The shared row is returned directly, and
        /// null means no row has that pair.
        /// </summary>
        public static UnidadModelo _GetUnidad( int tipo, int nivel )
        {
            foreach( UnidadModelo unidad in unidades )
            {
                // Both fields must match, so asking for a level that no row of that type has
                // returns null rather than the nearest level.
                if( unidad.tipoUnidad == tipo && unidad.nivelActual == nivel )
                {
                    // As with the ID lookup, this is the catalogue row itself, and edits made
                    // through it are kept.
                    return unidad;
                }
            }
            // Reached when no row matches both values, for example a level above the highest
            // defined for that type.
            return null;
        }

        /// <summary>
        /// Maps a unit's Velocidad to a band index from 0 (fastest) to 4 (slowest) using
        /// rangoVelocidad. Worked cases: 4.0 gives 0, 3.25 gives 1, 2.2 gives 2, 1.7 and 1.3 give
        /// 3, and 0.5 gives 4.
        /// </summary>
        public static int _GetRangoVelocidad(UnidadModelo modelo )
        {
            // Walking the thresholds from highest to lowest means the first one the speed reaches
            // is the tightest band that fits. An ascending table would put every speed into the
            // first band it passes.
            for( int i = 0; i < rangoVelocidad.Length; i++ )
            {
                // The comparison is >=, so a speed exactly on a threshold goes to the faster band.
                // For example, 3.0 gives index 1, not 2.
                if (modelo.Velocidad >= rangoVelocidad[i] )
                    return i;
            }
            // Reached only when the speed is below the final threshold of 0 (a negative speed) or
            // is NaN, since every comparison with NaN is false.
            UnityEngine.Debug.Log("ERROR obteniendo el rango");
            // The fallback is band 0, so a speed that fails every comparison is labelled as the
            // very fast band rather than raising an error.
            return 0;
        }

        /// <summary>
        /// Returns the localized label for a unit's speed band. The band comes from
        /// _GetRangoVelocidad, and each case index must line up with the position of its threshold
        /// in rangoVelocidad.
        /// </summary>
        public static String _GetTextoVelocidad( UnidadModelo unidad )
        {
            // The band is worked out from the model passed in, so a model returned by
            // _GetUnidadGameplay after speed scaling can land in a different band than its table
            // row.
            int rango = _GetRangoVelocidad(unidad);
            switch( rango )
            {
                // Band 0 covers speeds of 4 and above.
                case 0:
                    return Language.Get( "GS_MOVEMENT_SPEED_VERY_FAST", "GESTION" );
                // Band 1 covers speeds from 3 up to but not including 4.
                case 1:
                    return Language.Get( "GS_MOVEMENT_SPEED_FAST", "GESTION" );
                // Band 2 covers speeds from 2 up to but not including 3.
                case 2:
                    return Language.Get( "GS_MOVEMENT_SPEED_MEDIUM", "GESTION" );
                // Band 3 covers speeds from 1.1 up to but not including 2.
                case 3:
                    return Language.Get( "GS_MOVEMENT_SPEED_SLOW", "GESTION" );
                // Band 4 catches everything from 0 up to but not including 1.1.
                case 4:
                    return Language.Get( "GS_MOVEMENT_SPEED_VERY_SLOW", "GESTION" );
                // With five thresholds, _GetRangoVelocidad only returns 0 to 4. This branch is
                // reached only if rangoVelocidad gains more entries without a matching case here.
                default:
                    // The assert reports the unhandled band number, and an empty string is
                    // returned so the label shows nothing instead of failing.
                    DebugExtra.ASSERT(false, "El widget de caracteristica no esta configurado para la velocidad " + rango);
                    return "";
            }
        }

        /// <summary>
        /// Returns the highest armour value of either kind found in any table row. The search
        /// starts at 0, so the result is never negative, even if every armour value is below zero.
        /// </summary>
        public static float _GetArmaduraMaxima()
        {
            float ret = 0f;
            // The scan covers the whole catalogue, including the generic and boss rows, not only
            // the buyable units.
            foreach (UnidadModelo u in unidades) {
				// Taking the larger of the two armour kinds first means a unit strong in either
				// kind counts toward the maximum.
				float aux = Mathf.Max (u.armaduraFisica, u.armaduraMagica);
				 // The running maximum only ever rises, so the order of rows does not change the
				 // result.
				 ret = Mathf.Max(aux, ret);
            }
            // The result is the largest single armour value across all rows, not a per-unit total.
            return ret;
        }

        /// <summary>
        /// Returns the largest vidaInicial across all table rows, starting from 0. It reads only
        /// the rows in unidades, not any model later built from them.
        /// </summary>
        public static float _GetVidaMaxima()
        {
            float ret = 0f;
            foreach (UnidadModelo u in unidades) {
                // The initial life is compared, not current life, so the result is the ceiling of
                // starting values in the catalogue.
                ret = Mathf.Max(u.vidaInicial, ret);
            }
            // With an empty table, or one where no row has positive initial life, this returns 0.
            return ret;
        }

        /// <summary>
        /// Returns the largest fuerzaAtaque in the table, starting from 0, in the same single pass
        /// used by the other maxima.
        /// </summary>
        public static float _GetFuerzaAtaqueMaxima()
        {
            float ret = 0f;
            foreach (UnidadModelo u in unidades) {
                // One high-attack row anywhere in the table, boss rows included, sets this ceiling
                // for every unit.
                ret = Mathf.Max(u.fuerzaAtaque, ret);
            }
            // Never below 0, even if every attack value is negative.
            return ret;
        }

        /// <summary>
        /// Returns the largest Velocidad across the table rows, starting from 0. It reads the
        /// Velocidad member that _GetRangoVelocidad also uses.
        /// </summary>
        public static float _GetVelocidadMaxima()
        {
            float ret = 0f;
            foreach (UnidadModelo u in unidades) {
                // Each row's speed is compared against the running maximum, which only grows.
                ret = Mathf.Max(u.Velocidad, ret);
            }
            // On an empty table the result is 0.
            return ret;
        }

        /// <summary>
        /// Returns the largest curacion in the table as an int, using the integer overload of
        /// Mathf.Max, so no float rounding is involved.
        /// </summary>
        public static int _GetCuracionMaxima()
        {
            int ret = 0;
            foreach (UnidadModelo u in unidades) {
                // Rows with curacion 0 never raise the result above its starting 0.
                ret = Mathf.Max(u.curacion, ret);
            }
            // If no row heals, this returns 0.
            return ret;
        }

        /// <summary>
        /// Fills a four-slot info panel for one unit: slot 0 attack, 1 armour, 2 life, 3 speed. It
        /// also sets the name of the panel background sprite. Both arrays must have at least four
        /// elements. Slots are written in the order 0, 2, 3, 1, so a two-element array would take
        /// the slot 0 values and then throw IndexOutOfRangeException at slot 2.
        /// </summary>
        public static void _GetInformacion(UnidadModelo ud, ref String [] textos, ref String [] iconos, ref String spriteName)
        {
            // The sprite name joins the unit's animation name and its level with underscores. For
            // example, an animation name of x at level 2 gives cuadro_info_x_2.
            spriteName = "cuadro_info_" + ud.animacion + "_" + ud.nivelActual;

            // Slot 0 always shows the physical attack icon, whatever kind of damage the unit
            // deals.
            iconos[0] = "icono_ataque_fisico";
            // CeilToInt rounds up, so an attack of 12.1 shows as 13, and any positive fraction
            // shows at least 1.
            textos[0] = Mathf.CeilToInt(ud.fuerzaAtaque).ToString();

            // Slot 2 is the life readout, shown as current life over initial life.
            iconos[2] = "icono_corazon";
            // Both values are rounded up separately. For example, a life of 87.2 out of 130 shows
            // as 88/130, and a unit on 0.3 life still shows 1 rather than 0.
            textos[2] = Mathf.CeilToInt(ud.vida).ToString() + "/" + Mathf.CeilToInt(ud.vidaInicial).ToString();

            // Slot 3 uses a speed-band label instead of a number.
            iconos[3] = "icono_velocidad";
            // The label comes from the same band rules as _GetTextoVelocidad, so it is text from
            // the localization lookup, not a figure.
            textos[3] = _GetTextoVelocidad(ud);

            // The armour slot shows whichever armour kind is larger, using the icon for that kind.
            if (ud.armaduraFisica > ud.armaduraMagica)
            {
                // Physical armour is strictly higher, so the physical shield icon is shown with
                // the physical value.
                iconos[1] = "icono_escudo_fisico";
                // Unlike attack and life, the armour value is not rounded. The float's default
                // ToString prints it with the current culture's number format.
                textos[1] = ud.armaduraFisica.ToString();
            }
            else if (ud.armaduraMagica > ud.armaduraFisica)
            {
                // Magical armour is strictly higher, so the magic shield icon is shown with the
                // magical value.
                iconos[1] = "icono_escudo_magico";
                textos[1] = ud.armaduraMagica.ToString();
            }
            else
            {
                // Both armour values are equal, so a neutral shield icon is shown instead of
                // picking one kind.
                iconos[1] = "icono_escudo_neutral";
                // Because the two values are equal here, printing the magical one gives the same
                // text as printing the physical one.
                textos[1] = ud.armaduraMagica.ToString();
            }

        }
    }
}
