// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX): vector and matrix math, done for real,
// with the names and signatures of the real library and only the members this project calls.
using System;

namespace Microsoft.DirectX
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float valueX, float valueY, float valueZ)
		{
			X = valueX; Y = valueY; Z = valueZ;
		}

		public static Vector3 operator +(Vector3 left, Vector3 right)
		{
			return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
		}

		public static Vector3 operator -(Vector3 left, Vector3 right)
		{
			return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
		}

		public static Vector3 operator *(Vector3 left, float right)
		{
			return new Vector3(left.X * right, left.Y * right, left.Z * right);
		}

		public static float Dot(Vector3 left, Vector3 right)
		{
			return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
		}

		public static Vector3 Cross(Vector3 left, Vector3 right)
		{
			return new Vector3(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
		}

		public float Length()
		{
			return (float)Math.Sqrt(Dot(this, this));
		}

		public void Scale(float scalingFactor)
		{
			this = this * scalingFactor;
		}

		public void Normalize()
		{
			float length = Length();
			if (length > 0)
				Scale(1 / length);
		}

		public override string ToString()
		{
			return string.Format("X: {0} Y: {1} Z: {2}", X, Y, Z);
		}
	}

	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix Identity
		{
			get { return Scaling(1, 1, 1); }
		}

		float[,] ToArray()
		{
			return new float[,] { { M11, M12, M13, M14 }, { M21, M22, M23, M24 }, { M31, M32, M33, M34 }, { M41, M42, M43, M44 } };
		}

		static Matrix FromArray(float[,] m)
		{
			Matrix r = new Matrix();
			r.M11 = m[0, 0]; r.M12 = m[0, 1]; r.M13 = m[0, 2]; r.M14 = m[0, 3];
			r.M21 = m[1, 0]; r.M22 = m[1, 1]; r.M23 = m[1, 2]; r.M24 = m[1, 3];
			r.M31 = m[2, 0]; r.M32 = m[2, 1]; r.M33 = m[2, 2]; r.M34 = m[2, 3];
			r.M41 = m[3, 0]; r.M42 = m[3, 1]; r.M43 = m[3, 2]; r.M44 = m[3, 3];
			return r;
		}

		public static Matrix operator *(Matrix left, Matrix right)
		{
			float[,] a = left.ToArray(), b = right.ToArray(), r = new float[4, 4];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						r[i, j] += a[i, k] * b[k, j];
			return FromArray(r);
		}

		public static Matrix Scaling(float x, float y, float z)
		{
			Matrix r = new Matrix();
			r.M11 = x; r.M22 = y; r.M33 = z; r.M44 = 1;
			return r;
		}

		public static Matrix Translation(Vector3 v)
		{
			Matrix r = Identity;
			r.M41 = v.X; r.M42 = v.Y; r.M43 = v.Z;
			return r;
		}

		public static Matrix RotationZ(float angle)
		{
			Matrix r = Identity;
			r.M11 = r.M22 = (float)Math.Cos(angle);
			r.M12 = (float)Math.Sin(angle);
			r.M21 = -r.M12;
			return r;
		}

		public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
		{
			Matrix r = new Matrix();
			r.M22 = 1 / (float)Math.Tan(fieldOfViewY / 2);
			r.M11 = r.M22 / aspectRatio;
			r.M33 = zfarPlane / (zfarPlane - znearPlane);
			r.M34 = 1;
			r.M43 = -znearPlane * r.M33;
			return r;
		}

		public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
		{
			Vector3 z = cameraTarget - cameraPosition;
			z.Normalize();
			Vector3 x = Vector3.Cross(cameraUpVector, z);
			x.Normalize();
			Vector3 y = Vector3.Cross(z, x);
			Matrix r = Identity;
			r.M11 = x.X; r.M21 = x.Y; r.M31 = x.Z; r.M41 = -Vector3.Dot(x, cameraPosition);
			r.M12 = y.X; r.M22 = y.Y; r.M32 = y.Z; r.M42 = -Vector3.Dot(y, cameraPosition);
			r.M13 = z.X; r.M23 = z.Y; r.M33 = z.Z; r.M43 = -Vector3.Dot(z, cameraPosition);
			return r;
		}

		/// <summary>
		/// Gauss-Jordan elimination with partial pivoting.
		/// </summary>
		public static Matrix Invert(Matrix source)
		{
			float[,] a = source.ToArray(), r = Identity.ToArray();
			for (int c = 0; c < 4; c++)
			{
				int p = c;
				for (int i = c + 1; i < 4; i++)
					if (Math.Abs(a[i, c]) > Math.Abs(a[p, c]))
						p = i;
				if (a[p, c] == 0)
					throw new InvalidOperationException("The matrix cannot be inverted.");
				for (int j = 0; j < 4; j++)
				{
					float t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t;
					t = r[c, j]; r[c, j] = r[p, j]; r[p, j] = t;
				}
				float d = a[c, c];
				for (int j = 0; j < 4; j++)
				{
					a[c, j] /= d; r[c, j] /= d;
				}
				for (int i = 0; i < 4; i++)
				{
					float f = a[i, c];
					if (i == c || f == 0)
						continue;
					for (int j = 0; j < 4; j++)
					{
						a[i, j] -= f * a[c, j]; r[i, j] -= f * r[c, j];
					}
				}
			}
			return FromArray(r);
		}
	}

	public sealed class DirectXException : Exception
	{
		static bool ignored;

		public static bool IsExceptionIgnored
		{
			get { return ignored; }
		}

		public static void IgnoreExceptions()
		{
			ignored = true;
		}

		public static void EnableExceptions()
		{
			ignored = false;
		}
	}
}

namespace Microsoft.DirectX.Direct3D
{
	public struct IntersectInformation
	{
		public int FaceIndex;
		public float U, V, Dist;
	}

	public sealed class Geometry
	{
		/// <summary>
		/// Moeller-Trumbore: a hit in front of the ray's origin, with the barycentric U and V of p2 and p3.
		/// </summary>
		public static bool IntersectTri(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 rayPos, Vector3 rayDir, out IntersectInformation intersectInformation)
		{
			intersectInformation = new IntersectInformation();
			Vector3 edge1 = p1 - p0, edge2 = p2 - p0;
			Vector3 p = Vector3.Cross(rayDir, edge2);
			float det = Vector3.Dot(edge1, p);
			if (Math.Abs(det) < 1e-9f)
				return false;
			Vector3 t = rayPos - p0;
			float u = Vector3.Dot(t, p) / det;
			Vector3 q = Vector3.Cross(t, edge1);
			float v = Vector3.Dot(rayDir, q) / det;
			float dist = Vector3.Dot(edge2, q) / det;
			if (u < 0 || v < 0 || u + v > 1 || dist < 0)
				return false;
			intersectInformation.U = u;
			intersectInformation.V = v;
			intersectInformation.Dist = dist;
			return true;
		}

		/// <summary>
		/// True when the ray meets the sphere in front of its origin.
		/// </summary>
		public static bool SphereBoundProbe(Vector3 center, float radius, Vector3 rayPosition, Vector3 rayDirection)
		{
			Vector3 d = rayDirection;
			d.Normalize();
			Vector3 toCenter = center - rayPosition;
			float along = Vector3.Dot(toCenter, d);
			float squaredDistance = Vector3.Dot(toCenter, toCenter) - along * along;
			return squaredDistance <= radius * radius && (along >= 0 || toCenter.Length() <= radius);
		}
	}
}
