// Stand-in for Unity's Time (engine, not available here): the simulated clock that the frame loop in Motor
// advances by a fixed step each frame; timeScale scales the game time, not the real time.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		/// <summary>Game time at the start of this frame.</summary>
		public static float time { get { return (float)Motor.tiempo; } }
		public static float deltaTime { get { return Motor.Paso * timeScale; } }
		/// <summary>Unscaled time since start, also simulated (Motor.Paso per frame).</summary>
		public static float realtimeSinceStartup { get { return (float)Motor.tiempoReal; } }
	}
}
