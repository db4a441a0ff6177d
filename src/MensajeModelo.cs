/*
 * Parses a message from one underscore-joined string holding id, numeric type, content and send
 * date, and exposes each part as a property.
 */
using System;

public class MensajeModelo
{
	string id;
	int tipo;
	string contenido;
	DateTime fechaEnvio;

	/// <summary>
	/// Message types that the client itself sends.
	/// </summary>
	public enum TipoMensaje { INVITACION, INVITACION_RECHAZADA }
	
	public MensajeModelo (string _data)
	{
		// The limit of 4 keeps any later underscores in the date piece; content cannot hold '_'
		// without shifting into the date.
		string[] split = _data.Split(new char[]{'_'}, 4);
		id = split[0];
		tipo = int.Parse(split[1]);
		contenido = split[2];
		fechaEnvio = DateTime.ParseExact(split[3], GameConfig.FORMAT_DATETIME, null);
	}
	
	public string Id
	{
		get{ return id;}
		set{ id = value; }
	}
	
	public int Tipo
	{
		get{ return tipo;}
		set{ tipo = value; }
	}
	
	public string Contenido
	{
		get{ return contenido;}
		set{ contenido = value; }
	}
	
	public DateTime FechaEnvio
	{
		get{ return fechaEnvio;}
		set{ fechaEnvio = value; }
	}
}
