using System;
using System.Drawing;
using Microsoft.DirectX.Direct3D;

namespace GhostWorld
{
	/// <summary>
	/// A texture with a text drawn on it through a GDI+ bitmap.
	/// </summary>
	public class DynamicTexture : IDisposable
	{
		Bitmap bitmap = new Bitmap(256, 64);
		Texture texture;

		public DynamicTexture(Device device, string text)
		{
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 16))
			{
				graphics.Clear(Color.Transparent);
				graphics.DrawString(text, font, Brushes.White, 0, 0);
			}
			texture = Texture.FromBitmap(device, bitmap, Usage.None, Pool.Managed);
		}

		public void Dispose()
		{
			texture.Dispose();
			bitmap.Dispose();
		}
	}

	public class Media
	{
		/// <summary>
		/// The file's path in the Media folder, from the working folder src/bin/Debug.
		/// </summary>
		public static string GetMediaFilePath(string name)
		{
			return @"..\..\Media\" + name;
		}
	}
}
