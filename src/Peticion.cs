using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Base for signed web requests. Subclasses set url, tipo and intentosMAX, add to parametrosDic and
/// run Ejecutar as a coroutine.
/// </summary>
public abstract class Peticion{

    public delegate void MyFunction(params string[] args);

    private const string key = "YOUR_SIGNING_KEY";

    /// <summary>
    /// These timers are static, so every request shares them. Resetting or adding to them in one
    /// request changes what the others see.
    /// </summary>
    protected static float tiempoConsumido = 0;
    protected static float tiempoConsumidoFinal = 0;

    protected static float tiempoMaximoEspera = 6f;
    protected static string respuestaText = string.Empty; 
    public PETICION_TIPO tipo { get; set; } //TipoPeticion y teoricamente debiera ser readonly
    public bool critica { get; set; }  // Define si la petición es crítica. Significa que el juego no puede arrancar sin que cumpla la condición
    public string url { get; set; }
   	public int intentos { get; set; } // CONTROL: siempre se empieza a 0
    public int intentosMAX { get; protected set; }
    public bool resultadoOk { get; set; } // Si el resultado de la petición ha sido OK, éxito o error
	
	// diferencia entre el resultado 0,1 y el 2. Esto devuelve un false si ha sido el resultado 2
	public bool resultadoLogicoOk { get; set; }
    public string msg { get; set; }
    public bool ejecutandose { get; protected set; }  // Extraoficial.  info
    public object metodo { get; set; } // Extraoficial. Método a ejecutar en cuanto esté la respuesta OK

    /// <summary>
    /// Yields once per frame until the request succeeds or uses up its attempts. It does not start
    /// Ejecutar itself.
    /// </summary>
    public IEnumerator WaitEjecucion()
    {
        while (!resultadoOk && intentos < intentosMAX)
            yield return 0;
    }

    public bool IsIntentosExcedidos()
    {
        return intentos >= intentosMAX;
    }

    // ABSTRACT
    public abstract System.Collections.IEnumerator Ejecutar();

    /// <summary>
    /// Every instance starts with a "version" entry; 3.1f+"" turns into the string "3.1".
    /// </summary>
    protected Dictionary<string, string> parametrosDic = new Dictionary<string,string>(){{"version" , 3.1f+""}} ;


    /// <summary>
    /// Hashes the text with the key appended and returns lowercase hex. The result is not
    /// reversible.
    /// </summary>
    public static string Encrypt(string strToEncrypt)
    {
		string result = string.Empty;
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt + key);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
        // Convert the hash bytes to a string (base 16)
		
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte is padded to two digits (0x0a gives "0a"), so 16 hash bytes always make 32
            // characters.
            result += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
		
		return result.PadLeft(32, '0');
    }
    #region Métodos y Subclases
    /// <summary>
    /// Clears the outcome so the request can run again from zero attempts, with resultadoLogicoOk
    /// back to true.
    /// </summary>
    public void Reset(){
        resultadoOk = false;
        resultadoLogicoOk = true;
        msg = string.Empty;
        intentos = 0;    
    }
    /// <summary>
    /// The reply must carry all four keys, and security must equal the hash of resultado, time and
    /// mensaje joined in that order.
    /// </summary>
    protected bool CheckSeguridadBasica(System.Collections.IDictionary datos)
    {
        if (!datos.Contains("resultado") || !datos.Contains("time") || !datos.Contains("mensaje") || !datos.Contains("security"))
            return false;
        else 
            return Encrypt(datos["resultado"].ToString() + datos["time"].ToString() + datos["mensaje"].ToString()) == datos["security"].ToString();
    }
    #endregion
}
