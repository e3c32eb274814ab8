/*
 * Runs the program in one window. The constructor makes a windowed Direct3D device with a 16-bit
 * depth buffer, builds the world on it with a first-person camera, and routes the device's lost
 * and reset events and the form's key presses to the world. A 20 ms timer then drives each frame:
 * it moves the world by the seconds since the last frame, then clears, draws and presents. Every
 * window message goes to the world before the form's own handling.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DirectX.Direct3D;
using Microsoft.Samples.DirectX.UtilityToolkit;

namespace GhostWorld
{
	/// <summary>
	/// The window of the GhostWorld: makes the device on itself and the world on the device, runs the
	/// frames, and hands the world its window messages and key presses.
	/// </summary>
	public class GhostWorldForm : Form
	{
		Device device;
		World world;
		Stopwatch clock = Stopwatch.StartNew();
		Timer timer = new Timer();

		public GhostWorldForm()
		{
			Text = "GhostWorld";
			ClientSize = new Size(800, 600);
			PresentParameters presentParams = new PresentParameters();
			presentParams.Windowed = true;
			presentParams.SwapEffect = SwapEffect.Discard;
			presentParams.EnableAutoDepthStencil = true;
			presentParams.AutoDepthStencilFormat = DepthFormat.D16;
			device = new Device(0, DeviceType.Hardware, this, CreateFlags.SoftwareVertexProcessing, presentParams);

			world = new World(device);
			world.Camera = new FirstPersonCamera();
			world.Camera.SetViewParameters(World.StartEyeAtPt, World.StartLookAtPt);
			SetProjection();
			world.OnCreateDevice(this, new DeviceEventArgs(device));
			device.DeviceLost += delegate { world.OnLostDevice(); };
			// The projection is rebuilt on reset so its aspect ratio follows the client size; 800
			// by 600, for example, gives 1.333.
			device.DeviceReset += delegate { SetProjection(); world.OnResetDevice(); };
			KeyDown += world.Actions.OnKeyDown;

			timer.Interval = 20;
			timer.Tick += delegate { RenderFrame(); };
			timer.Start();
		}

		void SetProjection()
		{
			world.Camera.SetProjectionParameters((float)Math.PI / 4, (float)ClientSize.Width / ClientSize.Height, 1.0f, 5000.0f);
		}

		void RenderFrame()
		{
			float elapsedTime = (float)clock.Elapsed.TotalSeconds;
			clock.Restart();
			world.Move(elapsedTime);
			device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, Color.Black, 1.0f, 0);
			device.BeginScene();
			world.OnFrameRender();
			device.EndScene();
			device.Present();
		}

		protected override void WndProc(ref Message m)
		{
			// Messages can arrive before the constructor assigns the world, hence the null check.
			if (null != world)
				world.MessageProc(m.HWnd, (NativeMethods.WindowMessage)m.Msg, m.WParam, m.LParam);
			base.WndProc(ref m);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new GhostWorldForm());
		}
	}
}
