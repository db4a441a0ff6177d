/*
 * Allows every tower, spell and unit. It takes its stat modifiers from the local player's
 * BeneficiosUnidades and BeneficiosTorres, using the same indices as
 * LimitadorJugadorLocalGameplay, except tower cost. Unit speed, cost, life and armour read indices
 * 0, 1, 2 and 3. Tower fire rate, attack and range read indices 0, 2 and 3.
 */
using UnityEngine;
using zaltanix.osiris.almacen ;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
public class LimitadorJugadorDebug : iJugadorCondicional{
	public LimitadorJugadorDebug(){}
    public bool PuedeConstruirTorre(int torreId)
    {
        return true;
    }
    public bool PuedeLanzarMagia(int magiaId)
    {
        return true;
    }
    public bool PuedeInvocarUnidad(int unidadId)
    {
        return true;
    }
	/// <summary>
	/// Returns the spell type unchanged as its id.
	/// </summary>
	public int getHechizoId(int tipoHechizo){
		return tipoHechizo;
	}
	public float getCosteUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[1];
	}
	public float getArmaduraUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[3];
	}
	public float getVidaUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[2];
	}
	public float getVelocidadUnidades(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosUnidades[0];
	}
	public float getAtaqueTorres(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosTorres[2];
	}
	public float getAlcanceTorres(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosTorres[3];
	}
	public float getVelocidadDisparo(){
		return CondicionesPartida.GetInstance().JugadorLocal.BeneficiosTorres[0];
	}
	public float getCosteTorres(){
		// A fixed value, where the local limiter reads BeneficiosTorres[1].
		return 0.92f;
	}
}
}
