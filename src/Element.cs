using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Samples.DirectX.UtilityToolkit;

namespace GhostWorld
{
	/// <summary>
	/// Moves an element for one frame.
	/// </summary>
	public delegate void MovingStrategy(Element subject, float elapsedTime);

	/// <summary>
	/// The view of an Instance in the world: where it is, how it moves, how it is drawn and picked.
	/// </summary>
	public class Element
	{
		World world;
		object tag;
		Vector3 position;
		Vector3 speed;
		Trajectory trajectory;
		MovingStrategy moving = MovingStrategies.MoveAlongTrajectory;
		Color color = Color.White;
		Color selectedColor = Color.Red;
		Matrix scale = Matrix.Identity;
		Matrix rotation = Matrix.Identity;
		protected bool selected;
		protected Mesh mesh;

		/// <summary>
		/// The element has an Instance of its own, typed with its class name, until its Tag is set.
		/// </summary>
		public Element(World world)
		{
			this.world = world;
			tag = new Instance(GetType().Name, null);
		}

		public World World { get { return world; } }
		public object Tag { get { return tag; } set { tag = value; } }
		public Vector3 Position { get { return position; } set { position = value; } }
		public Vector3 Speed { get { return speed; } set { speed = value; } }
		public Trajectory Trajectory { get { return trajectory; } set { trajectory = value; } }
		public MovingStrategy Moving { get { return moving; } set { moving = value; } }
		public bool Selected { get { return selected; } set { selected = value; } }
		public Color Color { get { return color; } set { color = value; } }
		public Color SelectedColor { get { return selectedColor; } set { selectedColor = value; } }
		public Matrix Scale { get { return scale; } set { scale = value; } }
		public Matrix Rotation { get { return rotation; } set { rotation = value; } }

		public virtual void Move(float elapsedTime)
		{
			moving(this, elapsedTime);
		}

		/// <summary>
		/// Makes the element's device resources.
		/// </summary>
		public virtual void LoadFromFile(Device device)
		{
		}

		/// <summary>
		/// Releases the element's device resources.
		/// </summary>
		public virtual void OnLostDevice()
		{
			if (null != mesh)
			{
				mesh.Dispose();
				mesh = null;
			}
		}

		public virtual void Render(Device device)
		{
			Transform(device);
			Material material = new Material();
			material.Diffuse = material.Ambient = selected ? selectedColor : color;
			device.Material = material;
			if (null != mesh)
				mesh.DrawSubset(0);
		}

		public virtual bool MessageProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
		{
			short x = NativeMethods.LoWord((uint)lParam.ToInt32());
			short y = NativeMethods.HiWord((uint)lParam.ToInt32());
			return Clicked(x, y);
		}

		/// <summary>
		/// A hit toggles the selection; returns the new selection state.
		/// </summary>
		public virtual bool Clicked(int x, int y)
		{
			selected ^= HitBy(x, y);
			return selected;
		}

		/// <summary>
		/// True when the sight ray through the pixel meets the sphere of radius 10 around Position.
		/// </summary>
		internal bool HitBy(int x, int y)
		{
			Vector3 origin, direction;
			GetSightRay(x, y, out origin, out direction);
			return Geometry.SphereBoundProbe(position, 10, origin, direction);
		}

		/// <summary>
		/// Sets Scale * Rotation * Translation(Position) as the device's world transform and returns it.
		/// </summary>
		protected Matrix Transform(Device device)
		{
			Matrix m = scale * rotation * Matrix.Translation(position);
			device.Transform.World = m;
			return m;
		}

		/// <summary>
		/// The ray in world space from the eye through pixel (x, y) of the device's viewport.
		/// </summary>
		protected void GetSightRay(int x, int y, out Vector3 origin, out Vector3 direction)
		{
			Matrix projection = world.Camera.ProjectionMatrix;
			Viewport viewport = world.Device.Viewport;
			Vector3 v = new Vector3((2.0f * x / viewport.Width - 1) / projection.M11, -(2.0f * y / viewport.Height - 1) / projection.M22, 1);
			Matrix m = Matrix.Invert(world.Camera.ViewMatrix);
			direction = new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31, v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32, v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33);
			origin = new Vector3(m.M41, m.M42, m.M43);
		}
	}
}
