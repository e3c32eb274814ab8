// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D): a device that keeps the state it is
// given and draws nothing. Resizing its window raises DeviceLost, then DeviceReset, as the real one does.
// Names and signatures are the real library's; only the members this project calls are here.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware = 1, Reference = 2 }
	[Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
	public enum SwapEffect { Discard = 1 }
	public enum DepthFormat { Unknown = 0, D16 = 80 }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	public enum PrimitiveType { LineList = 2, TriangleStrip = 5 }
	public enum LightType { Point = 1, Directional = 3 }
	public enum Blend { SourceAlpha = 5, InvSourceAlpha = 6 }
	public enum Cull { None = 1 }
	[Flags] public enum VertexFormats { None = 0, Position = 2, Normal = 0x10, Diffuse = 0x40, Texture1 = 0x100 }

	public class PresentParameters
	{
		public bool Windowed, EnableAutoDepthStencil;
		public SwapEffect SwapEffect;
		public DepthFormat AutoDepthStencilFormat;
	}

	public struct Viewport
	{
		public int X, Y, Width, Height;
		public float MinZ, MaxZ;
	}

	public struct Material
	{
		public Color Diffuse, Ambient;
	}

	public class Light
	{
		public LightType Type;
		public Vector3 Direction, Position;
		public Color Diffuse, Ambient;
		public float Attenuation0, Attenuation1, Attenuation2, Range;
		public bool Enabled;
	}

	public class Lights
	{
		Light[] lights = new Light[8];

		public Light this[int index]
		{
			get { return lights[index] ?? (lights[index] = new Light()); }
		}
	}

	public class Transforms
	{
		public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
	}

	public class RenderStates
	{
		public bool Lighting, AlphaBlendEnable, ZBufferEnable, ZBufferWriteEnable;
		public Color Ambient;
		public Blend SourceBlend, DestinationBlend;
		public float PointSize;
		public Cull CullMode;
	}

	public class Device : IDisposable
	{
		Control renderWindow;
		Surface renderTarget = new Surface(), depthStencilSurface;
		VertexBuffer[] streams = new VertexBuffer[16];
		BaseTexture[] textures = new BaseTexture[8];

		public readonly RenderStates RenderState = new RenderStates();
		public readonly Lights Lights = new Lights();
		public readonly Transforms Transform = new Transforms();
		public VertexFormats VertexFormat;
		public VertexDeclaration VertexDeclaration;
		public Material Material;
		public event EventHandler DeviceLost, DeviceReset;

		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
		{
			this.renderWindow = renderWindow;
			if (presentationParameters[0].EnableAutoDepthStencil)
				depthStencilSurface = new Surface();
			renderWindow.Resize += delegate
			{
				if (DeviceLost != null)
					DeviceLost(this, EventArgs.Empty);
				if (DeviceReset != null)
					DeviceReset(this, EventArgs.Empty);
			};
		}

		/// <summary>
		/// This stub has no setter and builds the viewport afresh from the window's client size on
		/// each read; Direct3D instead returns the viewport last set on the device.
		/// </summary>
		public Viewport Viewport
		{
			get
			{
				Viewport viewport = new Viewport();
				viewport.Width = renderWindow.ClientSize.Width;
				viewport.Height = renderWindow.ClientSize.Height;
				viewport.MaxZ = 1;
				return viewport;
			}
		}

		/// <summary>
		/// Throws when no depth buffer is bound, unless DirectXException.IgnoreExceptions is in force.
		/// </summary>
		public Surface DepthStencilSurface
		{
			get
			{
				if (depthStencilSurface == null && !DirectXException.IsExceptionIgnored)
					throw new DirectXException();
				return depthStencilSurface;
			}
			set { depthStencilSurface = value; }
		}

		public Surface GetRenderTarget(int renderTargetIndex)
		{
			return renderTarget;
		}

		public void SetRenderTarget(int renderTargetIndex, Surface renderTarget)
		{
			this.renderTarget = renderTarget;
		}

		public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes)
		{
			streams[streamNumber] = streamData;
		}

		public void SetTexture(int stage, BaseTexture texture)
		{
			textures[stage] = texture;
		}

		/// <summary>
		/// Clear, BeginScene, EndScene, Present and both draw calls do nothing in this stub, so no
		/// frame reaches the window, unlike Direct3D, where Present shows the drawn back buffer.
		/// </summary>
		public void Clear(ClearFlags flags, Color color, float zdepth, int stencil) { }
		public void BeginScene() { }
		public void EndScene() { }
		public void Present() { }
		public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }
		public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData) { }
		/// <summary>
		/// Dispose releases nothing in this stub, whereas Direct3D's frees the device.
		/// </summary>
		public void Dispose() { }
	}
}
