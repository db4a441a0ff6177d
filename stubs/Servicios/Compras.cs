// Stand-in for the stores' billing (outside service, not reachable here): Prime31's IAP and
// GooglePurchase, and the game's own bridge to them (InAppsApi, InAppsCatalog, InAppProduct).
// No store answers: the product list holds only what the host lists (the game's packs, as the store's
// console would) and every purchase ends unpaid. Only a GooglePurchase that a test puts in
// IAP.androidPurchasedItems is there to consume.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class IAP
	{
		/// <summary>Purchases the store holds unconsumed (none, unless a test adds them).</summary>
		public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

		public static void consumeProduct(string productId, Action<bool> completionHandler)
		{
			bool comprado = androidPurchasedItems.Exists(p => p.productId == productId);
			Debug.Log("IAP: consume " + productId + (comprado ? "" : " (not purchased)"));
			if (completionHandler != null) completionHandler(comprado);
		}
	}

	public class GooglePurchase
	{
		public string productId;

		public override string ToString() { return "GooglePurchase " + productId; }
	}
}

/// <summary>A product as the store lists it.</summary>
public class InAppProduct
{
	public string productIdentifier;
	public string price;
	public string currencySymbol;
	public string currencyCode;
}

public static class InAppsCatalog
{
	/// <summary>Ids of the offers as the server lists them among the player's in-game purchases.</summary>
	public enum ProductId { OFERTA1 = 6, OFERTA2 = 7 }
}

public class InAppsApi
{
	const string PREFIJO_PACK = "pack_";

	/// <summary>Ticket of the last paid purchase (none is paid here).</summary>
	public static string lastTickedID = string.Empty;

	static InAppsApi instancia;

	/// <summary>The store's product list: empty until the host lists the game's products.</summary>
	readonly List<InAppProduct> productos = new List<InAppProduct>();

	/// <summary>Puts a product in the store's list, once.</summary>
	public void Listar(InAppProduct producto)
	{
		if (GetProducto(producto.productIdentifier) == null) productos.Add(producto);
	}

	public static InAppsApi GetInstance()
	{
		if (instancia == null) instancia = new InAppsApi();
		return instancia;
	}

	public bool IsProductosCargados() { return productos.Count > 0; }

	public int GetNumeroProductos() { return productos.Count; }

	public InAppProduct GetProducto(string id) { return productos.Find(p => p.productIdentifier == id); }

	/// <summary>Store id of a gem pack by its index, and back (-1 when it is no pack id).</summary>
	public string GetIdentificadorProducto(int indice) { return PREFIJO_PACK + indice; }

	public int GetIndiceProducto(string id)
	{
		int indice;
		if (id != null && id.StartsWith(PREFIJO_PACK) && int.TryParse(id.Substring(PREFIJO_PACK.Length), out indice)) return indice;
		return -1;
	}

	/// <summary>No store answers, so the purchase ends unpaid at once and WaitComprar has nothing to wait for.</summary>
	public void ComprarItem(string id) { Debug.Log("InAppsApi: purchase of " + id + " not paid (no store)"); }

	public IEnumerator WaitComprar() { yield break; }

	/// <summary>Gives up a purchase still waiting for the store: none ever is.</summary>
	public void FinalizarCompra() { }

	/// <summary>Whether the last purchase was paid: never, with no store.</summary>
	public bool IsCompraOk() { return false; }
}
