using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// A panel box that samples the performance counter its Tag names and draws a bar as tall as the
	/// value at Position + (Xpos, 0, 0).
	/// </summary>
	public class PerformanceBox : PanelBox
	{
		float xpos;
		float value;
		System.Diagnostics.PerformanceCounter counter;
		Mesh bar;

		public PerformanceBox(World world, string name) : base(world, name)
		{
		}

		public float Xpos { get { return xpos; } set { xpos = value; } }

		public override void Move(float elapsedTime)
		{
			base.Move(elapsedTime);
			if (null == counter)
			{
				PerformanceCounter source = (PerformanceCounter)Tag;
				counter = new System.Diagnostics.PerformanceCounter(source.Category, source.Counter, source.Instance1);
			}
			value = counter.NextValue();
		}

		public override void LoadFromFile(Device device)
		{
			base.LoadFromFile(device);
			bar = Mesh.Box(device, 5, 1, 5);
		}

		public override void OnLostDevice()
		{
			base.OnLostDevice();
			if (null != bar)
			{
				bar.Dispose();
				bar = null;
			}
		}

		public override void Render(Device device)
		{
			base.Render(device);
			device.Transform.World = Matrix.Scaling(1, value, 1) * Matrix.Translation(Position + new Vector3(xpos, value / 2, 0));
			bar.DrawSubset(0);
		}
	}
}
