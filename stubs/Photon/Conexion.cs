// Stand-in for the Photon client's connection to its servers (not available here): a TCP connection
// to the relay (stubs/PhotonRelay) that ServerSettings.Relay names, one JSON object a line. What
// arrives waits in a queue until the client's service call of the frame takes it, as Photon's peer
// dispatches its incoming commands on the main thread.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	internal sealed class Conexion
	{
		readonly TcpClient tcp;
		readonly StreamWriter escritor;
		readonly ConcurrentQueue<JsonObject> recibidos = new ConcurrentQueue<JsonObject>();

		/// <summary>Set when the relay closed the connection (or it broke); what arrived before is still queued.</summary>
		public volatile bool Cerrada;

		Conexion(TcpClient tcp)
		{
			this.tcp = tcp;
			escritor = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
			new Thread(Leer) { IsBackground = true, Name = "ConexionPhoton" }.Start();
		}

		/// <summary>Connects to "host:port"; null when nothing answers there.</summary>
		public static Conexion Abrir(string direccion)
		{
			int dosPuntos = direccion == null ? -1 : direccion.LastIndexOf(':');
			int puerto;
			if (dosPuntos < 0 || !int.TryParse(direccion.Substring(dosPuntos + 1), out puerto))
				return null;
			TcpClient tcp = new TcpClient { NoDelay = true };
			try { tcp.Connect(direccion.Substring(0, dosPuntos), puerto); }
			catch (SocketException)
			{
				tcp.Dispose();
				return null;
			}
			return new Conexion(tcp);
		}

		void Leer()
		{
			try
			{
				StreamReader lector = new StreamReader(tcp.GetStream(), Encoding.UTF8);
				string linea;
				while ((linea = lector.ReadLine()) != null)
					if (JsonNode.Parse(linea) is JsonObject m)
						recibidos.Enqueue(m);
			}
			catch (Exception) { }
			Cerrada = true;
		}

		public void Enviar(JsonObject m)
		{
			try { escritor.WriteLine(m.ToJsonString()); }
			catch (Exception) { Cerrada = true; }
		}

		public bool Recibir(out JsonObject m) { return recibidos.TryDequeue(out m); }

		public void Cerrar() { tcp.Close(); }

		/// <summary>An RPC's or a message's values as they travel: each with its type.</summary>
		public static JsonArray Codificar(object[] valores)
		{
			JsonArray a = new JsonArray();
			foreach (object v in valores)
			{
				JsonObject o = new JsonObject();
				switch (v)
				{
					case null: o["t"] = "n"; break;
					case int i: o["t"] = "i"; o["v"] = i; break;
					case float f: o["t"] = "f"; o["v"] = f; break;
					case double d: o["t"] = "d"; o["v"] = d; break;
					case bool b: o["t"] = "b"; o["v"] = b; break;
					case string s: o["t"] = "s"; o["v"] = s; break;
					case Vector3 p: o["t"] = "v"; o["v"] = new JsonArray(p.x, p.y, p.z); break;
					default: throw new ArgumentException("Photon can't serialize a " + v.GetType().Name);
				}
				a.Add(o);
			}
			return a;
		}

		public static object[] Decodificar(JsonArray a)
		{
			object[] valores = new object[a == null ? 0 : a.Count];
			for (int i = 0; i < valores.Length; i++)
			{
				JsonNode v = a[i]["v"];
				switch ((string)a[i]["t"])
				{
					case "i": valores[i] = (int)v; break;
					case "f": valores[i] = (float)v; break;
					case "d": valores[i] = (double)v; break;
					case "b": valores[i] = (bool)v; break;
					case "s": valores[i] = (string)v; break;
					case "v": valores[i] = new Vector3((float)v[0], (float)v[1], (float)v[2]); break;
				}
			}
			return valores;
		}
	}
}
