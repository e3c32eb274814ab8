using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// A 3D text mesh of a string, drawn through Scale and Rotation.
	/// </summary>
	public class Text : Element
	{
		protected string text;
		int fontSize = 12;

		public Text(World world, string text) : base(world)
		{
			this.text = text;
		}

		public int FontSize { get { return fontSize; } set { fontSize = value; } }

		public override void LoadFromFile(Device device)
		{
			using (Font font = new Font(FontFamily.GenericSansSerif, fontSize))
				mesh = Mesh.TextFromFont(device, font, text, 0.01f, 0.25f);
		}
	}

	/// <summary>
	/// A 3D text of its Instance's name.
	/// </summary>
	public class Menu : Text
	{
		public Menu(World world) : base(world, null)
		{
		}

		public override void LoadFromFile(Device device)
		{
			text = ((Instance)Tag).Name;
			base.LoadFromFile(device);
		}
	}
}
