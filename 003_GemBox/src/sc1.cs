/*
 * CodecDescriptor is an immutable value that pairs a decoder factory with three integers, and five
 * predefined instances are provided. Equality compares all four fields, and the factory is
 * compared with delegate equality. QuantizerOptions holds a single integer, 7 by default, which
 * GetMaxColors returns, and it creates a new AveragingFilter on each request.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct CodecDescriptor
{

	#region Instance Variables (4)

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Func<IDecoderInstance> Factory;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Code;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Group;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Flags;

	#endregion Instance Variables


	#region Constructors (1)

	/// <summary>
	/// The arguments are stored by position: the second goes to Code, the third to Group and the
	/// fourth to Flags.
	/// </summary>
	private CodecDescriptor(Func<IDecoderInstance> predictor, int colors, int bitsPerComponent, int columns)
	{
		Factory = predictor;
		Code = colors;
		Group = bitsPerComponent;
		Flags = columns;
	}

	#endregion Constructors


	#region Variables (5)

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly CodecDescriptor Basic = new CodecDescriptor(() => new ContentWriter2(), 1, 1, 0);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly CodecDescriptor Extended = new CodecDescriptor(() => new ExtendedDecoder(), 4, 2, 4);

	/// <summary>
	/// The factories of Hybrid and Wide return null, so invoking them yields no decoder instance.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly CodecDescriptor Hybrid = new CodecDescriptor(() => null, 4, 2, 36);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly CodecDescriptor Wide = new CodecDescriptor(() => null, 4, 4, 64);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly CodecDescriptor Empty = new CodecDescriptor(() => new NullDecoder(), 0, 0, 0);

	#endregion Variables


	#region Operators (2)

	public static bool operator ==(CodecDescriptor left, CodecDescriptor right)
	{
		// The factories are compared with delegate equality, so two descriptors built from
		// different lambdas differ even when their three numbers match, while copies of the same
		// static instance compare equal.
		return left.Factory == right.Factory && left.Code == right.Code && left.Group == right.Group && left.Flags == right.Flags;
	}

	public static bool operator !=(CodecDescriptor left, CodecDescriptor right)
	{
		return !(left == right);
	}

	#endregion Operators


	#region Methods (3)

	// Public methods (3) 

	public bool Matches(CodecDescriptor other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		return obj is CodecDescriptor && Matches((CodecDescriptor)obj);
	}

	public override int GetHashCode()
	{
		unchecked
		{
			// The hash multiplies by 397 before each XOR with the next field, and it wraps on
			// overflow inside the unchecked block; a null factory contributes 0.
			var hashCode = Factory != null ? Factory.GetHashCode() : 0;
			hashCode = (hashCode * 397) ^ Code;
			hashCode = (hashCode * 397) ^ Group;
			hashCode = (hashCode * 397) ^ Flags;
			return hashCode;
		}
	}

	#endregion Methods
}

internal sealed class QuantizerOptions : Operation
{

	#region Instance Variables (1)

	private readonly int slicesPerTile;

	#endregion Instance Variables


	#region Constructors (2)

	public QuantizerOptions(int slicesPerTile)
	{
		this.slicesPerTile = slicesPerTile;
	}

	/// <summary>
	/// With no argument, the value is 7.
	/// </summary>
	public QuantizerOptions()
		: this(7)
	{
	}

	#endregion Constructors


	#region Methods (2)

	// Public methods (2) 

	public int GetMaxColors()
	{
		return slicesPerTile;
	}

	public IQuantizer<TPixel> CreateQuantizer<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions options) where TPixel : unmanaged, IPixel<TPixel>
	{
		// A new AveragingFilter is created on every call, and this options instance is passed to
		// it together with the frame and render options.
		return new AveragingFilter<TPixel>(configuration, this, frame, options);
	}

	#endregion Methods
}
