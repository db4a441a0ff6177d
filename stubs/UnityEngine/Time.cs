// Stand-in for Unity's Time (engine, not available here): the game time, that the frame loop in Motor
// advances by a fixed step each frame and timeScale scales, and the real time since the start.
namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		/// <summary>Game time at the start of this frame.</summary>
		public static float time { get { return (float)Motor.tiempo; } }
		public static float deltaTime { get { return Motor.Paso * timeScale; } }
		/// <summary>Real seconds since the start (Motor.Reiniciar), unscaled, however slow the frames.</summary>
		public static float realtimeSinceStartup { get { return (float)Motor.reloj.Elapsed.TotalSeconds; } }
	}
}
