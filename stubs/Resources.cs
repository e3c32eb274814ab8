// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D): resources keep the data they are given
// or read, nothing is drawn, and loaders throw when their file is missing, as the real ones do.
// Names and signatures are the real library's; only the members this project calls are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace Microsoft.DirectX.Direct3D
{
	[Flags] public enum Usage { None = 0, RenderTarget = 1, WriteOnly = 8, Dynamic = 0x200 }
	public enum Pool { Default = 0, Managed = 1 }
	public enum Format { A8R8G8B8 = 21, G16R16F = 112, A16B16G16R16F = 113, A32B32G32R32F = 116 }
	[Flags] public enum Filter { None = 1 }
	[Flags] public enum LockFlags { None = 0 }
	[Flags] public enum ShaderFlags { None = 0, NotCloneable = 0x800 }
	[Flags] public enum MeshFlags { Managed = 0x220 }
	[Flags] public enum FX { None = 0 }
	public enum DeclarationType { Float2 = 1, Float3 = 2, Unused = 17 }
	public enum DeclarationMethod { Default = 0 }
	public enum DeclarationUsage { Position = 0, TextureCoordinate = 5 }

	public class Resource : IDisposable
	{
		internal object data;

		public virtual void Dispose()
		{
			data = null;
		}
	}

	public class BaseTexture : Resource { }
	public class Surface : Resource { }

	public class Texture : BaseTexture
	{
		public static Texture FromBitmap(Device device, Bitmap image, Usage usage, Pool pool)
		{
			Texture texture = new Texture();
			texture.data = new Bitmap(image);
			return texture;
		}
	}

	public class CubeTexture : BaseTexture
	{
		public CubeTexture(Device device, int edgeLength, int levels, Usage usage, Format format, Pool pool)
		{
			// Keeps only a six-face int array of edge by edge and ignores levels, usage, format
			// and pool, whereas the library creates the texture in the given format and pool.
			data = new int[6, edgeLength, edgeLength];
		}
	}

	public sealed class TextureLoader
	{
		public static Texture FromFile(Device device, string srcFile)
		{
			Texture texture = new Texture();
			texture.data = File.ReadAllBytes(srcFile);
			return texture;
		}
	}

	public class VertexBuffer : Resource
	{
		Device device;
		public event EventHandler Created, Disposing;

		/// <summary>
		/// Created is raised again each time the device is reset, for the owner to refill the buffer.
		/// </summary>
		public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
		{
			data = Array.CreateInstance(typeVertexType, numVerts);
			this.device = device;
			device.DeviceReset += OnReset;
		}

		void OnReset(object sender, EventArgs e)
		{
			if (Created != null)
				Created(this, e);
		}

		public Array Lock(int offsetToLock, LockFlags flags)
		{
			return (Array)((Array)data).Clone();
		}

		public void Unlock() { }

		public void SetData(object data, int lockAtOffset, LockFlags flags)
		{
			Array source = (Array)data;
			Array.Copy(source, 0, (Array)this.data, lockAtOffset, source.Length);
		}

		public override void Dispose()
		{
			device.DeviceReset -= OnReset;
			if (Disposing != null)
				Disposing(this, EventArgs.Empty);
			base.Dispose();
		}
	}

	public struct VertexElement
	{
		public static readonly VertexElement VertexDeclarationEnd = new VertexElement(255, 0, DeclarationType.Unused, DeclarationMethod.Default, DeclarationUsage.Position, 0);
		public short Stream, Offset;
		public DeclarationType DeclarationType;
		public DeclarationMethod DeclarationMethod;
		public DeclarationUsage DeclarationUsage;
		public byte UsageIndex;

		public VertexElement(short stream, short offset, DeclarationType declType, DeclarationMethod declMethod, DeclarationUsage declUsage, byte usageIndex)
		{
			Stream = stream; Offset = offset; DeclarationType = declType;
			DeclarationMethod = declMethod; DeclarationUsage = declUsage; UsageIndex = usageIndex;
		}
	}

	public class VertexDeclaration : Resource
	{
		public VertexDeclaration(Device device, VertexElement[] elements)
		{
			data = elements.Clone();
		}
	}

	public class Macro { }
	public class Include { }
	public class EffectPool { }

	/// <summary>
	/// Keeps the effect's source and the values set on it; a technique must be one that the source declares.
	/// </summary>
	public class Effect : Resource
	{
		string source, technique;
		Dictionary<string, object> values = new Dictionary<string, object>();

		internal Effect(string source)
		{
			this.source = source;
		}

		public string Technique
		{
			get { return technique; }
			set
			{
				if (!Regex.IsMatch(source, @"\btechnique\s+" + Regex.Escape(value) + @"\b"))
					throw new ArgumentException("No technique " + value + " in the effect.");
				technique = value;
			}
		}

		public void SetValue(string parameter, object value)
		{
			values[parameter] = value;
		}

		/// <summary>
		/// Returns the number of passes in the effect's source, which holds one technique.
		/// </summary>
		public int Begin(FX flags)
		{
			return Regex.Matches(source, @"\bpass\b").Count;
		}

		public void BeginPass(int pass) { }
		public void EndPass() { }
		public void End() { }
	}

	public class Mesh : Resource
	{
		Mesh(object data)
		{
			this.data = data;
		}

		public static Mesh Box(Device device, float width, float height, float depth)
		{
			// Keeps only the three sizes as a vector, where the library builds box geometry on the
			// device.
			return new Mesh(new Vector3(width, height, depth));
		}

		public static Mesh TextFromFont(Device device, Font font, string text, float deviation, float extrusion)
		{
			// Keeps only the characters and ignores the font, deviation and extrusion, where the
			// library builds extruded glyph geometry.
			return new Mesh(text.ToCharArray());
		}

		public static Mesh FromFile(string filename, MeshFlags options, Device device)
		{
			return new Mesh(File.ReadAllBytes(filename));
		}

		public void DrawSubset(int attributeID) { }
	}

	public sealed class CustomVertex
	{
		public struct PositionColored
		{
			public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse;
			public float X, Y, Z;
			public int Color;

			public Vector3 Position
			{
				get { return new Vector3(X, Y, Z); }
				set { X = value.X; Y = value.Y; Z = value.Z; }
			}
		}

		public struct PositionTextured
		{
			public const VertexFormats Format = VertexFormats.Position | VertexFormats.Texture1;
			public float X, Y, Z, Tu, Tv;
		}
	}
}
