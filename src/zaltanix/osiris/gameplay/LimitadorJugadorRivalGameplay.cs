/*
 * Places no limits on the rival's towers, spells or units. It reads the rival's stat modifiers
 * from JugadorRival's BeneficiosUnidades and BeneficiosTorres, at the same indices the local
 * limiter reads for JugadorLocal.
 */
using UnityEngine;

using zaltanix.osiris.almacen ;
using zaltanix.osiris.gameplay;

namespace zaltanix.osiris.gameplay
{
public class LimitadorJugadorRivalGameplay : iJugadorCondicional {
    public LimitadorJugadorRivalGameplay()
    {}
	
	/// <summary>
	/// The three permission checks always return true.
	/// </summary>
	public bool PuedeConstruirTorre(int torreId){
		return true;
	}
	public bool PuedeLanzarMagia(int magiaId){
		return true;
	}
	public bool PuedeInvocarUnidad(int unidadId){
		return true;
	}
	public int getHechizoId(int tipoHechizo){
		return tipoHechizo;
	}
	public float getCosteUnidades(){
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosUnidades[1];
	}
	public float getArmaduraUnidades(){
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosUnidades[3];
	}
	public float getVidaUnidades(){
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosUnidades[2];
	}
	public float getVelocidadUnidades(){
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosUnidades[0];
	}
	public float getAtaqueTorres(){
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosTorres[2];
	}
	public float getAlcanceTorres(){
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosTorres[3];
	}
	public float getVelocidadDisparo(){
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosTorres[0];
	}
	public float getCosteTorres(){
		// Tower cost reads index 1, like the local limiter and unlike the debug limiter's fixed
		// value.
		return CondicionesPartida.GetInstance().JugadorRival.BeneficiosTorres[1];
	}
}
}
