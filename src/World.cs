using System;
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Microsoft.Samples.DirectX.UtilityToolkit;
using GhostWorld.DataModel;

namespace GhostWorld
{
	/// <summary>
	/// The GhostWorld
	/// </summary>
	public class World
	{
		private ElementContainer.WorldActions actions = new GhostWorld.ElementContainer.WorldActions();

		public static Microsoft.DirectX.Vector3 StartLookAtPt
		{
			get
			{
				return startLookAtPt;
			}
		}

		public static Microsoft.DirectX.Vector3 StartEyeAtPt
		{
			get
			{
				return startEyeAtPt;			
			}
		}

		public static World Singleton
		{
			get
			{
				return world;
			}
		}

		public GhostWorld.ElementContainer.WorldActions Actions
		{
			get
			{
				return actions;
			}
		}

		// Animation and rotation
		int numberCubes;

		// world
		private const int NumberItems = 1000000;
		private static World world;

		/// <summary>
		/// The device Used in the view
		/// </summary>
		Microsoft.DirectX.Direct3D.Device device = null;
		VertexBuffer floorGrid = null;

		Microsoft.Samples.DirectX.UtilityToolkit.Camera camera = null;
		Guid cameraGuid = new Guid();

		private const int EnvironmentMapSize = 256;
		CubeTexture[] currentCubeTexture;
		SkyBox skyBox = new SkyBox(50.0f);
		Surface depthCube = null;
		private CubeTexture[] cubeMapFloating = new CubeTexture[2];

		/// <summary>
		/// The collection of displayed object used for hit detection
		/// </summary>
		List<Element> renderList = new List<Element>();
		
		Dictionary<string, Group> groups = new Dictionary<string,Group>();

		readonly int worldWidth = (int)Math.Sqrt(NumberItems);

		bool pause = false;

		public Microsoft.Samples.DirectX.UtilityToolkit.Camera Camera
		{
			get
			{
				return camera;
			}
			set
			{
				camera = value;
			}
		}

		public Guid CameraGuid
		{
			get
			{
				return cameraGuid;
			}
			set
			{
				cameraGuid = value;
			}

		}
		
		Dictionary<string, Group> Groups
		{
			get
			{
				return groups;
			}
		}

		public Microsoft.DirectX.Direct3D.CubeTexture[] CurrentCubeTexture
		{
			get
			{
				return currentCubeTexture;
			}
		}

		public Microsoft.DirectX.Direct3D.Device Device
		{
			get
			{
				return device;
			}
		}

		public bool Pause
		{
			get
			{
				return pause;
			}
			set
			{
				pause = value;
			}
		}

		public World(Microsoft.DirectX.Direct3D.Device device)
		{
			// Sets the shared instance before Initialize runs, because ShapeFactory.Create reaches
			// the world through World.Singleton while the demo content and data hierarchy are
			// being built.
			world = this;
			Initialize(device);
		}
		/// <summary>
		/// Leaves Singleton, the device and the floor buffer unset; Render returns at once while
		/// the device is null.
		/// </summary>
		public World()
		{
		}

		public int Width
		{
			get
			{
				return worldWidth;
			}
		}

		/// <summary>
		/// Sets up the lights of the scene.
		/// </summary>
		private void InitializeLights(Microsoft.DirectX.Direct3D.Device device)
		{

			// Lighting stays off while the three lights are configured and is turned back on as
			// the last step.
			device.RenderState.Lighting	= false;

			// directional light for world
			device.Lights[0].Type = LightType.Directional;
			device.Lights[0].Direction = new Microsoft.DirectX.Vector3(0, 0, -1);
			Color c;
			c = Color.FromArgb(0x00808080);
			device.Lights[0].Diffuse = c;
			device.Lights[0].Ambient = c;
			device.Lights[0].Enabled = true;

			// Point light
			device.Lights[1].Type = Microsoft.DirectX.Direct3D.LightType.Point;
			device.Lights[1].Position = new Microsoft.DirectX.Vector3(500f, 500f, -500f);
			device.Lights[1].Attenuation0 = 0;
			// Linear attenuation only: at 100 units the intensity is 1 / (0.01 * 100) = 1, and at
			// 1000 units it falls to 0.1.
			device.Lights[1].Attenuation1 = 0.01f;
			device.Lights[1].Attenuation2 = 0;
			device.Lights[1].Range =5000f;
			c = Color.FromArgb(0x00101010);
			device.Lights[1].Diffuse = c;
			device.Lights[1].Ambient = c;
			device.Lights[1].Enabled = true;


			// Point light
			device.Lights[2].Type = Microsoft.DirectX.Direct3D.LightType.Point;
			device.Lights[2].Position = new Microsoft.DirectX.Vector3(50, 0, -50);
			device.Lights[2].Attenuation0 = 0;
			// A tenth of the first point light's falloff: 1 / (0.001 * 1000) = 1 at 1000 units,
			// and the light is cut off beyond 2000.
			device.Lights[2].Attenuation1 = 0.001f;
			device.Lights[2].Attenuation2 = 0;
			device.Lights[2].Range = 2000f;
			c = Color.FromArgb(0x00080808);
			device.Lights[2].Diffuse = c;
			device.Lights[2].Ambient = c;
			device.Lights[2].Enabled = true;

			// set an ambiant level
			device.RenderState.Ambient = Color.FromArgb(0x00010101);
			
			device.RenderState.Lighting	= true;
		}

		/// <summary>
		/// Initializes the display.
		/// </summary>
		/// <param name="device">The Direct3D device.</param>
		private void Initialize(Microsoft.DirectX.Direct3D.Device device)
		{
			this.device = device;

			// Group1 keeps the default colours. Group2 is offset to (100, 0, -100) so the two
			// layouts do not overlap.
			groups["group1"] = new Group(this);
			groups["group1"].Position = new Microsoft.DirectX.Vector3(0,0,0);
			groups["group1"].LayoutCurve = LayoutManager.StraightLine;
			
			groups["group2"] = new Group(this);
			groups["group2"].Color = Color.Aqua;
			groups["group2"].SelectedColor = Color.BlanchedAlmond;
			groups["group2"].Position = new Microsoft.DirectX.Vector3(100,0,-100);
			groups["group2"].LayoutCurve = LayoutManager.VerticalCircleY;

			// Standard alpha blending, result = src * a + dst * (1 - a). The floor vertices rely
			// on it because they carry alpha 128, so they draw about half transparent.
			device.RenderState.SourceBlend = Blend.SourceAlpha;
			device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
			device.RenderState.AlphaBlendEnable = true;

			// Creates the floor buffer and loads media for elements already in ModelSpace. It has
			// to come before InitializeCameraElement, because Insert calls LoadFromFile and that
			// needs the device field set here.
			LoadFromFile(device);
			InitializeCameraElement(device);

			InitializeLights(device);
			InitializeDemoContent();
		}

		private void InitializeCameraElement(Microsoft.DirectX.Direct3D.Device device)
		{
			Element e = new CameraElement(this);
			e.Position = new Vector3(0, 0, 0);

			// The trajectory is marked complete as soon as it is made, so the camera element
			// starts with no path left to follow.
			e.Moving = MovingStrategies.MoveAlongTrajectory;

			e.Trajectory = new Trajectory();
			e.Trajectory.Complete = true;

			// Keeps the Guid of the camera's Instance so the camera element can be found later in
			// ModelSpace.
			cameraGuid = ((Instance)e.Tag).Guid;
			this.Insert(e);
		}
		private void InitializeDemoContent()
		{
			// Displayed the data model in the ModelSpace
			InitializeDisplayHierarchy();

			// A missing Startup.xaml is skipped without error. A file that fails to load is logged
			// and ignored, so startup goes on with only the hierarchy and the markers.
			string inputFilePath = Media.GetMediaFilePath("Startup.xaml");
			if (File.Exists(inputFilePath))
			{
				try 
				{
					GhostWorld.DataModel.ModelSpace.Instance.Load(this, inputFilePath);
				}
				catch (Exception) 
				{
					Debug.WriteLine("No content, no cry");
				}
			}

			// point layout markers - only show a viable range
			Text text = new Text(this, string.Format("{0}",new Microsoft.DirectX.Vector3(0, 0, 0)));
			text.Position = new Microsoft.DirectX.Vector3(0,0,0);
			text.FontSize = 16;
			text.Scale = Matrix.Scaling( 30, 30, 30 );
			text.Rotation = Matrix.Identity * Matrix.RotationZ((float)-Math.PI/2.0f);
			Insert(text);

			// point layout markers - only show a viable range
			text = new Text(this, string.Format("{0}",new Microsoft.DirectX.Vector3(1000, 0, 0)));
			text.Position = new Microsoft.DirectX.Vector3(1000,0,0);
			text.FontSize = 16;
			text.Scale = Matrix.Scaling( 30, 30, 30 );
			text.Rotation = Matrix.Identity * Matrix.RotationZ((float)-Math.PI/2.0f);
			Insert(text);
			// point layout markers - only show a viable range
			text = new Text(this, string.Format("{0}",new Microsoft.DirectX.Vector3(0, 0, -1000)));
			text.Position = new Microsoft.DirectX.Vector3(0,0,-1000);
			text.FontSize = 16;
			text.Scale = Matrix.Scaling( 30, 30, 30 );
			text.Rotation = Matrix.Identity * Matrix.RotationZ((float)-Math.PI/2.0f);
			Insert(text);
			// point layout markers - only show a viable range
			text = new Text(this, string.Format("{0}",new Microsoft.DirectX.Vector3(1000, 0, -1000)));
			text.Position = new Microsoft.DirectX.Vector3(1000,0,-1000);
			text.FontSize = 16;
			text.Scale = Matrix.Scaling( 30, 30, 30 );
			text.Rotation = Matrix.Identity * Matrix.RotationZ((float)-Math.PI/2.0f);
			Insert(text);
		}

		private void AddWindowsSnapshots()
		{
			Vector3 current = new Vector3();
			ElementBase.Windows windows = new GhostWorld.ElementBase.Windows();

			foreach(ElementBase.Window window in windows)
			{
				Instance i = new Instance("WindowSnapshot", window.Title);
				// Create also inserts the snapshot into the world, so nothing more is needed here
				// to show it.
				WindowSnapshot s = (WindowSnapshot)ShapeFactory.Create(i);
				s.HWnd = window.hWnd;
				// Copies the vector so that advancing current does not move snapshots already
				// placed; each window is offset by (50, 20, -50) from the previous one.
				s.Position = new Vector3(current.X, current.Y, current.Z);

				current.X+=50;
				current.Y+=20;
				current.Z-=50;
			}
		}

		private void InitializeDisplayHierarchy()
		{
			DataSource hierarchy = new DataSource();
			// Each Create call registers a view for the instance and inserts it, so the hierarchy
			// becomes visible through that side effect alone.
			foreach(Instance i in hierarchy)
			{
				ShapeFactory.Create(i);
			}
		}
		/// <summary>Is called when the backbuffer is created. This creates the VertexBuffer</summary>
		private void OnVertexBufferCreate(object sender, EventArgs e)
		{
			VertexBuffer vb = (VertexBuffer)sender;

			// Size the floor to the world
			float size = 1.0f * worldWidth;

			// total items 
			int numItems = 4;
			
			// Allocate memory for the vertice
			CustomVertex.PositionColored[] vertices = new CustomVertex.PositionColored[2*numItems];

			// polygon's
			vertices[0].Position = new Vector3(0, 0, 0);
			vertices[0].Color = Color.FromArgb(128,Color.Magenta).ToArgb();
			vertices[1].Position = new Vector3(size, 0, 0);
			vertices[1].Color = Color.FromArgb(128,Color.Aquamarine).ToArgb();
			vertices[2].Position = new Vector3(size, 0, -size);
			vertices[2].Color = Color.FromArgb(128,Color.Orange).ToArgb();

			//	2		//	3
			//  
			//	0		//	1
			vertices[3].Position = new Vector3(0, 0, 0);
			vertices[3].Color = Color.FromArgb(128,Color.Magenta).ToArgb();
			vertices[4].Position = new Vector3(0, 0, 0);
			vertices[4].Color = Color.FromArgb(128,Color.Magenta).ToArgb();
			vertices[5].Position = new Vector3(size, 0, -size);
			vertices[5].Color = Color.FromArgb(128,Color.Orange).ToArgb();
			vertices[6].Position = new Vector3(0, 0, -size);
			vertices[6].Color = Color.FromArgb(128,Color.Turquoise).ToArgb();
			vertices[7].Position = new Vector3(0, 0, 0);
			vertices[7].Color = Color.FromArgb(128,Color.Magenta).ToArgb();

			// Now copy the chunk of memory to the vertexbuffer
			vb.SetData(vertices, 0, LockFlags.None);
		}
		private void OnVertexBufferDispose(object sender, EventArgs e)
		{
		}

		private void DrawGrid(Microsoft.DirectX.Direct3D.Device device, Microsoft.DirectX.Direct3D.VertexBuffer floorGrid, int width)
		{
			// Resets the world transform so the floor is not drawn with the last element's matrix.
			device.Transform.World = Matrix.Scaling(1.0f,1.0f,1.0f);
			device.VertexFormat = CustomVertex.PositionColored.Format;
			device.SetStreamSource(0, floorGrid, 0);

			device.RenderState.PointSize = 10.0f;
			// The floor uses per-vertex colours, so lighting is switched off while it draws and
			// switched back on afterwards for the elements.
			device.RenderState.Lighting = false;
			device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 6);
			device.RenderState.Lighting = true;
		}

		/// <summary>
		/// Loads from file.
		/// </summary>
		/// <param name="device">The device.</param>
		public void LoadFromFile(Microsoft.DirectX.Direct3D.Device device)
		{
			this.device = device;

			// gen my own floor plan
			floorGrid = new VertexBuffer(typeof(CustomVertex.PositionColored), NumberItems, device, Usage.Dynamic | Usage.WriteOnly, CustomVertex.PositionColored.Format, Pool.Default);

			floorGrid.Created += new EventHandler(OnVertexBufferCreate);
			floorGrid.Disposing += new EventHandler(OnVertexBufferDispose);
			OnVertexBufferCreate(floorGrid, null);

			foreach(Instance child in ModelSpace.Instance)
			{
				Element element = child.View as Element;
				if (null != element)
				{
					element.LoadFromFile(device);
				}
			}
		}

		/// <summary>
		/// RestoreDeviceSpecificObjects
		/// </summary>
		public void OnCreateDevice(object sender, Microsoft.Samples.DirectX.UtilityToolkit.DeviceEventArgs e)
		{
			skyBox.OnCreateDevice(sender, e);

			// try to load the floating point cube maps since it provides better specular reflections ...
			try  
			{
				string fileName = Media.GetMediaFilePath("uffizi_cross.dds");

				// The FP32 cube map is loaded only into slot 0. When this succeeds, slot 1 stays
				// null.
				cubeMapFloating[0] = Microsoft.Samples.DirectX.UtilityToolkit.ResourceCache.GetGlobalInstance().CreateCubeTextureFromFileEx(device, fileName, 0, 1, 0, SkyBox.HdrEncodingModeToFormat(SkyBox.HdrEncodingMode.FP32), Pool.Managed, Filter.None, Filter.None, 0);

			}
			catch
			{
				// ... and falling back to a lower precision textures if hardware support is unavailable
				cubeMapFloating[0] = new CubeTexture(e.Device, EnvironmentMapSize, 1, 
					Usage.RenderTarget, Format.G16R16F, Pool.Default);
				cubeMapFloating[1] = new CubeTexture(e.Device, EnvironmentMapSize, 1, 
					Usage.RenderTarget, Format.G16R16F, Pool.Default);
			}

			// Both slots are copied, so a null slot 1 from the successful load path is copied as
			// well.
			currentCubeTexture = new CubeTexture[2];
			for( int i = 0; i < 2; ++i )
				currentCubeTexture[i] = cubeMapFloating[i];
		}

		// lost device
		public void OnLostDevice()
		{
			// released on lost device
			if (null != floorGrid)
			{
				// Set to null so the next LoadFromFile creates a fresh buffer and Render never
				// uses a disposed one.
				floorGrid.Dispose();
				floorGrid	= null;
			}
			// The fallback render targets (slot 1 is set only then) live in the default pool and
			// must be released before the device can be reset.
			if (null != cubeMapFloating[1])
			{
				for( int i = 0; i < 2; ++i )
				{
					cubeMapFloating[i].Dispose();
					cubeMapFloating[i] = null;
				}
			}

			foreach(Instance child in ModelSpace.Instance)
			{
				Element element = child.View as Element;
				if (null != element)
				{
					element.OnLostDevice();
				}
			}
		}

		// reset device
		public void OnResetDevice()
		{
			// Recreates the floor buffer and reloads every element's media, undoing what
			// OnLostDevice released.
			LoadFromFile(device);

			// remake the fallback render targets that OnLostDevice released
			if (null == cubeMapFloating[0])
			{
				for( int i = 0; i < 2; ++i )
					cubeMapFloating[i] = new CubeTexture(device, EnvironmentMapSize, 1, 
						Usage.RenderTarget, Format.G16R16F, Pool.Default);
			}
			// reset the cube maps
			currentCubeTexture = new CubeTexture[2];
			for( int i = 0; i < 2; ++i )
				currentCubeTexture[i] = cubeMapFloating[i];
		}

		/// <summary>
		/// Moves the camera.
		/// </summary>
		/// <param name="elapsedTime">The elapsed time.</param>
		private void MoveCamera(float elapsedTime)
		{
			// relationship is the position is where the camera is,
			// then is directed to where the lookat is located in world space.
			// in the down position

			Vector3 vLookatPt	= new Vector3(50, 50, -50);

			Vector3 pos = LayoutManager.CameraTrajectory(elapsedTime);

			Camera.SetViewParameters(pos, vLookatPt);
		}

		/// <summary>
		/// Move the world and display.
		/// </summary>
		/// <param name="elapsedTime">The elapsed time.</param>
		public void Move(float elapsedTime)
		{
			// Time accumulates in a static field shared by every World instance.
			time += elapsedTime;

			foreach(Instance child in ModelSpace.Instance)
			{
				child.Move(elapsedTime);
			}
		}

		private void RenderSceneIntoCubeMap()
		{
			Matrix mtxProj;
			mtxProj = Matrix.PerspectiveFovLH((float)Math.PI * 0.5f, 1.0f, 0.01f, 100.0f );
			Matrix mtxView = camera.ViewMatrix;
			// set view matrix to the center of cube

			mtxView.M41 = mtxView.M42 = mtxView.M43 = 0.0f;
			Surface surfOldRenderTarget = device.GetRenderTarget(0);
			try
			{
				// store current

				Surface prevDS = null;
				// Reading DepthStencilSurface can throw when no depth buffer is bound, so
				// exceptions are suppressed just for that read and a null result is allowed.
				DirectXException.IgnoreExceptions();
				prevDS = device.DepthStencilSurface;
				DirectXException.EnableExceptions();
				// The depth-stencil surface is swapped to depthCube and then straight back, and
				// the previous surface and render target are disposed. The old render target is
				// disposed in finally even if restoring it throws.
				if( prevDS != null )
					device.DepthStencilSurface = depthCube;

				// restore
				if( prevDS != null )
				{
					device.DepthStencilSurface = prevDS;
					prevDS.Dispose();
				}

				// restore state
				device.SetRenderTarget( 0, surfOldRenderTarget );
			}
			finally
			{
				if( surfOldRenderTarget != null )
					surfOldRenderTarget.Dispose();
			}
		}

		// render
		private void Render()
		{
			// if we are out of a device there is nothing to render
			if ( device == null )
				return;

			// While paused nothing is drawn, not even the skybox; Move is independent and keeps
			// advancing.
			if (pause)
				return;

			// Disable ZBuffer for rendering skybox endless
			device.RenderState.ZBufferEnable = false;

			// The identity factor changes nothing; the skybox receives view * projection.
			Matrix mtxViewProj = Matrix.Identity * Camera.ViewMatrix*Camera.ProjectionMatrix;
			skyBox.Render(mtxViewProj);

			// Enable ZBuffer for normal rendingering
			device.RenderState.ZBufferEnable = true;
			device.RenderState.ZBufferWriteEnable = true;

			DrawGrid(device, floorGrid, worldWidth);

			foreach(Instance child in ModelSpace.Instance)
			{
				Element current = child.View as Element;
				if (null != current)
				{
					current.Render(device);
				}
			}
		}

		/// <summary>
		/// Called when frame is rendering
		/// </summary>
		public void OnFrameRender()
		{
			// render the cube map as the backdrop
			RenderSceneIntoCubeMap();
			Render();
		}

		public bool MessageProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam) 
		{
			if (msg == Microsoft.Samples.DirectX.UtilityToolkit.NativeMethods.WindowMessage.LeftButtonDown
				|| msg == Microsoft.Samples.DirectX.UtilityToolkit.NativeMethods.WindowMessage.LeftButtonDoubleClick)
			{
				// copy the collection
				Instance[] renderedSnapShot = new Instance[ModelSpace.Instance.Count];
				ModelSpace.Instance.CopyTo(renderedSnapShot,0);

				foreach(Instance i in renderedSnapShot)
				{
					Element element = i.View as Element;
					if (null != element)
					{
						element.MessageProc(hWnd, msg, wParam, lParam);
					}
				}
			}
			// Always returns false, so the message is never marked as handled and the framework
			// goes on processing it.
			return false;
		}

		/// <summary>
		/// Shared random number generator
		/// </summary>
		protected static Random random = new Random();

		// relative elapsed time
		private static float time = 0f;
		static readonly Vector3 startLookAtPt = new Vector3( 10.0f, 10.0f, 0.0f );
		static readonly Vector3 startEyeAtPt = new Vector3( 10.0f, 10.0f, 50.0f );

		/// <summary>
		/// Connect the last two selected objects with a connector
		/// </summary>
		public void ConnectSelected()
		{
			Debug.WriteLine("--------------Connect start-------------------");
			// broke out
			Element b = null;
			// Only the first two selected elements in ModelSpace order are linked. The first is
			// deselected even when no second one is found, and any selection after the pair is
			// left as it is.
			bool first = false;
			// check to see if anything is selected
			foreach(Instance child in ModelSpace.Instance)
			{
				Element element = child.View as Element;
				// if we have something selected?
				if (null != element)
				{
					if (element.Selected)
					{
						if (false == first)
						{
							b = element;
							first = true;
							element.Selected = false;
							Debug.WriteLine("Begin:"+b.ToString());
						}
						else
						{
							// Create inserts the connector into ModelSpace while the loop is still
							// enumerating it. The break right after stops the loop before it
							// continues over the changed collection.
							Instance parameters = new Instance("Connector", "someConnector");
							Connector connector = (Connector)ShapeFactory.Create(parameters);
							connector.Beginning = b;
							connector.End = element;
							connector.Position = b.Position;
							connector.EndPosition = element.Position;
							//add relationship between says the twain has met for now

							((Instance)b.Tag).Relationships.Add(child);
							child.Relationships.Add((Instance)b.Tag);

							element.Selected = false;
							Debug.WriteLine("End:"+element.Position.ToString());
							break;
						}
					}
				}
			}
			Debug.WriteLine("--------------Connect end-------------------");
		}

		public void DeselectAll()
		{
			// check to see if anything is selected
			foreach(Instance child in ModelSpace.Instance)
			{
				Element element = child.View as Element;
				// if we have something selected?
				if (null != element)
				{
					element.Selected = false;
				}
			}
		}
		public void Insert(Element thing)
		{
			// matching tag!
			ModelSpace.Instance.Add(thing.Tag as Instance);
			((Instance)thing.Tag).View = thing;
			renderList.Add(thing);
			// load the media of the element
			thing.LoadFromFile(device);

		}

		internal void Save()
		{
			ModelSpace.Instance.Save();
		}

		internal void Load()
		{
			try 
			{
				// Load failures are logged and swallowed, and the current content stays as it was.
				ModelSpace.Instance.Load(this, Media.GetMediaFilePath("Content.xaml"));
			}
			catch (Exception) 
			{
				Debug.WriteLine("No content, no cry");
			}
		}
	}
}
