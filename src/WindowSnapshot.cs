using System;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.Samples.DirectX.UtilityToolkit;

namespace GhostWorld
{
    /// <summary>
    /// Pane that draws a picture of the window in HWnd on a 150 x 100 rectangle, using the
    /// TextOnGlass effect with a cube-map reflection.
    /// </summary>
    public class WindowSnapshot : Element
    {
        const int MaxNumberLights = 3;
        /// <summary>
        /// An effect that cannot be cloned uses less memory.
        /// </summary>
        ShaderFlags shaderFlags = ShaderFlags.NotCloneable;

        Effect effect = null;

        // Vectors to define corners of rect, upper left and lower right corners
        Vector3 rectangleUpperLeft = new Vector3(0, 100, 0);
        /// <summary>
        /// The rectangle is 150 wide and 100 tall in the z = 0 plane, running toward negative X.
        /// </summary>
        Vector3 rectangleLowerRight = new Vector3(-150, 0, 0);

        VertexDeclaration vd;
        VertexBuffer vertexBuffer;		//our rectangle to apply texture to
        CubeTexture cubeTexture;
        DynamicTexture dt;

        IntPtr hWnd;
        System.Drawing.Image img;
        Texture texture;

        string label;

        public IntPtr HWnd
        {
            get
            {
                return hWnd;
            }
            set
            {
                hWnd = value;
            }
        }
        void InitializeShaders()
        {
            // Define DECLARATIONS
            VertexElement[] elements = new VertexElement[]
			{
				new VertexElement(0, 0,  DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.Position, 0),
				new VertexElement(0,12,  DeclarationType.Float2, DeclarationMethod.Default, DeclarationUsage.TextureCoordinate, 0),
				VertexElement.VertexDeclarationEnd
			};

            // Position is three floats (12 bytes) at offset 0 and the texture coordinate starts at
            // offset 12. This matches PositionTextured.
            vd = new VertexDeclaration(World.Device, elements);

            // Load the CUBE TEXTURE
            string cubeTextureName = Media.GetMediaFilePath(@"uffizi_cross.dds");
            // The arguments are: size 0 keeps the file's size, one mip level, no usage, FP32
            // format, no filtering and no color key.
            cubeTexture = ResourceCache.GetGlobalInstance().CreateCubeTextureFromFileEx(
                World.Device,
                cubeTextureName,
                0,
                1,
                0,
                SkyBox.HdrEncodingModeToFormat(SkyBox.HdrEncodingMode.FP32),
                Pool.Managed,
                Filter.None,
                Filter.None,
                0);
        }

        void Initialize()
        {

            CreateVertexBuffer();

            String file = Utility.FindMediaFile("TextOnGlass.fx");
            //Load it.  We don't use a pool.
            effect = ResourceCache.GetGlobalInstance().CreateEffectFromFile(World.Device, file, null, null,
                 shaderFlags, null);
            if (effect == null)
            {
                throw new ApplicationException("Effect TextOnGlass.fx load failed");
            }
            // Set technique
            effect.Technique = "TextOnGlass";

            InitializeShaders();
            dt = new DynamicTexture(this.World.Device, "Initial label");

        }
        public WindowSnapshot(World world) : base(world)
        {
            Initialize();
        }

        public System.Drawing.Image CaptureOneWindow(IntPtr handle)
        {
            // The window DC includes the non-client area, which matches the size from
            // GetWindowRect. For example, left 100 and right 900 give a width of 800.
            IntPtr desktopDC = User32.GetWindowDC(handle);
            User32.RECT rect = new User32.RECT();

            User32.GetWindowRect(handle, ref rect);                     // Get the size/location of the window
            int width  = rect.right - rect.left;                        // Get width of window
            int height = rect.bottom - rect.top;                        // Get height of window
            IntPtr desktop = GDI32.CreateCompatibleDC(desktopDC);			// Create one that is compatible with desktopDC
            IntPtr desktopBMP = GDI32.CreateCompatibleBitmap(desktopDC,			// Create second
                width,
                height
            );

            IntPtr original = GDI32.SelectObject(desktop, desktopBMP);		// Select the second into the first one and store the overwritten one

            /////////////////////////////////////////////////////////////////
            // We use the following method to actually "paint" one DC to   //
            // another; destination first, then size, then source and      //
            // and source XY. The last parameter specifies the operation   //
            // We can use this to invert, add colors. Refer to the         //
            // resource kit for the many ROP's possible.                   //
            /////////////////////////////////////////////////////////////////
            GDI32.BitBlt(desktop,
                0,                                                          // Top Left.x of the destination DC
                0,                                                          // Top Left.y of the destination DC
                width,                                                      // Width of the destination DC
                height,                                                     // Height of the destination DC
                desktopDC,                                                  // Source DC
                0,                                                          // Top Left.x on the source DC
                0,                                                          // Top Left.y on the source DC
                0x00CC0020);                                                // ROP - straight copy (SRCCOPY)

            // The bitmap must be deselected before the DC is deleted.
            GDI32.SelectObject(desktop, original);                          // Re-select the initial DC into this one

            GDI32.DeleteDC(desktop);                                        // Delete our DC

            User32.ReleaseDC(handle, desktopDC);

            // FromHbitmap makes its own copy, so the GDI bitmap can be deleted right after.
            System.Drawing.Image tempImage = System.Drawing.Image.FromHbitmap(desktopBMP);  // Remember the intial image? Convert the second bitmap to that ,,,

            GDI32.DeleteObject(desktopBMP);                                 // We don't need that anymore

            return tempImage;
        }

        public System.Drawing.Image PrintOneWindow(IntPtr handle)
        {
            IntPtr desktopDC = User32.GetWindowDC(handle);
            User32.RECT rect = new User32.RECT();

            User32.GetWindowRect(handle, ref rect);                     // Get the size/location of the window
            int width = rect.right - rect.left;                        // Get width of window
            int height = rect.bottom - rect.top;                        // Get height of window
            IntPtr desktop = GDI32.CreateCompatibleDC(desktopDC);			// Create one that is compatible with desktopDC
            IntPtr desktopBMP = GDI32.CreateCompatibleBitmap(desktopDC,	width, height);	// Create second
            IntPtr original = GDI32.SelectObject(desktop, desktopBMP);		// Select the second into the first one and store the overwritten one
            // PrintWindow has the window draw itself into the memory DC, so covered parts come out
            // too. BitBlt in CaptureOneWindow copies only what is visible on screen.
            User32.PrintWindow(handle, desktop, IntPtr.Zero);
            GDI32.SelectObject(desktop, original);                          // Re-select the initial DC into this one
            GDI32.DeleteDC(desktop);                                        // Delete our DC
            User32.ReleaseDC(handle, desktopDC);
            System.Drawing.Image tempImage = System.Drawing.Image.FromHbitmap(desktopBMP);  // Remember the intial image? Convert the second bitmap to that ,,,

            GDI32.DeleteObject(desktopBMP);                                 // We don't need that anymore

            return tempImage;
        }

        void OnCreateVertexBuffer(object sender, EventArgs e)
        {
            VertexBuffer buffer = (VertexBuffer)sender;
            // Fill the vertex buffer.  We are setting the tu and tv texture
            // coordinates, which range from 0.0 to 1.0
            int i;
            // The strip order 0..3 runs lower-right, upper-right, lower-left, upper-left, giving
            // triangles (0,1,2) and (1,2,3). Tv is 0 at the top because bitmap rows run top-down.
            CustomVertex.PositionTextured[] verts = (CustomVertex.PositionTextured[])buffer.Lock(0, 0);
            //tri 2 
            i = 3;
            verts[i].X = rectangleUpperLeft.X;
            verts[i].Y = rectangleUpperLeft.Y;
            verts[i].Z = rectangleUpperLeft.Z;
            verts[i].Tu = 0.0f;
            verts[i].Tv = 0.0f;

            i = 2;
            verts[i].X = rectangleUpperLeft.X;
            verts[i].Y = rectangleLowerRight.Y;
            verts[i].Z = rectangleUpperLeft.Z;
            verts[i].Tu = 0.0f;
            verts[i].Tv = 1.0f;

            i = 1;
            verts[i].X = rectangleLowerRight.X;
            verts[i].Y = rectangleUpperLeft.Y;
            verts[i].Z = rectangleLowerRight.Z;
            verts[i].Tu = 1.0f;
            verts[i].Tv = 0.0f;

            i = 0;
            verts[i].X = rectangleLowerRight.X;
            verts[i].Y = rectangleLowerRight.Y;
            verts[i].Z = rectangleLowerRight.Z;
            verts[i].Tu = 1.0f;
            verts[i].Tv = 1.0f;
            buffer.SetData(verts, 0, 0);
            buffer.Unlock();
        }

        void CreateVertexBuffer()
        {
            vertexBuffer = new VertexBuffer(typeof(CustomVertex.PositionTextured),
                4,
                World.Device,
                Usage.Dynamic,
                CustomVertex.PositionTextured.Format,
                Pool.Default);
            // Default-pool contents are lost when the device resets. Created refills the buffer
            // when it is recreated, and the direct call below fills it now because creation has
            // already happened.
            vertexBuffer.Created += new EventHandler(OnCreateVertexBuffer);
            OnCreateVertexBuffer(vertexBuffer, null);
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
                if (dt != null)
                {
                    // The old texture is disposed before it is replaced, so its device memory is
                    // not held twice.
                    dt.Dispose();
                }
                dt = new DynamicTexture(this.World.Device, value);
            }
        }
        public override void LoadFromFile(Device device)
        {
            base.LoadFromFile(device);
            // Remakes the default-pool buffer that OnLostDevice released.
            if (null == vertexBuffer)
                CreateVertexBuffer();
        }
        public override void OnLostDevice()
        {
            base.OnLostDevice ();
            // Default-pool resources must be released before the device can be reset.
            if( null != vertexBuffer )
            {
                vertexBuffer.Dispose();
                vertexBuffer = null;
            }
        }
        public override bool MessageProc(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            // The base result is ignored and the message is always reported as handled.
            base.MessageProc (hWnd, msg, wParam, lParam);

            return true;
        }
        public override bool Clicked(int x, int y)
        {
            if (World == null
                || null == World.Device)
                return false;

            Vector3 vPickRayOrig;
            Vector3 vPickRayDir;
            GetSightRay(x, y, out vPickRayOrig, out vPickRayDir);

            // Vectors to define corners of rect, upper left and lower, in world space
            Vector3 a = rectangleUpperLeft;
            Vector3 b = new Vector3(rectangleLowerRight.X, rectangleUpperLeft.Y, rectangleLowerRight.Z);
            Vector3 c = rectangleLowerRight;

            IntersectInformation hitA;
            // The rectangle is tested as two triangles sharing the diagonal a-c. This one uses the
            // upper-right corner as b.
            bool hitNE = Geometry.IntersectTri(a, b, c, vPickRayOrig, vPickRayDir, out hitA);

            // The second triangle uses the lower-left corner, so together the two cover the whole
            // rectangle.
            b = new Vector3(rectangleUpperLeft.X, rectangleLowerRight.Y, rectangleUpperLeft.Z);

            // Normally we would use a different vector for the barycentric coordinates, but
            // for this sample we can just reuse IntersectInformation hitA again
            bool hitSW = Geometry.IntersectTri(a, b, c, vPickRayOrig, vPickRayDir, out hitA);
            // XOR toggles the selection: a hit flips it and a miss leaves it as it was. The return
            // value is the new selection state, so a click that deselects returns false.
            selected ^= (hitNE | hitSW);
            return selected;
        }

        public override void Render(Device device)
        {
            Camera camera = World.Camera;

            device.VertexDeclaration = vd;

            // World and camera matrix
            Matrix m = Transform(device);
            // The highlight is 0.7 when selected and 0.1 otherwise.
            float highlight = selected ? 0.7f : 0.1f;
            effect.SetValue("highlight", highlight);
            // Row-vector order: world, then view, then projection.
            effect.SetValue("worldViewProjection", m * camera.ViewMatrix * camera.ProjectionMatrix);
            // The window is captured only on the first Render. After that the texture is reused
            // for every frame, and a later change of HWnd does not capture again.
            if (null == texture)
            {
                img = CaptureOneWindow(hWnd);
                // FromHbitmap returns a Bitmap, so the cast holds.
                texture = Texture.FromBitmap(device, (System.Drawing.Bitmap)img, Usage.None, Pool.Managed);
            }
            effect.SetValue("g_cubeMapTexture", cubeTexture);
            effect.SetValue("g_LabelTexture", texture) ;
            // Render the vertex buffer contents
            int numPasses = effect.Begin(0);
            for (int iPass = 0; iPass < numPasses; iPass++)
            {
                effect.BeginPass(iPass);

                device.SetStreamSource(0, vertexBuffer, 0);
                // Culling is off so the pane shows from both sides.
                World.Device.RenderState.CullMode = Cull.None;

                // Four vertices give two triangles in the strip.
                device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);

                // The stream is unbound so the buffer is not left attached to the device.
                device.SetStreamSource(0, null, 0);
                effect.EndPass();
            }
            effect.End();
        }
    }
}
