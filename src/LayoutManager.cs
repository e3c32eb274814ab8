using System;
using Microsoft.DirectX;

namespace GhostWorld
{
	/// <summary>
	/// The place of the index-th child of a group, relative to the group.
	/// </summary>
	public delegate Vector3 Layout(int index);

	public class LayoutManager
	{
		/// <summary>
		/// Along X, 20 units apart.
		/// </summary>
		public static Vector3 StraightLine(int index)
		{
			return new Vector3(20 * index, 0, 0);
		}

		/// <summary>
		/// Twelve places round an upright circle of radius 50 in the X-Y plane.
		/// </summary>
		public static Vector3 VerticalCircleY(int index)
		{
			double angle = index * Math.PI / 6;
			return new Vector3((float)(50 * Math.Cos(angle)), (float)(50 * Math.Sin(angle)), 0);
		}

		/// <summary>
		/// Circles (50, 100, -50) at 200 units, once a minute.
		/// </summary>
		public static Vector3 CameraTrajectory(float time)
		{
			double angle = time * Math.PI / 30;
			return new Vector3((float)(50 + 200 * Math.Cos(angle)), 100, (float)(-50 + 200 * Math.Sin(angle)));
		}
	}
}
