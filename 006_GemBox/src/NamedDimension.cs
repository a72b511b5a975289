/*
 * Stores a font description as a code, size, unit, style flags, an extra value and a label, with
 * record-style value equality. Save and ReadFrom write and read the fields in the same order, with
 * the label preceded by its character count. Apply asks the visitor's font factory for a font
 * once, caches it in the only mutable field, and hands the cached font to the visitor on later
 * calls. The copy constructor backs Clone, and Deconstruct returns the six constructor values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class NamedDimension : IStreamSerializable, IEquatable<NamedDimension>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextFont font;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint code;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly MeasureUnit unit;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint extra;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string label;

	public NamedDimension(uint code, float size, MeasureUnit unit, int flags, uint extra, string label)
	{
		this.code = code;
		this.size = size;
		this.unit = unit;
		this.flags = flags;
		this.extra = extra;
		this.label = label;
	}

	/// <summary>
	/// Copies the cached font too, so a clone shares it and skips creating a new one on Apply.
	/// </summary>
	protected NamedDimension(NamedDimension original)
	{
		font = original.font;
		code = original.code;
		size = original.size;
		unit = original.unit;
		flags = original.flags;
		extra = original.extra;
		label = original.label;
	}

	protected Type GetEqualityContract()
	{
		return typeof(NamedDimension);
	}

	/// <summary>
	/// 24 plus two per label character: a five-character label gives 34.
	/// </summary>
	public uint GetVersion()
	{
		return (uint)(24 + GetLabel().Length * 2);
	}

	public uint GetCode()
	{
		return code;
	}

	public float GetSize()
	{
		return size;
	}

	public MeasureUnit GetUnit()
	{
		return unit;
	}

	public int GetFlags()
	{
		return flags;
	}

	public uint GetExtra()
	{
		return extra;
	}

	public string GetLabel()
	{
		return label;
	}

	public static NamedDimension ReadFrom(Stream stream)
	{
		uint code = StreamExtensions6.ReadUInt32(stream);
		float size = StreamExtensions6.ReadSingle(stream);
		MeasureUnit unit = (MeasureUnit)(int)StreamExtensions6.ReadUInt32(stream);
		int flags = StreamExtensions6.ReadInt32(stream);
		uint extra = StreamExtensions6.ReadUInt32(stream);
		uint length = StreamExtensions6.ReadUInt32(stream);
		// length is a character count, not a byte count, matching what Save writes before the
		// label.
		string label = StreamExtensions6.ReadUnicodeString(stream, (int)length);
		return new NamedDimension(code, size, unit, flags, extra, label);
	}

	public void Save(Stream stream)
	{
		StreamExtensions6.WriteUInt32(stream, GetCode());
		StreamExtensions6.WriteSingle(stream, GetSize());
		StreamExtensions6.WriteEnum<MeasureUnit>(stream, GetUnit());
		StreamExtensions6.WriteInt32(stream, GetFlags());
		StreamExtensions6.WriteUInt32(stream, GetExtra());
		StreamExtensions6.WriteUInt32(stream, (uint)GetLabel().Length);
		StreamExtensions6.WriteUnicodeString(stream, GetLabel(), GetLabel().Length);
	}

	/// <summary>
	/// Bit 0 of the flags means bold and bit 1 italic. The size is converted to points, then
	/// multiplied by 4/3 before reaching CreateFont; for example, 0.5 Inch gives 36 points and then
	/// 48.
	/// </summary>
	public void Apply(NodeVisitor2 visitor)
	{
		if (font == null)
		{
			bool bold = (GetFlags() & 1) != 0;
			bool italic = (GetFlags() & 2) != 0;
			double points = GetSize();
			switch (GetUnit())
			{
			case MeasureUnit.Inch:
				points = GetSize() * 72f;
				break;
			case MeasureUnit.Millimeter:
				points = GetSize() * 72f / 25.4;
				break;
			case MeasureUnit.Pixel:
				points = GetSize() * 72f / 96f;
				break;
			case MeasureUnit.Document:
				points = GetSize() * 72f / 300f;
				break;
			case MeasureUnit.Display:
				points = GetSize() * 72f / 96f;
				break;
			case MeasureUnit.World:
			default:
				points = GetSize();
				break;
			}
			points = points * 4.0 / 3.0;
			// font takes part in Equals and GetHashCode, so an instance's equality and hash change
			// after its first Apply.
			font = visitor.GetFontFactory().CreateFont(GetLabel(), italic, bold, points);
		}
		visitor.SetFont(font);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(ResourceStrings.GetString(-1865250698));
		stringBuilder.Append(ResourceStrings.GetString(-1865244562));
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected bool PrintMembers(StringBuilder builder)
	{
		// Throws InsufficientExecutionStackException when the stack is nearly exhausted, instead
		// of overflowing.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append(ResourceStrings.GetString(-1865250469));
		builder.Append(GetVersion().ToString());
		builder.Append(ResourceStrings.GetString(-1865243518));
		builder.Append(GetCode().ToString());
		builder.Append(ResourceStrings.GetString(-1865250715));
		builder.Append(GetSize().ToString());
		builder.Append(ResourceStrings.GetString(-1865250733));
		builder.Append(GetUnit().ToString());
		builder.Append(ResourceStrings.GetString(-1865250737));
		builder.Append(GetFlags().ToString());
		builder.Append(ResourceStrings.GetString(-1865250651));
		builder.Append(GetExtra().ToString());
		builder.Append(ResourceStrings.GetString(-1865250671));
		builder.Append(GetLabel());
		return true;
	}

	public static bool operator !=(NamedDimension left, NamedDimension right)
	{
		return !(left == right);
	}

	/// <summary>
	/// Reference equality covers two nulls first; a null left with a non-null right is unequal.
	/// </summary>
	public static bool operator ==(NamedDimension left, NamedDimension right)
	{
		if ((object)left != right)
		{
			if ((object)left != null)
			{
				return left.Equals(right);
			}
			return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		// Folds the equality contract and every field, including the cached font, with the
		// multiplier -1521134295 in declaration order, matching the fields Equals compares.
		return ((((((EqualityComparer<Type>.Default.GetHashCode(GetEqualityContract()) * -1521134295 + EqualityComparer<TextFont>.Default.GetHashCode(font)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(code)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(size)) * -1521134295 + EqualityComparer<MeasureUnit>.Default.GetHashCode(unit)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(flags)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(extra)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(label);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as NamedDimension);
	}

	/// <summary>
	/// The same reference is equal; otherwise the other instance must be non-null, have the same
	/// equality contract and match every field, including font.
	/// </summary>
	public bool Equals(NamedDimension other)
	{
		if ((object)this != other)
		{
			if ((object)other != null && GetEqualityContract() == other.GetEqualityContract() && EqualityComparer<TextFont>.Default.Equals(font, other.font) && EqualityComparer<uint>.Default.Equals(code, other.code) && EqualityComparer<float>.Default.Equals(size, other.size) && EqualityComparer<MeasureUnit>.Default.Equals(unit, other.unit) && EqualityComparer<int>.Default.Equals(flags, other.flags) && EqualityComparer<uint>.Default.Equals(extra, other.extra))
			{
				return EqualityComparer<string>.Default.Equals(label, other.label);
			}
			return false;
		}
		return true;
	}

	public NamedDimension Clone()
	{
		return new NamedDimension(this);
	}

	/// <summary>
	/// Yields the six constructor values; the cached font is not included.
	/// </summary>
	public void Deconstruct(out uint code, out float size, out MeasureUnit unit, out int flags, out uint extra, out string label)
	{
		code = GetCode();
		size = GetSize();
		unit = GetUnit();
		flags = GetFlags();
		extra = GetExtra();
		label = GetLabel();
	}
}
