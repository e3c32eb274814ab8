/*
 * Holds static movement routines, each taking an Element and the frame's elapsed time and updating
 * its Position and Speed directly. MoveAroundBlackHole builds on the box bounce by adding a pull
 * afterwards, while MoveAlongTrajectory ignores the passed time and places the element from the
 * clock and its Trajectory legs.
 */
using System;
using Microsoft.DirectX;

namespace GhostWorld
{
	public class MovingStrategies
	{
		public static void StandWhereYouAre(Element subject, float elapsedTime)
		{
			subject.Speed = new Vector3();
		}

		public static void MoveWithinBoxWithConstantSpeed(Element subject, float elapsedTime)
		{
			Vector3 newPosition = subject.Position + subject.Speed * elapsedTime;

			subject.Position = newPosition;

			Vector3 position = subject.Position;
			Vector3 speed = subject.Speed;

			bool hit = false;

			// The box spans 0 to World.Width on X and Y, and 0 down to -World.Width on Z; leaving
			// it on an axis flips that axis's speed.
			if (position.X > subject.World.Width || position.X < 0)
			{
				hit = true;
				speed.X = subject.Speed.X * -1;
			}

			if (position.Y > subject.World.Width || position.Y < 0)
			{
				hit = true;
				speed.Y = subject.Speed.Y * -1;
			}

			if (position.Z > 0 || position.Z < -subject.World.Width)
			{
				hit = true;
				speed.Z = subject.Speed.Z * -1;
			}

			subject.Speed = speed;

			// After any hit the flipped speed is replaced by one pointing back toward the origin,
			// scaled by position and elapsed time: at X = 1010, Y = Z = 0 and 0.1 s, speed becomes
			// (-101, 0, 0).
			if (hit)
			{
				subject.Speed = new Vector3(-position.X * elapsedTime, -position.Y * elapsedTime, -position.Z * elapsedTime);
			}
		}

		public static void MoveAroundBlackHole(Element subject, float elapsedTime)
		{
			// The black hole lives at 500, 500, -500

			MoveWithinBoxWithConstantSpeed(subject, elapsedTime);

			Vector3 difference = subject.Position - new Vector3(500, 500, -500);
			Vector3 acceleration = difference;
			// Pull grows with the square of the distance: 100 units along X from the centre adds
			// -1 to X speed, once per call regardless of elapsed time.
			acceleration.Scale(-acceleration.Length() * 0.0001f);
			subject.Speed = subject.Speed + acceleration;

		}

		public static void MoveAlongTrajectory(Element subject, float elapsedTime)
		{
			// Travel as far as we should have based
			// on duration of motion thus far.
			// Find position along line corresponding
			// to that distance from the start.

			// This allows you to specify:
			// Duration (in which case you'll get a uniform speed for the whole thing)

			if (subject.Trajectory == null)
				return;

			if (subject.Trajectory.Complete)
				return;

			// Replaces the passed step with seconds since Trajectory.StartTime, since
			// Environment.TickCount counts milliseconds.
			elapsedTime = Environment.TickCount / 1000.0f - subject.Trajectory.StartTime;

			// Speed is zeroed because this routine moves the element only by assigning Position.
			subject.Speed = new Microsoft.DirectX.Vector3(0, 0, 0);

			if (subject == null || subject.Trajectory == null)
				return;

			Vector3[] positions = subject.Trajectory.Legs;

			Trajectory trajectory = subject.Trajectory;

			Vector3 lastPosition = new Vector3(0, 0, 0);
			// With a single point the path is measured from the origin to it; with several it
			// starts at the first point.
			if (positions.Length > 1)
				lastPosition = positions[0];

			float totalDistance = 0;
			foreach (Vector3 position in positions)
			{
				totalDistance += (position - lastPosition).Length();
				lastPosition = position;
			}

			// Default rate is 30 units per second; FixedTime instead spreads the whole path over
			// TimeToComplete seconds.
			float speed = 30;
			if (subject.Trajectory.FixedTime)
			{
				speed = totalDistance / subject.Trajectory.TimeToComplete;
			}

			float sofar;
			// A one-shot path stops at its end and marks the trajectory Complete so later calls
			// return early; a repeating path wraps the distance around the total.
			if (!trajectory.Repeat)
			{
				sofar = Math.Min(speed * elapsedTime, totalDistance);
				if (speed * elapsedTime >= totalDistance)
				{
					trajectory.Complete = true;
				}
			}
			else
				sofar = (speed * elapsedTime) % totalDistance;

			lastPosition = new Vector3();
			if (positions.Length > 1)
				lastPosition = positions[0];

			float newDistance = 0, thisDistance = 0;
			bool placedNew = false;

			// Walks legs until the running length passes the travelled distance, then interpolates
			// inside that leg: for legs (0,0,0), (10,0,0), (10,20,0), totalling 30, 0.5 s at speed
			// 30 gives 15 units, 5 into the second leg, so (10,5,0).
			foreach (Vector3 position in positions)
			{
				thisDistance = newDistance;
				newDistance += (position - lastPosition).Length();
				if (newDistance > sofar)
				{
					float intoLeg = sofar - thisDistance;

					Vector3 adjacent = position - lastPosition;
					adjacent.Normalize();
					adjacent *= intoLeg;
					subject.Position = lastPosition + adjacent;

					placedNew = true;
					break;
				}
				lastPosition = position;
			}

			// Reached when the travelled distance equals the full length, as at the end of a
			// one-shot path; the element then sits on the final point.
			if (!placedNew)
			{
				subject.Position = positions[positions.Length - 1];
			}
		}
	}
}
