using System;
using Microsoft.DirectX;

namespace GhostWorld
{
	/// <summary>
	/// A path of legs, followed by MovingStrategies.MoveAlongTrajectory from StartTime on. A new one
	/// holds one leg to a random point of the world box.
	/// </summary>
	public class Trajectory
	{
		static Random random = new Random();

		float startTime = Environment.TickCount / 1000.0f;
		Vector3[] legs = new Vector3[] { RandomPointInBox() };
		bool complete;
		bool fixedTime;
		float timeToComplete;
		bool repeat;

		/// <summary>
		/// Seconds of Environment.TickCount when the trajectory was made.
		/// </summary>
		public float StartTime { get { return startTime; } set { startTime = value; } }
		public Vector3[] Legs { get { return legs; } set { legs = value; } }
		public bool Complete { get { return complete; } set { complete = value; } }
		public bool FixedTime { get { return fixedTime; } set { fixedTime = value; } }
		public float TimeToComplete { get { return timeToComplete; } set { timeToComplete = value; } }
		public bool Repeat { get { return repeat; } set { repeat = value; } }

		/// <summary>
		/// A point of the world box: 0 to Width on X and Y, -Width to 0 on Z.
		/// </summary>
		internal static Vector3 RandomPointInBox()
		{
			int width = World.Singleton.Width;
			return new Vector3(random.Next(width), random.Next(width), -random.Next(width));
		}
	}
}
