// Stand-in for the Unity engine (UnityEngine): Time. Each frame advances by the host's fixed step
// (UnityEngine.StandIn.Player.FrameStep), so a run is deterministic; realtimeSinceStartup is simulated too.
namespace UnityEngine
{
	public sealed class Time
	{
		static float s_DeltaTime;
		static float s_Time;
		static float s_RealTime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;
		internal static bool s_InFixedStep;

		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static float time { get { return s_Time; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		public static float realtimeSinceStartup { get { return s_RealTime; } }

		public static int frameCount { get { return s_FrameCount; } }

		internal static void Advance()
		{
			float step = StandIn.Player.FrameStep;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
			s_RealTime += step;
			s_FrameCount++;
		}

		internal static void Reset()
		{
			s_DeltaTime = 0f;
			s_Time = 0f;
			s_RealTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_InFixedStep = false;
		}
	}
}
