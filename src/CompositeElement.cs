using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// An element made of child elements, which it moves, loads, releases and draws.
	/// </summary>
	public class CompositeElement : Element
	{
		List<Element> children = new List<Element>();

		public CompositeElement(World world) : base(world)
		{
		}

		public List<Element> Children { get { return children; } }

		public override void Move(float elapsedTime)
		{
			base.Move(elapsedTime);
			foreach (Element child in children)
				child.Move(elapsedTime);
		}

		public override void LoadFromFile(Device device)
		{
			foreach (Element child in children)
				child.LoadFromFile(device);
		}

		public override void OnLostDevice()
		{
			foreach (Element child in children)
				child.OnLostDevice();
		}

		public override void Render(Device device)
		{
			foreach (Element child in children)
				child.Render(device);
		}

		/// <summary>
		/// A click on any child toggles the selection of the whole.
		/// </summary>
		public override bool Clicked(int x, int y)
		{
			selected ^= children.Exists(delegate(Element child) { return child.HitBy(x, y); });
			return selected;
		}
	}

	/// <summary>
	/// A composite that lays its children out on LayoutCurve around its Position.
	/// </summary>
	public class Group : CompositeElement
	{
		Layout layoutCurve;

		public Group(World world) : base(world)
		{
		}

		public Layout LayoutCurve { get { return layoutCurve; } set { layoutCurve = value; } }

		public override void Move(float elapsedTime)
		{
			for (int i = 0; i < Children.Count; i++)
				Children[i].Position = Position + layoutCurve(i);
			base.Move(elapsedTime);
		}
	}
}
