// Stand-in for the DirectX SDK's managed sample framework (Microsoft.Samples.DirectX.UtilityToolkit) and
// the HDR sample's sky box: the camera's matrices are computed for real, the sky box draws nothing.
// Names and signatures are the framework's; only the members this project calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
	public class DeviceEventArgs : EventArgs
	{
		public readonly Device Device;

		public DeviceEventArgs(Device device)
		{
			Device = device;
		}
	}

	/// <summary>
	/// Left-handed view and projection, as Direct3D uses them.
	/// </summary>
	public abstract class Camera
	{
		protected Matrix viewMatrix = Matrix.Identity, projMatrix = Matrix.Identity;

		public virtual void SetViewParameters(Vector3 eyePt, Vector3 lookAtPt)
		{
			viewMatrix = Matrix.LookAtLH(eyePt, lookAtPt, new Vector3(0, 1, 0));
		}

		public void SetProjectionParameters(float fieldOfView, float aspectRatio, float near, float far)
		{
			projMatrix = Matrix.PerspectiveFovLH(fieldOfView, aspectRatio, near, far);
		}

		public Matrix ViewMatrix
		{
			get { return viewMatrix; }
		}

		public Matrix ProjectionMatrix
		{
			get { return projMatrix; }
		}
	}

	public class FirstPersonCamera : Camera { }

	/// <summary>
	/// Plain stand-in for a renderer: draws nothing.
	/// </summary>
	public class SkyBox
	{
		public enum HdrEncodingMode { FP16, FP32 }

		public SkyBox(float size) { }

		public static Format HdrEncodingModeToFormat(HdrEncodingMode mode)
		{
			return mode == HdrEncodingMode.FP32 ? Format.A32B32G32R32F : Format.A16B16G16R16F;
		}

		public void OnCreateDevice(object sender, DeviceEventArgs e) { }

		public void Render(Matrix viewProjection) { }
	}

	public sealed class Utility
	{
		/// <summary>
		/// Looks in the working folder and its parents, and in a Media folder of each; throws when the file is in none.
		/// </summary>
		public static string FindMediaFile(string filename)
		{
			for (DirectoryInfo folder = new DirectoryInfo("."); folder != null; folder = folder.Parent)
			{
				foreach (string path in new string[] { Path.Combine(folder.FullName, filename), Path.Combine(Path.Combine(folder.FullName, "Media"), filename) })
					if (File.Exists(path))
						return path;
			}
			throw new FileNotFoundException("Could not find media file " + filename, filename);
		}
	}

	/// <summary>
	/// Keeps each resource it made by file name and hands it out again.
	/// </summary>
	public sealed class ResourceCache
	{
		static ResourceCache global = new ResourceCache();
		Dictionary<string, object> cache = new Dictionary<string, object>();

		public static ResourceCache GetGlobalInstance()
		{
			return global;
		}

		public CubeTexture CreateCubeTextureFromFileEx(Device device, string filename, int size, int mipLevels, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
		{
			if (!cache.ContainsKey(filename))
			{
				CubeTexture texture = new CubeTexture(device, size, mipLevels, usage, format, pool);
				texture.data = File.ReadAllBytes(filename);
				cache[filename] = texture;
			}
			return (CubeTexture)cache[filename];
		}

		public Effect CreateEffectFromFile(Device device, string filename, Macro[] defines, Include includeFile, ShaderFlags flags, EffectPool effectPool)
		{
			if (!cache.ContainsKey(filename))
				cache[filename] = new Effect(File.ReadAllText(filename));
			return (Effect)cache[filename];
		}
	}

	public sealed class NativeMethods
	{
		public enum WindowMessage : uint
		{
			LeftButtonDown = 0x0201,
			LeftButtonDoubleClick = 0x0203
		}

		/// <summary>
		/// The low 16 bits, signed, as a client x coordinate is packed.
		/// </summary>
		public static short LoWord(uint value)
		{
			return (short)(value & 0xffff);
		}

		/// <summary>
		/// The high 16 bits, signed, as a client y coordinate is packed.
		/// </summary>
		public static short HiWord(uint value)
		{
			return (short)(value >> 16);
		}
	}
}
