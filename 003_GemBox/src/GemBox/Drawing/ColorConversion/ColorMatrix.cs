/*
 * A 3x3 matrix of doubles stored row-major in a nine-element array. A null array, which is what
 * default(ColorMatrix) holds, is the empty state. It supports matrix-by-matrix products and
 * products with a ColorVector on either side: matrix*vector treats the vector as a column,
 * vector*matrix as a row. Equality compares elements pairwise, and an empty matrix equals only
 * another empty one. IsIdentity and the products index the array directly, so they need a
 * non-empty matrix of nine entries.
 */
using System.Text;

namespace GemBox.Drawing.ColorConversion;

internal readonly struct ColorMatrix : IEquatable<ColorMatrix>
{
	private readonly double[] m;

	public bool IsEmpty => m == null;

	public bool IsIdentity
	{
		get
		{
			// The comparison is exact, so a matrix that differs from the identity by any rounding
			// is not treated as one.
			if (m[0] == 1.0 && m[1] == 0.0 && m[2] == 0.0 && m[3] == 0.0 && m[4] == 1.0 && m[5] == 0.0 && m[6] == 0.0 && m[7] == 0.0)
			{
				return m[8] == 1.0;
			}
			return false;
		}
	}

	public ColorMatrix(params double[] m)
	{
		Array.ForEach(m, delegate
		{
		});
		// The caller's array reference is stored without copying, so later writes to that array
		// change this matrix.
		this.m = m;
	}

	public static ColorMatrix Create(IList<double> list)
	{
		if (list == null)
		{
			// A null list yields the empty matrix rather than throwing.
			return default(ColorMatrix);
		}
		return new ColorMatrix(list.ToArray());
	}

	public override string ToString()
	{
		if (m == null)
		{
			return "Empty";
		}
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('[');
		for (int i = 0; i < m.Length; i++)
		{
			stringBuilder.Append(m[i].ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(' ');
		}
		// This removes the trailing space, so the identity prints as "[1 0 0 0 1 0 0 0 1]".
		--stringBuilder.Length;
		stringBuilder.Append(']');
		return stringBuilder.ToString();
	}

	public override int GetHashCode()
	{
		if (m == null)
		{
			return 0;
		}
		HashCode hashCode = default(HashCode);
		for (int i = 0; i < m.Length; i++)
		{
			// Element hashes are combined in order, so equal matrices hash alike and an empty
			// matrix hashes to 0.
			hashCode.Add(m[i].GetHashCode());
		}
		return hashCode.ToHashCode();
	}

	public override bool Equals(object obj)
	{
		if (!(obj is ColorMatrix colorMatrix))
		{
			return false;
		}
		return Equals(colorMatrix);
	}

	public bool Equals(ColorMatrix other)
	{
		// When both arrays exist, they are compared element by element.
		if (m != null && other.m != null)
		{
			for (int i = 0; i < m.Length; i++)
			{
				if (m[i] != other.m[i])
				{
					return false;
				}
			}
			return true;
		}
		// Otherwise at least one array is null, and the reference check is true only when both
		// are.
		return m == other.m;
	}

	/// <summary>
	/// Row-major product z = x*y, so z[r*3+c] is the sum over k of x[r*3+k]*y[k*3+c]. z must be a
	/// separate array; operator * allocates a new one.
	/// </summary>
	private static void Multiply(double[] x, double[] y, double[] z)
	{
		z[0] = x[0] * y[0] + x[1] * y[3] + x[2] * y[6];
		z[1] = x[0] * y[1] + x[1] * y[4] + x[2] * y[7];
		z[2] = x[0] * y[2] + x[1] * y[5] + x[2] * y[8];
		z[3] = x[3] * y[0] + x[4] * y[3] + x[5] * y[6];
		z[4] = x[3] * y[1] + x[4] * y[4] + x[5] * y[7];
		z[5] = x[3] * y[2] + x[4] * y[5] + x[5] * y[8];
		z[6] = x[6] * y[0] + x[7] * y[3] + x[8] * y[6];
		z[7] = x[6] * y[1] + x[7] * y[4] + x[8] * y[7];
		z[8] = x[6] * y[2] + x[7] * y[5] + x[8] * y[8];
	}

	/// <summary>
	/// Matrix times a column vector: each output component is the dot product of one row with v.
	/// </summary>
	private static ColorVector Multiply(double[] m, ColorVector v)
	{
		return new ColorVector(m[0] * v.X + m[1] * v.Y + m[2] * v.Z, m[3] * v.X + m[4] * v.Y + m[5] * v.Z, m[6] * v.X + m[7] * v.Y + m[8] * v.Z);
	}

	/// <summary>
	/// Row vector times matrix: each output component is the dot product of v with one column,
	/// which equals the transpose times v.
	/// </summary>
	private static ColorVector Multiply(ColorVector v, double[] m)
	{
		return new ColorVector(v.X * m[0] + v.Y * m[3] + v.Z * m[6], v.X * m[1] + v.Y * m[4] + v.Z * m[7], v.X * m[2] + v.Y * m[5] + v.Z * m[8]);
	}

	public static bool operator ==(ColorMatrix x, ColorMatrix y)
	{
		return x.Equals(y);
	}

	public static bool operator !=(ColorMatrix x, ColorMatrix y)
	{
		return !x.Equals(y);
	}

	public static ColorMatrix operator *(ColorMatrix x, ColorMatrix y)
	{
		double[] array = new double[9];
		// Both operands must be non-empty, because their arrays are indexed directly.
		Multiply(x.m, y.m, array);
		return new ColorMatrix(array);
	}

	public static ColorVector operator *(ColorMatrix x, ColorVector y)
	{
		return Multiply(x.m, y);
	}

	public static ColorVector operator *(ColorVector x, ColorMatrix y)
	{
		return Multiply(x, y.m);
	}
}
