/*
 * Models an 8-bit lookup-table transform element: a 3×3 matrix, per-channel input curves, a grid
 * and per-channel output curves. Every constructor funnels into the full one, using the identity
 * matrix and CurveKind.Unknown when those are omitted. The full constructor validates shapes
 * before the object is usable. Equality and hashing cover the tag type, the matrix, the grid and
 * each channel element by element.
 */
using System;
using System.Linq;
using System.Numerics;

internal sealed class Lut8Transform : ElementBase, IEquatable<Lut8Transform>
{
	/// <summary>
	/// Holds the 3×3 matrix embedded in the upper-left of a 4×4 with an identity last row and
	/// column. This copy is taken by value, so later edits to the caller's array do not affect it.
	/// </summary>
	readonly Matrix4x4 matrix;
	/// <summary>
	/// The channel arrays are stored as given, not copied.
	/// </summary>
	readonly NormalizedValues[] inputChannels;
	readonly NormalizedGrid grid;
	readonly NormalizedValues[] outputChannels;

	public Lut8Transform(NormalizedValues[] inputChannels, NormalizedGrid grid, NormalizedValues[] outputChannels)
		: this(IdentityMatrix, inputChannels, grid, outputChannels, CurveKind.Unknown)
	{
	}

	public Lut8Transform(NormalizedValues[] inputChannels, NormalizedGrid grid, NormalizedValues[] outputChannels, CurveKind curveKind)
		: this(IdentityMatrix, inputChannels, grid, outputChannels, curveKind)
	{
	}

	public Lut8Transform(float[,] matrix, NormalizedValues[] inputChannels, NormalizedGrid grid, NormalizedValues[] outputChannels)
		: this(matrix, inputChannels, grid, outputChannels, CurveKind.Unknown)
	{
	}

	public Lut8Transform(float[,] matrix, NormalizedValues[] inputChannels, NormalizedGrid grid, NormalizedValues[] outputChannels, CurveKind curveKind)
		: base(IccTagType.Lut8, curveKind)
	{
		Guard2.RequireNotNull(matrix, ResourceStrings.ResolveString(1898408624));
		// Anything other than exactly 3 rows by 3 columns is rejected before any element is read.
		Guard2.RequireTrue(matrix.GetLength(0) == 3 && matrix.GetLength(1) == 3, ResourceStrings.ResolveString(1898408624), ResourceStrings.ResolveString(1898408613));

		this.matrix = CreateMatrix(matrix);
		this.inputChannels = inputChannels ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408854));
		this.grid = grid ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408841));
		this.outputChannels = outputChannels ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408892));

		// The channel counts are read through the getters, so the fields must be assigned above
		// first. The input count must equal grid.LookupSize() and the output count
		// grid.RowLength().
		Guard2.RequireTrue(GetInputChannelCount() == grid.LookupSize(), ResourceStrings.ResolveString(1898408726), ResourceStrings.ResolveString(1898408711));
		Guard2.RequireTrue(GetOutputChannelCount() == grid.RowLength(), ResourceStrings.ResolveString(1898408726), ResourceStrings.ResolveString(1898408782));
		// Each curve must hold exactly 256 components, one per possible 8-bit value.
		Guard2.RequireFalse(inputChannels.Any(channel => channel.GetComponents().Length != 256), ResourceStrings.ResolveString(1898408887), ResourceStrings.ResolveString(1898408865));
		Guard2.RequireFalse(outputChannels.Any(channel => channel.GetComponents().Length != 256), ResourceStrings.ResolveString(1898408942), ResourceStrings.ResolveString(1898407961));
	}

	/// <summary>
	/// Shared by the shorter constructors. CreateMatrix copies it, so it is never held by an
	/// instance.
	/// </summary>
	static readonly float[,] IdentityMatrix = new float[,] { { 1f, 0f, 0f }, { 0f, 1f, 0f }, { 0f, 0f, 1f } };

	public int GetInputChannelCount()
	{
		return GetInputChannels().Length;
	}

	public int GetOutputChannelCount()
	{
		return GetOutputChannels().Length;
	}

	public Matrix4x4 GetMatrix()
	{
		return matrix;
	}

	public NormalizedValues[] GetInputChannels()
	{
		return inputChannels;
	}

	public NormalizedGrid GetConnectionSpace()
	{
		return grid;
	}

	public NormalizedValues[] GetOutputChannels()
	{
		return outputChannels;
	}

	public override bool Equals(ElementBase other)
	{
		return other is Lut8Transform transform && Equals(transform);
	}

	public bool Equals(Lut8Transform other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		// The channel arrays are compared element by element, so two transforms built from
		// separate but equal arrays are equal.
		return base.Equals((ElementBase)other)
			&& GetMatrix().Equals(other.GetMatrix())
			&& GetInputChannels().AsSpan().SequenceEqual(other.GetInputChannels())
			&& GetConnectionSpace().Equals(other.GetConnectionSpace())
			&& GetOutputChannels().AsSpan().SequenceEqual(other.GetOutputChannels());
	}

	public override bool Equals(object obj)
	{
		return obj is Lut8Transform transform && Equals(transform);
	}

	public override int GetHashCode()
	{
		// The arrays are hashed element by element, so equal transforms built from separate arrays
		// hash alike.
		var hash = new HashCode();
		hash.Add(GetTagType());
		hash.Add(GetMatrix());
		foreach (var channel in GetInputChannels())
			hash.Add(channel);
		hash.Add(GetConnectionSpace());
		foreach (var channel in GetOutputChannels())
			hash.Add(channel);
		return hash.ToHashCode();
	}

	Matrix4x4 CreateMatrix(float[,] values)
	{
		// values[r,c] goes to matrix element M(r+1)(c+1). For example, values[0,2] becomes M13.
		return new Matrix4x4(
			values[0, 0], values[0, 1], values[0, 2], 0f,
			values[1, 0], values[1, 1], values[1, 2], 0f,
			values[2, 0], values[2, 1], values[2, 2], 0f,
			0f, 0f, 0f, 1f);
	}
}
