/*
 * Holds a 32-bit number that remembers whether it was built from an int or a uint. It also picks a
 * loader that opens a document source from a path or a stream. NumberUnion converts between int,
 * uint and ushort by clamping instead of wrapping, and it compares, hashes and formats through
 * whichever view its flag selects. Each static AssetLoader entry point runs GetLoader first, which
 * may open and wrap the stream, then passes the updated stream, its URI and an ownership flag to
 * the chosen loader's instance method. TextRecord carries one string, read as UTF-16 after a
 * 32-bit length and written through a padded-string writer.
 */
#pragma warning disable 1591 // CS1591: Missing XML comment for publicly visible type or member

#region Using Directives

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

#endregion

/// <summary>
/// Both number fields overlay the same four bytes at offset 0, and hasSignedValue at offset 4
/// records which view was written, so only that view is meaningful.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
internal struct NumberUnion : IEquatable<NumberUnion>, IComparable<NumberUnion>
{
	#region Fields

	[System.Runtime.InteropServices.FieldOffset(0)]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int signedValue;
	[System.Runtime.InteropServices.FieldOffset(0)]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint unsignedValue;
	[System.Runtime.InteropServices.FieldOffset(4)]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool hasSignedValue;

	#endregion

	#region Constructors

	public NumberUnion(int value)
	{
		// Zeroing the whole struct first gives every field a value before the overlapping field is
		// set, and it clears the flag and the other view.
		this = default(NumberUnion);

		this.signedValue = value;
		this.hasSignedValue = true;
	}

	public NumberUnion(uint value)
	{
		this = default(NumberUnion);

		this.unsignedValue = value;
		this.hasSignedValue = false;
	}

	#endregion

	#region Operators

	#region Implicit

	public static implicit operator NumberUnion(int value)
	{
		return new NumberUnion(value);
	}

	public static implicit operator NumberUnion(uint value)
	{
		return new NumberUnion(value);
	}

	/// <summary>
	/// A ushort always fits, so it is widened to uint and stored as unsigned.
	/// </summary>
	public static implicit operator NumberUnion(ushort value)
	{
		return new NumberUnion((uint)value);
	}

	#endregion

	#region Explicit

	/// <summary>
	/// Unsigned values above int.MaxValue are clamped rather than wrapped, so 3000000000u becomes
	/// 2147483647.
	/// </summary>
	public static explicit operator int(NumberUnion value)
	{
		if (!value.hasSignedValue)
		{
			return (int)BitMath.Clamp(value.unsignedValue, 0U, (uint)int.MaxValue);
		}

		return value.signedValue;
	}

	/// <summary>
	/// Negative signed values become 0 instead of wrapping, so -5 gives 0u while 7 gives 7u.
	/// </summary>
	public static explicit operator uint(NumberUnion value)
	{
		if (!value.hasSignedValue)
		{
			return value.unsignedValue;
		}

		return (uint)BitMath.Clamp(value.signedValue, 0, int.MaxValue);
	}

	/// <summary>
	/// Both views are limited to 0..65535, so 70000u gives 65535 and -1 gives 0.
	/// </summary>
	public static explicit operator ushort(NumberUnion value)
	{
		if (!value.hasSignedValue)
		{
			return (ushort)BitMath.Clamp(value.unsignedValue, 0U, ushort.MaxValue);
		}

		return (ushort)BitMath.Clamp(value.signedValue, 0, ushort.MaxValue);
	}

	#endregion

	#region Equality

	/// <summary>
	/// Goes through object.Equals, which boxes both values and ends in Equals(NumberUnion). Values
	/// built from int 5 and uint 5 are not equal because their flags differ.
	/// </summary>
	public static bool operator ==(NumberUnion a, NumberUnion b)
	{
		return object.Equals(a, b);
	}

	public static bool operator !=(NumberUnion a, NumberUnion b)
	{
		return !object.Equals(a, b);
	}

	#endregion

	#region Relative

	public static bool operator >(NumberUnion a, NumberUnion b)
	{
		return a.CompareTo(b) == +1;
	}

	public static bool operator <(NumberUnion a, NumberUnion b)
	{
		return a.CompareTo(b) == -1;
	}

	public static bool operator >=(NumberUnion a, NumberUnion b)
	{
		return a.CompareTo(b) >= 0;
	}

	public static bool operator <=(NumberUnion a, NumberUnion b)
	{
		return a.CompareTo(b) <= 0;
	}

	#endregion

	#endregion

	#region Methods

	#region Public

	/// <summary>
	/// Only this instance's flag picks the view. Both views share offset 0, so the other value's
	/// bits are read in that same view: with this = 1u and other = -1 (int), 1 is compared with
	/// 4294967295 and the result is -1.
	/// </summary>
	public int CompareTo(NumberUnion other)
	{
		if (!this.hasSignedValue)
		{
			return this.unsignedValue.CompareTo(other.unsignedValue);
		}

		return this.signedValue.CompareTo(other.signedValue);
	}

	#region Object

	public override bool Equals(object obj)
	{
		if (obj is NumberUnion otherValue)
		{
			return this.Equals(otherValue);
		}
		else
		{
			return false;
		}
	}

	#endregion

	#region IEquatable<>

	public bool Equals(NumberUnion other)
	{
		if (this.hasSignedValue != other.hasSignedValue)
		{
			return false;
		}

		if (!this.hasSignedValue)
		{
			return this.unsignedValue.Equals(other.unsignedValue);
		}

		return this.signedValue.Equals(other.signedValue);
	}

	#endregion

	#endregion
	#endregion

	#region Object

	#region Methods

	#region Public

	/// <summary>
	/// Hashes the same view that Equals compares, so equal values hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		if (!this.hasSignedValue)
		{
			return this.unsignedValue.GetHashCode();
		}
		else
		{
			return this.signedValue.GetHashCode();
		}
	}

	public override string ToString()
	{
		return this.FormatValue(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Formats the stored view, so a minus sign can appear only for values built from an int;
	/// ToString passes the invariant culture.
	/// </summary>
	public string FormatValue(IFormatProvider provider)
	{
		if (!this.hasSignedValue)
		{
			return this.unsignedValue.ToString(provider);
		}
		else
		{
			return this.signedValue.ToString(provider);
		}
	}

	#endregion
	#endregion
	#endregion
}

/// <summary>
/// Base for format-specific loaders; the private protected constructor limits subclasses to derived
/// types in this assembly.
/// </summary>
internal abstract class AssetLoader
{
	#region Constructors

	private protected AssetLoader()
	{
	}

	#endregion

	#region Abstract methods

	internal abstract PdfDocument2 OpenSource(string filePath, Stream inputStream, Uri uri, bool inputStreamOwner);

	internal abstract PdfObjectBase LoadDocument(PdfDocument2 document, string filePath, Stream inputStream, Uri uri, bool inputStreamOwner);

	#endregion

	#region Static methods

	/// <summary>
	/// GetLoader may replace inputStream by opening it from filePath and wrapping it, and it is
	/// that replaced stream, not the caller's, that is forwarded.
	/// </summary>
	internal static PdfDocument2 OpenSource(string filePath, Stream inputStream)
	{
		Uri filePathUri;
		bool inputStreamOwner;

		return GetLoader(filePath, ref inputStream, out filePathUri, out inputStreamOwner).OpenSource(filePath, inputStream, filePathUri, inputStreamOwner);
	}

	internal static PdfObjectBase LoadDocument(PdfDocument2 document, string filePath, Stream inputStream)
	{
		Uri filePathUri;
		bool inputStreamOwner;

		return GetLoader(filePath, ref inputStream, out filePathUri, out inputStreamOwner).LoadDocument(document, filePath, inputStream, filePathUri, inputStreamOwner);
	}

	internal static FormXObject LoadModel(PdfDocument2 document, string filePath, Stream inputStream)
	{
		Uri filePathUri;
		bool inputStreamOwner;

		return GetLoader(filePath, ref inputStream, out filePathUri, out inputStreamOwner).LoadModel(document, filePath, inputStream, filePathUri, inputStreamOwner);
	}

	/// <summary>
	/// Returns the loader to use. Through the ref and out parameters it also gives back the stream
	/// to read, its URI (null when the caller supplied the stream) and whether the loader owns that
	/// stream.
	/// </summary>
	private static AssetLoader GetLoader(string filePath, ref Stream stream, out Uri uri, out bool streamOwner)
	{
		ReadContext context = ReadContext.GetInstance();

		if (stream == null)
		{
			// When the read context is not enabled, opening first tries the call with the third
			// argument true and falls back to false on IOException.
			if (!context.IsEnabled())
			{
				try
				{
					stream = DocumentPartCopier.OpenStreamForReading(filePath, false, true, out uri);
				}
				catch (IOException)
				{
					stream = DocumentPartCopier.OpenStreamForReading(filePath, false, false, out uri);
				}
			}
			else
			{
				stream = DocumentPartCopier.OpenStreamForReading(filePath, false, false, out uri);
			}

			// A null stream after opening is reported as PlatformNotSupportedException.
			if (stream == null)
			{
				throw new PlatformNotSupportedException(ResourceStrings.GetString(-1864723096));
			}

			streamOwner = true;
		}
		else
		{
			uri = null;
			streamOwner = false;
		}

		// Every stream, whether opened here or supplied, is wrapped by Channel.Create before
		// format detection.
		stream = Channel.Create(uri, stream);

		// When the read context recognises the format, a clone of it becomes the loader; otherwise
		// PdfWriterOptions' instance is returned.
		if (context.CheckStreamFormat(stream))
		{
			// A stream opened here that is not writable is disposed and reopened with the third
			// argument true, but only when the context is not enabled.
			if (streamOwner && !context.IsEnabled() && !stream.CanWrite)
			{
				stream.Dispose();
				stream = DocumentPartCopier.OpenStreamForReading(filePath, false, true, out uri);
			}

			return context.Clone();
		}

		return PdfWriterOptions.GetInstance();
	}

	#endregion

	#region Methods

	#region Internal

	/// <summary>
	/// A FormXObject result is returned unchanged. Any other non-null result must be a
	/// DecodeParmsKey, or the cast throws; it is wrapped in a new form sized to its box and added
	/// at default(Point2D).
	/// </summary>
	internal FormXObject LoadModel(PdfDocument2 document, string filePath, Stream inputStream, Uri uri, bool inputStreamOwner)
	{
		PdfObjectBase loaded = this.LoadDocument(document, filePath, inputStream, uri, inputStreamOwner);

		if (loaded == null)
		{
			return null;
		}

		FormXObject form = loaded as FormXObject;

		if (form == null)
		{
			DecodeParmsKey key = (DecodeParmsKey)loaded;
			form = new FormXObject(document, key.GetBox());
			// The single Add is bracketed by BeginUpdate and EndUpdate, so keep that pairing when
			// changing how the key is inserted.
			form.Annotations.BeginUpdate();
			form.Annotations.Add(key, default(Point2D));
			form.Annotations.EndUpdate(false, false);
		}

		return form;
	}

	#endregion
	#endregion
}

/// <summary>
/// Record of type 71 holding a single string.
/// </summary>
internal sealed class TextRecord : RecordBase<TextRecord>
{
	#region Fields

	private string text;

	#endregion

	#region Constructors

	public TextRecord()
		: base(TypeKey)
	{
	}

	#endregion

	#region Constants

	private static readonly Validator<ushort>.EqualityValidator TypeKey = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 71);
	
	#endregion

	#region Properties

	public string GetText()
	{
		return this.text;
	}

	public void SetText(string value)
	{
		this.text = value;
	}

	#endregion

	#region Methods

	#region Public

	/// <summary>
	/// Starts from the record type's default state with an empty, non-null text.
	/// </summary>
	public static TextRecord CreateEmpty()
	{
		TextRecord properties = new TextRecord();

		properties.InitializeDefault(TypeKey.GetValue());
		properties.SetText(string.Empty);

		return properties;
	}

	/// <summary>
	/// Copies the default state and shares the text string, which is immutable.
	/// </summary>
	public override TextRecord Clone()
	{
		TextRecord properties = new TextRecord();

		properties.InitializeDefault(this.GetDefault());
		properties.SetText(this.GetText());

		return properties;
	}

	#endregion

	#region Protected

	/// <summary>
	/// A 32-bit length is read first, then a fixed-size UTF-16 string of that length; the trailing
	/// 1 matches the argument used when writing.
	/// </summary>
	protected override void ReadFields(BinaryDataReader reader)
	{
		uint length = reader.ReadUInt32();

		this.SetText(reader.ReadFixedString(length, Encoding.Unicode, 1));
	}

	protected override void WriteFields(PaddedStringWriter writer)
	{
		writer.WritePaddedString(this.GetText(), Encoding.Unicode, true, false, 1);
	}

	#endregion
	#endregion
}

#pragma warning restore 1591
