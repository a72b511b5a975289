using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Binary;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Objects;

/// <summary>
/// Represents a PDF name object which is an atomic symbol defined by a sequence of characters.
/// </summary>
internal abstract class PdfName : PdfBasicValue, IEquatable<PdfName>
{
	#region Static members

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly IDictionary<string, PdfNameInterned> InternedValues = new Dictionary<string, PdfNameInterned>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ByteArrayRefBuilder InternedValuesBuilder = new ByteArrayRefBuilder();

	/// <summary>
	/// Declared after InternedValues and InternedValuesBuilder because static initializers run in
	/// textual order and Intern uses both.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfName empty = Intern(string.Empty);

	#endregion

	#region Properties

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal abstract ByteArraySegment Value { get; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static PdfName Empty => empty;

	public sealed override PdfBasicObjectType ObjectType => PdfBasicObjectType.Name;

	#endregion

	internal PdfName()
	{
	}

	#region Factory methods

	/// <summary>
	/// Each call returns a new, non-interned name; use Intern for shared instances.
	/// </summary>
	public static PdfName Create(string value)
	{
		if (value == null)
			throw new ArgumentNullException(nameof(value));

		return Create(PdfEncodingExtensions.GetBytes(PdfEncoding.UTF8, value));
	}

	internal static PdfName Create(byte[] value)
	{
		return new PdfNameByteArray(value);
	}

	internal static PdfName Create(ByteArraySegment value)
	{
		return new PdfNameByteArraySegment(value);
	}

	internal static PdfName Create(ByteArrayRefSegment value)
	{
		return new PdfNameByteArrayRefSegment(value);
	}

	/// <summary>
	/// Lookup and insert happen under one lock because the dictionary and the shared byte builder
	/// are not synchronized.
	/// </summary>
	internal static PdfName Intern(string value)
	{
		lock (InternedValues)
		{
			if (!InternedValues.TryGetValue(value, out var name))
			{
				// Encode to UTF8.
				var bytes = PdfEncodingExtensions.GetBytes(PdfEncoding.UTF8, InternedValuesBuilder, value);
				InternedValues.Add(value, name = new PdfNameInterned(bytes));
			}

			return name;
		}
	}

	#endregion

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal virtual bool IsInterned => false;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal sealed override string DebuggerDisplayValue
	{
		get => "/" + DebuggerByte.EscapeString(ToString());
	}

	internal PdfName Subname(int startIndex, int length)
	{
		// The whole name returns the same instance, keeping interned names interned.
		if (startIndex != 0 || length != Value.Count)
			return SubnameCore(startIndex, length);

		return this;
	}

	private protected abstract PdfName SubnameCore(int startIndex, int length);

	/// <summary>
	/// Takes the remainder from startIndex to the end.
	/// </summary>
	internal PdfName Subname(int startIndex)
	{
		return Subname(startIndex, Value.Count - startIndex);
	}

	/// <summary>
	/// Name bytes must not contain NUL; every constructor checks this, so any PdfName instance
	/// holds no zero byte.
	/// </summary>
	internal static void VerifyValue(ByteArraySegment value)
	{
		for (int i = value.Offset; i < value.NextOffset; i++)
			if (value.Array[i] == 0)
				throw new ArgumentException("Name contains a NUL (0) character.", nameof(value));
	}

	#region Implementation

	#region Name classes

	/// <summary>
	/// Unowned name value backed by <see cref="byte"/> array.
	/// It is used to store binary data and is MUSTN'T be edited
	/// in any way after its creation because it is used directly.
	/// </summary>
	private sealed class PdfNameByteArray : PdfName
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly byte[] value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override ByteArraySegment Value => new ByteArraySegment(0, value.Length, value);

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfNameByteArray"/> class with
		/// the specified value as its internal value.
		/// Therefore, the specified value object MUSTN'T be edited
		/// in any way after its creation because it is used directly.
		/// </summary>
		public PdfNameByteArray(byte[] value)
		{
			VerifyValue(new ByteArraySegment(0, value.Length, value));

			this.value = value;
		}

		private protected override PdfName SubnameCore(int startIndex, int length)
		{
			// ByteArraySegment is built here from start and end offsets, so the second argument is
			// startIndex + length.
			return new PdfNameByteArraySegment(new ByteArraySegment(startIndex, startIndex + length, value));
		}
	}

	/// <summary>
	/// Owned name value backed by segment of <see cref="byte"/> array.
	/// It must be used carefully because it shares the underlying byte array.
	/// </summary>
	private sealed class PdfNameByteArraySegment : PdfName
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ByteArraySegment value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override ByteArraySegment Value => value;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfNameByteArraySegment"/> class with
		/// the specified value as its internal value.
		/// </summary>
		public PdfNameByteArraySegment(ByteArraySegment value)
		{
			VerifyValue(value);

			this.value = value;
		}

		private protected override PdfName SubnameCore(int startIndex, int length)
		{
			return new PdfNameByteArraySegment(value.GetRange(startIndex, length));
		}
	}

	/// <summary>
	/// Owned name value backed by segment of <see cref="byte"/> array.
	/// It must be used carefully because it shares the underlying byte array.
	/// </summary>
	private class PdfNameByteArrayRefSegment : PdfName
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ByteArrayRefSegment value;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal sealed override ByteArraySegment Value => value.ToByteArraySegment();

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfNameByteArrayRefSegment"/> class with
		/// the specified value as its internal value.
		/// </summary>
		public PdfNameByteArrayRefSegment(ByteArrayRefSegment value)
		{
			VerifyValue(value.ToByteArraySegment());

			this.value = value;
		}

		private protected sealed override PdfName SubnameCore(int startIndex, int length)
		{
			return new PdfNameByteArrayRefSegment(value.GetRange(startIndex, length));
		}
	}

	/// <summary>
	/// Interned name value.
	/// </summary>
	private sealed class PdfNameInterned : PdfNameByteArrayRefSegment
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int hashCode;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfNameInterned"/> class with
		/// the specified value as its internal value.
		/// </summary>
		public PdfNameInterned(ByteArrayRefSegment value) : base(value)
		{
			// The hash is computed once at creation; it equals the base hash of the same bytes, so
			// interned and non-interned names remain interchangeable as dictionary keys.
			hashCode = value.ToByteArraySegment().GetHashCode();
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override bool IsInterned => true;

		public override int GetHashCode()
		{
			return hashCode;
		}
	}

	#endregion

	#region PdfName implementation

	#region IEquatable members

	public sealed override bool Equals(object obj)
	{
		if (obj is not PdfName other)
			return false;

		return Equals(other);
	}

	public bool Equals(PdfName other)
	{
		if (other == null)
			return false;

		// Reference check first, the fast path for interned names.
		if (this == other)
			return true;

		// Names compare by their bytes regardless of backing type, so a created name equals the
		// interned one with the same text.
		return Value.Equals(other.Value);
	}

	public override int GetHashCode()
	{
		return Value.GetHashCode();
	}

	#endregion

	#region Debugging methods

	public sealed override string ToString()
	{
		return PdfEncodingExtensions.GetString(PdfEncoding.UTF8, Value);
	}

	#endregion

	#endregion

	#endregion
}
