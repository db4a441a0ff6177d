// The city's part of the Management scene: each building of AlmacenEdificios.edificios (a tap area
// whose tk2d UI item sends OnClick to its EdificioControlador, with its EdificioVista, WidgetProgreso
// and RecoleccionRecursos), the popups the buildings and the resource bar open for building, research,
// the avatar and the altar (with their buttons wired to the methods the inspector names), the
// gem-payment popup, the research requests' controller, the heartbeat (StillAlive) and
// the debug label the requests write to. Blank, as the other scenes: each object gets the fields its
// scripts dereference.
using System;
using System.Reflection;
using UnityEngine;
using zaltanix.osiris;
using zaltanix.osiris.almacen;
using StillAlive = zaltanix.osiris.gameplay.StillAlive;
using zaltanix.osiris.gestion;
using zaltanix.util;
using MonoBehaviour = UnityEngine.MonoBehaviour;

namespace Host
{
	public static partial class Escenas
	{
		static partial void GestionCiudad(GameObject camara, JugadorControlador jugador)
		{
			Con<UILabel>("TextoDebugPeticion", camara);
			Nuevo("StillAlive", null).AddComponent<StillAlive>();
			Nuevo("GestionPeticionesMejora", null).AddComponent<GestionPeticionesMejora>();

			JugadorVista vista = jugador.vista;
			// The level-up effect and the full-storage animations (the flying icons are the shop's part).
			Campos(vista, "efectoSubirNivel", "playTweenTextoMaximoMonedas", "playTweenTextoMaximoPiedras", "playTweenTextoMaximoVidas");
			vista.efectoSubirNivel.gameObject.AddComponent<UIPanel>();
			Rellenar(vista.efectoSubirNivel, 0);

			// The confirmation the building and research popups share (not the last load's).
			confirmacion = null;
			confirmacion = Ventana<PopupConfirmacion>("PopupConfirmacion", camara);
			Boton("BotonAceptar", confirmacion.oContenedor, confirmacion, "Aceptar");
			PopupPagarGemas pagarGemas = Ventana<PopupPagarGemas>("PopupPagarGemas", camara);
			Boton("BotonPagar", pagarGemas.oContenedor, pagarGemas, "Pagar");

			// The building popups: the towers' and storages', the town centre's, the simple one
			// (a building not built yet), the barracks, laboratory and temple, and the altar.
			foreach (string nombre in new[] { "PopupEdificio", "PopupEdificio2Especializaciones", "PopupEdificio3Especializaciones", "PopupCentroUrbano" })
				Construccion(Ventana<PopupEdificio>(nombre, camara));
			// The research: the barracks' units and the temple's spells (their buttons named
			// "<n>WidgetUnidad", as WidgetUnidad.OnClick reads the row from the name), and the
			// laboratory's technologies.
			PopupCuartel cuartel = Ventana<PopupCuartel>("PopupCuartel", camara, p => p.unidades = Unidades(p.oContenedor, "5Unidades", PETICION_MEJORA_TIPO.UNIDAD));
			Construccion(cuartel);
			PopupLaboratorio laboratorio = Ventana<PopupLaboratorio>("PopupLaboratorio", camara, p => p.tecnologias = Tecnologias(p.oContenedor));
			Construccion(laboratorio);
			PopupTemplo templo = Ventana<PopupTemplo>("PopupTemplo", camara, p => p.hechizos = Unidades(p.oContenedor, "hechizos", PETICION_MEJORA_TIPO.MAGIA));
			Construccion(templo);
			Construccion(Ventana<PopupEdificioSimple>("PopupEdificioSimple", camara, p =>
			{
				p.popupCuartel = cuartel;
				p.popupLaboratorio = laboratorio;
				p.popupTemplo = templo;
			}));
			Investigacion(Ventana<PopupUnidad>("PopupUnidad", camara));
			Investigacion(Ventana<PopupHechizo>("PopupHechizo", camara));
			Investigacion(Ventana<PopupTecnologia>("PopupTecnologia", camara));

			PopupAltar altar = Ventana<PopupAltar>("PopupAltar", camara);
			altar.botonesFavorDivino = new BotonFavorDios[3];
			string[] dioses = { "Isis", "Bastet", "Ptah" };
			for (int i = 0; i < dioses.Length; i++)
			{
				BotonFavorDios boton = Con<BotonFavorDios>("BotonFavor" + dioses[i], altar.oContenedor);
				boton.oBotonComprar = Boton("BotonComprar" + dioses[i], boton.gameObject, boton, "Pulsar");
				Rellenar(boton);
				altar.botonesFavorDivino[i] = boton;
			}
			Boton("BotonCerrar", altar.oContenedor, altar, "Cerrar");

			PopupCambiarSkin skin = Popup<PopupCambiarSkin>("PopupCambiarSkin", camara);
			Boton("BotonModificar", skin.oContenedor, skin, "Modificar");
			SelectorAvatar selector = Con<SelectorAvatar>("SelectorAvatarSkin", skin.oContenedor);
			Campos(selector, "spriteAvatarActual", "grid", "tweenMarcoAvatarSeleccionado");
			selector.botonesAvatar = new BotonAvatar[4];
			for (int i = 0; i < selector.botonesAvatar.Length; i++)
			{
				selector.botonesAvatar[i] = Con<BotonAvatar>("AvatarSkin" + i, selector.grid.gameObject);
				selector.botonesAvatar[i].spriteAvatar = selector.botonesAvatar[i].gameObject.AddComponent<UISprite>();
			}
			skin.selectorAvatar = selector;
			Rellenar(skin, 1, skin.oContenedor);
			skin.tween.onFinished.Add(new EventDelegate(skin, "OnPopupTweenFinished"));
			Parado(Con<TweenScale>("BocadilloUsoDiarioCambioSkin", camara));
			Con<UILabel>("TextoUsoDiarioCambioSkin", camara);
			// The avatar in the resource bar opens it.
			Boton("BotonAvatar", vista.datosJugador.gameObject, jugador, "MostrarPopupCambiarSkin");

			// The city: one object per building, by its place in the catalogue (tipoEdificio).
			GameObject ciudad = Nuevo("Ciudad", null);
			for (int i = 0; i < AlmacenEdificios.edificios.Length; i++)
				Edificio(ciudad, i);
		}

		/////////////////////////////////////////////////////////////////////////
		// Helpers of the city

		/// <summary>
		/// The buildings' objects by id, named as the tutorial looks them up ("_MinaOro1", "_TorreArquera"...).
		/// </summary>
		public static readonly string[] EDIFICIOS = { "_CentroUrbano", "_Arena", "_Biblioteca", "_MinaOro1", "_MinaOro2",
			"_FuenteVidas", "_AlmacenOro1", "_AlmacenOro2", "_Cuartel", "_Laboratorio", "_Templo", "_TorreArquera", "_TorreMagia",
			"_TorreBombas", "_TorreFarmeo", "_TorreCuartel", "_MinaPiedra1", "_MinaPiedra2", "_AlmacenPiedra1", "_AlmacenPiedra2",
			"_EdificioSaqueos", "_EdificioClan", "_Altar" };

		/// <summary>
		/// A building: the tap area with the tk2d UI item, which sends OnClick to the building (a child,
		/// with its sprite, view, progress bar hidden until a build or research runs, and resource
		/// collection).
		/// </summary>
		private static void Edificio(GameObject ciudad, int tipo)
		{
			GameObject toque = Nuevo(EDIFICIOS[AlmacenEdificios.edificios[tipo].Id], ciudad);
			tk2dUIItem item = toque.AddComponent<tk2dUIItem>();
			GameObject go = Nuevo("Edificio", toque);
			item.sendMessageTarget = go;
			item.SendMessageOnClickMethodName = "OnClick";
			EdificioControlador edificio = go.AddComponent<EdificioControlador>();
			edificio.tipoEdificio = tipo;
			EdificioVista vista = go.AddComponent<EdificioVista>();
			vista.boton = item;
			vista.sprite = Con<tk2dSprite>("Sprite", go);
			vista.sprite.gameObject.AddComponent<Renderer>();
			Rellenar(vista, 0);
			edificio.vista = vista;
			edificio.progreso = Con<WidgetProgreso>("WidgetProgreso", go, false);
			Rellenar(edificio.progreso, 0);
			// Named as the tutorial points at a mine's bubble (_MinaOro1/RecoleccionRecursos/_SpriteRecoger).
			edificio.recoleccion = Con<RecoleccionRecursos>("RecoleccionRecursos", toque);
			edificio.recoleccion.bocadilloRecoger = Con<tk2dSprite>("_SpriteRecoger", edificio.recoleccion.gameObject);
			Rellenar(edificio.recoleccion, 0);
			// The collection bubble takes taps (its collider grows with the HD art), and collects.
			edificio.recoleccion.bocadilloRecoger.gameObject.AddComponent<BoxCollider>();
			tk2dUIItem recoger = edificio.recoleccion.bocadilloRecoger.gameObject.AddComponent<tk2dUIItem>();
			recoger.sendMessageTarget = go;
			recoger.SendMessageOnClickMethodName = "OnRecogerRecursos";
		}

		/// <summary>A popup with its panel, its container and the rest of its fields blank.</summary>
		private static T Ventana<T>(string nombre, GameObject padre, Action<T> antes = null) where T : Component
		{
			T popup = Popup<T>(nombre, padre);
			if (antes != null)
				antes(popup);
			Rellenar(popup, 1, (GameObject)typeof(T).GetField("oContenedor").GetValue(popup));
			FieldInfo tween = typeof(T).GetField("tween");
			if (tween != null && typeof(T).GetMethod("OnPopupTweenFinished") != null)
				((UITweener)tween.GetValue(popup)).onFinished.Add(new EventDelegate((MonoBehaviour)(Component)popup, "OnPopupTweenFinished"));
			return popup;
		}

		/// <summary>The buttons of a building popup's widgets, wired to the methods their inspector names.</summary>
		private static void Construccion(PopupConstruccion popup)
		{
			// The close button in the general data, as the tutorial's step 49 looks it up.
			popup.datosGenerales.gameObject.name = "WidgetDatosGenerales";
			Boton("BotonCerrar", popup.datosGenerales.gameObject, popup, "Cerrar");
			Botones(popup.mejorar, popup.enConstruccion, popup.mejorarPagando);
		}

		/// <summary>Likewise for a unit's, spell's or technology's popup.</summary>
		private static void Investigacion(Component popup)
		{
			Type t = popup.GetType();
			Botones((WidgetMejorar)t.GetField("mejorar").GetValue(popup), (WidgetEnConstruccion)t.GetField("enConstruccion").GetValue(popup),
				t.GetField("mejorarPagando") != null ? (WidgetMejorarPagando)t.GetField("mejorarPagando").GetValue(popup) : null);
		}

		private static void Botones(WidgetMejorar mejorar, WidgetEnConstruccion enConstruccion, WidgetMejorarPagando pagando)
		{
			// Named as the tutorial looks them up ("ContenedorPopupMovil/5Mejorar/BotonMejorar").
			mejorar.transform.parent.gameObject.name = "ContenedorPopupMovil";
			mejorar.gameObject.name = "5Mejorar";
			enConstruccion.gameObject.name = "4EnConstruccion";
			mejorar.boton.gameObject.name = "BotonMejorar";
			mejorar.boton.onClick.Add(new EventDelegate(mejorar, "Mejorar"));
			Boton("BotonCancelar", enConstruccion.gameObject, enConstruccion, "Cancelar");
			Boton("BotonTerminar", enConstruccion.gameObject, enConstruccion, "Terminar");
			if (pagando != null)
				Boton("BotonMejorarPagando", pagando.gameObject, pagando, "MejorarPagando");
		}

		/// <summary>The unit or spell buttons of the barracks or the temple: one per upgrade of the catalogue.</summary>
		private static WidgetUnidades Unidades(GameObject contenedor, string nombre, PETICION_MEJORA_TIPO tipo)
		{
			// Named as the tutorial looks them up ("5Unidades/GridUnidades/1WidgetUnidad").
			WidgetUnidades unidades = Con<WidgetUnidades>(nombre, contenedor);
			unidades.gridUnidades = Con<UIGrid>("GridUnidades", unidades.gameObject);
			unidades.unidades = new WidgetUnidad[AlmacenMejoras._GetNumeroMejoras(tipo, 0)];
			for (int i = 0; i < unidades.unidades.Length; i++)
			{
				unidades.unidades[i] = Con<WidgetUnidad>((i + 1) + "WidgetUnidad", unidades.gridUnidades.gameObject);
				Rellenar(unidades.unidades[i]);
			}
			Rellenar(unidades);
			return unidades;
		}

		/// <summary>
		/// The laboratory's tree: a tab per category, a branch per technology of the largest one and
		/// a tile per branch and tier, row by row (the tiles named "<n>Tecnologia", as
		/// WidgetTecnologias.SeleccionarTecnologia reads the column from the name).
		/// </summary>
		private static WidgetTecnologias Tecnologias(GameObject contenedor)
		{
			WidgetTecnologias arbol = Con<WidgetTecnologias>("tecnologias", contenedor);
			int categorias = 0, ramas = 0, tiers = 0;
			for (; AlmacenMejoras._GetNumeroMejoras(PETICION_MEJORA_TIPO.TECNOLOGIA, categorias) > 0; categorias++)
				ramas = Math.Max(ramas, AlmacenMejoras._GetNumeroMejoras(PETICION_MEJORA_TIPO.TECNOLOGIA, categorias));
			foreach (MejoraModelo mejora in AlmacenMejoras.mejoras)
				if (mejora.Tipo == PETICION_MEJORA_TIPO.TECNOLOGIA)
					tiers = Math.Max(tiers, mejora.TiempoSubirTier.Length);
			arbol.categorias = new CategoriaTecnologia[categorias];
			for (int i = 0; i < categorias; i++)
			{
				arbol.categorias[i] = Con<CategoriaTecnologia>("Categoria" + i, arbol.gameObject);
				arbol.categorias[i].categoria = i;
				Rellenar(arbol.categorias[i], 0);
			}
			arbol.ramasTecnologia = new WidgetRamaTecnologia[ramas];
			for (int i = 0; i < ramas; i++)
				Rellenar(arbol.ramasTecnologia[i] = Con<WidgetRamaTecnologia>("Rama" + i, arbol.gameObject), 0);
			arbol.gridTecnologias = Con<UIGrid>("gridTecnologias", arbol.gameObject);
			arbol.gridTecnologias.maxPerLine = ramas;
			arbol.tecnologias = new WidgetTecnologia[ramas * tiers];
			for (int i = 0; i < arbol.tecnologias.Length; i++)
				Rellenar(arbol.tecnologias[i] = Con<WidgetTecnologia>((i + 1) + "Tecnologia", arbol.gridTecnologias.gameObject), 0);
			Rellenar(arbol);
			return arbol;
		}

		/// <summary>
		/// Fills the public fields of c that are still empty, as Campos does: a blank child (of padre,
		/// if given) named after each, of the field's type; the game's own widgets filled in turn, nivel levels down; arrays
		/// empty.
		/// </summary>
		private const int WIDGETS_POR_LISTA = 12;

		private static PopupConfirmacion confirmacion;

		private static void Rellenar(Component c, int nivel = 1, GameObject padre = null)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type tipo = f.FieldType;
				if (f.GetValue(c) != null || f.IsInitOnly)
					continue;
				if (tipo.IsArray)
				{
					// A list of the game's widgets gets as many as a popup shows; other lists are empty.
					Type elemento = tipo.GetElementType();
					bool widgets = typeof(Component).IsAssignableFrom(elemento) && elemento.Assembly == typeof(EdificioControlador).Assembly;
					Array lista = Array.CreateInstance(elemento, widgets ? WIDGETS_POR_LISTA : 0);
					for (int i = 0; i < lista.Length; i++)
					{
						Component w = Nuevo(f.Name + i, padre ?? c.gameObject).AddComponent(elemento);
						Rellenar(w, 0);
						lista.SetValue(w, i);
					}
					f.SetValue(c, lista);
					continue;
				}
				if (tipo == typeof(AnimationCurve))
				{
					f.SetValue(c, new AnimationCurve());
					continue;
				}
				if (tipo != typeof(GameObject) && tipo != typeof(Transform) && !typeof(Component).IsAssignableFrom(tipo))
					continue;
				// Another popup is the scene's own, not a part of this one (Escenas.Ausentes links the other areas').
				if (tipo.Name.StartsWith("Popup") && tipo != typeof(PopupConfirmacion))
					continue;
				if (tipo.IsAbstract && !typeof(UITweener).IsAssignableFrom(tipo))
					tipo = tipo == typeof(tk2dBaseSprite) ? typeof(tk2dSprite) : null;
				if (tipo == null)
					continue;
				Component nuevo;
				if (tipo == typeof(PopupConfirmacion) && confirmacion != null)
				{
					// The popups share the scene's confirmation.
					f.SetValue(c, confirmacion);
					continue;
				}
				if (tipo == typeof(UIWidget))
					f.SetValue(c, nuevo = Con<UISprite>(f.Name, padre ?? c.gameObject));
				else
				{
					CamposEn(padre ?? c.gameObject, c, f.Name);
					nuevo = f.GetValue(c) as Component;
				}
				// A bar shows its fill with a sprite.
				if (nuevo is UIProgressBar)
					((UIProgressBar)nuevo).foregroundWidget = Con<UISprite>("Foreground", nuevo.gameObject);
				if (nuevo is tk2dBaseSprite)
					nuevo.gameObject.AddComponent<Renderer>();
				// The city's own tweens act on the text or sprite beside them, and wait to be played.
				if (nuevo is TextMeshTweenAlpha)
					nuevo.gameObject.AddComponent<tk2dTextMesh>();
				else if (nuevo is SpriteTween && nuevo.GetComponent<tk2dSprite>() == null)
					nuevo.gameObject.AddComponent<tk2dSprite>().gameObject.AddComponent<Renderer>();
				if (nuevo is SpriteTween)
					((SpriteTween)nuevo).enabled = false;
				if (nuevo != null && nivel > 0 && nuevo.GetType().Assembly == typeof(EdificioControlador).Assembly)
					Rellenar(nuevo, nivel - 1);
			}
		}
	}
}
