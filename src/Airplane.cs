using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// A mesh from the Media folder that flies round the black hole from a point of the world box.
	/// </summary>
	public class Airplane : Element
	{
		protected string meshFileName = "airplane.x";

		public Airplane(World world) : base(world)
		{
			Moving = MovingStrategies.MoveAroundBlackHole;
			Position = Trajectory.RandomPointInBox();
			Speed = (Trajectory.RandomPointInBox() - Position) * 0.1f;
		}

		public override void LoadFromFile(Device device)
		{
			mesh = Mesh.FromFile(Media.GetMediaFilePath(meshFileName), MeshFlags.Managed, device);
		}
	}

	/// <summary>
	/// A mesh from the Media folder that flies within the world box with a constant speed.
	/// </summary>
	public class TieFighter : Airplane
	{
		public TieFighter(World world) : base(world)
		{
			meshFileName = "tiefighter.x";
			Moving = MovingStrategies.MoveWithinBoxWithConstantSpeed;
		}
	}
}
