/*
 * Makes cube elements: Box loads a 10-unit cube mesh and uses its given name as its string, and
 * PanelBox adds a texture read from TextureFilePath. That texture is bound to stage 0 only while
 * the cube draws, and it is disposed along with the mesh when the device is lost.
 */
using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// A 10-unit cube.
	/// </summary>
	public class Box : Element
	{
		string name;

		public Box(World world, string name) : base(world)
		{
			this.name = name;
		}

		public override void LoadFromFile(Device device)
		{
			mesh = Mesh.Box(device, 10, 10, 10);
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// A box with a texture from TextureFilePath.
	/// </summary>
	public class PanelBox : Box
	{
		string textureFilePath;
		Texture texture;

		public PanelBox(World world, string name) : base(world, name)
		{
		}

		public string TextureFilePath { get { return textureFilePath; } set { textureFilePath = value; } }

		public override void LoadFromFile(Device device)
		{
			base.LoadFromFile(device);
			texture = TextureLoader.FromFile(device, textureFilePath);
		}

		public override void OnLostDevice()
		{
			base.OnLostDevice();
			if (null != texture)
			{
				texture.Dispose();
				texture = null;
			}
		}

		public override void Render(Device device)
		{
			device.SetTexture(0, texture);
			base.Render(device);
			// Unbinding the texture keeps elements that set no texture, such as a plain Box, from
			// being drawn with this one.
			device.SetTexture(0, null);
		}
	}
}
