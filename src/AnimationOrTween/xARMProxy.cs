/*
 * Declares shared enums, two interfaces and a few empty types, with no logic beyond an empty
 * constructor. The enums cover network view settings, connection states, authentication types,
 * matchmaking, logging, animation direction and enable or disable conditions, tile flags and
 * upgrade or building request kinds. The interfaces describe per-player conditional queries and
 * forcing a rebuild of objects that use a given sprite collection. No member here keeps state or
 * calls other code.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using System.IO;using System.Security.Cryptography;using System;
public enum OnSerializeRigidBody{OnlyVelocity,OnlyAngularVelocity,All}
public enum OnSerializeTransform{OnlyPosition,OnlyRotation,OnlyScale,PositionAndRotation,All}
public enum ViewSynchronization{Off,ReliableDeltaCompressed,Unreliable,UnreliableOnChange}
namespace AnimationOrTween {
/// <summary>
/// Reverse is pinned to -1, so Toggle and Forward follow as 0 and 1.
/// </summary>
public enum Direction{Reverse = -1,Toggle,Forward,}
public enum DisableCondition{DisableAfterReverse = -1,DoNotDisable,DisableAfterForward,}
public enum EnableCondition{DoNothing,EnableThenPlay,}}
/// <summary>
/// ExecuteInEditMode makes Unity run this component's callbacks in the editor as well as in play
/// mode.
/// </summary>
[ExecuteInEditMode]
public class xARMProxy : MonoBehaviour{
	public xARMProxy(){}
}
public enum CloudServerRegion { EU, US, Asia, Japan }
public enum ConnectionState {
    Disconnected, 
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
/// <summary>
/// None is byte.MaxValue (255), apart from the low provider values.
/// </summary>
public enum CustomAuthenticationType:byte{Custom=0,Steam=1,Facebook=2,None=byte.MaxValue}
internal enum JoinType{CreateGame,JoinGame,JoinRandomGame,JoinOrCreateOnDemand}
namespace ExitGames.Client.Photon.Chat{
/// <summary>
/// This is a separate type from the global enum of the same name and values, so converting between
/// them needs an explicit cast.
/// </summary>
public  enum CustomAuthenticationType : byte{
    Custom = 0, Steam = 1, Facebook = 2, None = byte.MaxValue,
}}
public  enum PhotonLogLevel : int{ErrorsOnly,Informational,Full,}public enum PhotonTargets{All,Others,MasterClient,AllBuffered,OthersBuffered,}
internal struct ABCDStruct{public uint A;public uint B;public uint C;public uint D;}
public enum MatchmakingMode : byte{FillRoom,SerialMatching,RandomMatching}
internal class tv{}
namespace zaltanix.osiris.gameplay {
    public interface iJugadorCondicional{
        bool PuedeConstruirTorre(int torreId);
        bool PuedeLanzarMagia(int magiaId);
        bool PuedeInvocarUnidad(int unidadId);
        int getHechizoId(int tipoHechizo);
        float getCosteUnidades();
        float getArmaduraUnidades();
        float getVidaUnidades();
        float getVelocidadUnidades();
        float getAtaqueTorres();
        float getAlcanceTorres();
        float getVelocidadDisparo();
        float getCosteTorres();
    }
}
namespace tk2dRuntime {
	public interface ISpriteCollectionForceBuild {
		/// Does this object use this particular sprite collection
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		/// Force rebuild this object
		void ForceBuild();
	}
}
/// <summary>
/// FlagsAttribute marks these as combinable; each flag is one distinct bit, so they can be OR-ed
/// together and tested independently, and None is 0.
/// </summary>
[System.FlagsAttribute]public enum tk2dTileFlags{None = 0,FlipX = 16777216,FlipY = 33554432,Rot90= 67108864,}

    public enum PETICION_MEJORA_TIPO {UNIDAD,TECNOLOGIA,MAGIA}
    public enum PETICION_MEJORA_ACCION {UPGRADE,FINISH_UPGRADE,CANCEL_UPGRADE,ACEL_UPGRADE}
    public enum PETICION_EDIFICIO_ACCION {UPGRADE,FINISH_UPGRADE,CANCEL_UPGRADE,ACEL_UPGRADE,COBRAR_ORO,COBRAR_VIDAS,COBRAR_PIEDRA}
