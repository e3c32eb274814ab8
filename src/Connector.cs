using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// A line from Position to EndPosition, kept on its Beginning and End while they are set.
	/// </summary>
	public class Connector : Element
	{
		Element beginning;
		Element end;
		Vector3 endPosition;

		public Connector(World world) : base(world)
		{
		}

		public Element Beginning { get { return beginning; } set { beginning = value; } }
		public Element End { get { return end; } set { end = value; } }
		public Vector3 EndPosition { get { return endPosition; } set { endPosition = value; } }

		public override void Move(float elapsedTime)
		{
			base.Move(elapsedTime);
			if (null != beginning)
				Position = beginning.Position;
			if (null != end)
				endPosition = end.Position;
		}

		public override void Render(Device device)
		{
			CustomVertex.PositionColored[] line = new CustomVertex.PositionColored[2];
			line[0].Position = Position;
			line[1].Position = endPosition;
			line[0].Color = line[1].Color = (selected ? SelectedColor : Color).ToArgb();
			device.Transform.World = Matrix.Identity;
			device.VertexFormat = CustomVertex.PositionColored.Format;
			device.DrawUserPrimitives(PrimitiveType.LineList, 1, line);
		}
	}

	/// <summary>
	/// The camera's element; World gives it its trajectory. It draws nothing.
	/// </summary>
	public class CameraElement : Element
	{
		public CameraElement(World world) : base(world)
		{
		}

		public override void Render(Device device)
		{
		}
	}
}
