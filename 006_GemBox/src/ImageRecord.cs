using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

#nullable enable

/// <summary>Record holding image data of a given type.</summary>
internal sealed class ImageRecord : IStreamSerializable, IEquatable<ImageRecord>
{

	/// <summary>
	/// An image record: a length, a type and type-specific data, compared by value.
	/// </summary>
	private readonly uint length;

	private readonly dta dataType;

	private readonly IStreamSerializable data;

    /// <summary>Initializes a new instance of the <see cref="ImageRecord"/> class.</summary>
    /// <param name="length">Length of the image data, in bytes.</param>
    /// <param name="dataType">The image data type.</param>
    /// <param name="data">The image data.</param>
    public ImageRecord(uint length, dta dataType, IStreamSerializable data)
    {
        this.length = length;
        this.dataType = dataType;
        this.data = data;
    }

	/// <summary>Copy constructor for <see cref="ImageRecord"/>.</summary>
	/// <param name="source">The object to copy from.</param>
	protected ImageRecord(ImageRecord source)
	{
		this.length = source.length;
		this.dataType = source.dataType;
		this.data = source.data;
	}

	/// <summary>Gets the concrete implementation type.</summary>
    protected Type EqualityType() => typeof(ImageRecord);

	/// <summary>Gets the version value of the image data increased by 8.</summary>
	public uint GetVersion() => this.Data().GetVersion() + 8u;

	/// <summary>Length of the image data, in bytes.</summary>
	public uint Length() => this.length;

	/// <summary>Type of image.</summary>
	public dta DataType() => this.dataType;

	/// <summary>Image data.</summary>
	public IStreamSerializable Data() => this.data;

	/// <summary>Creates a new <see cref="ImageRecord"/> from a serialized record.</summary>
	/// <param name="stream">The source of the serialized record in a stream.</param>
	/// <param name="size">The size of the record.</param>
	public static ImageRecord Read(Stream stream, uint size)
	{
		// Layout: a 32-bit length, a 32-bit type, then data; Save writes in this same order.
		var length = StreamExtensions6.ReadUInt32(stream);
		var dataType = (dta)StreamExtensions6.ReadUInt32(stream);
		IStreamSerializable data;
		try
		{
			if (dataType == dta.ImageDataTypeBitmap)
				data = hwg.bteo(stream);
			else if (dataType == dta.ImageDataTypeMetafile)
				data = Segment2.Read(stream);
			else
				data = jgt.cclx(stream, dataType, size - 8u);
		}
		catch
        {
            // Any read failure gives empty data, so a bad image does not stop the surrounding
            // parse.
            data = new jgt(0, 0u);
		}

		return new ImageRecord(length, dataType, data);
	}

	/// <summary>Creates a new <see cref="ImageRecord"/> from a <see cref="Segment2"/>.</summary>
	/// <param name="metafile">The <see cref="Segment2"/> to use as the image data.</param>
	public static ImageRecord FromMetafile(Segment2 metafile) => new ImageRecord(0u, dta.ImageDataTypeMetafile, metafile);

	/// <inheritdoc />
	public void __nff746b11ce04fafd0e72961b(NodeVisitor2 visitor)
		=> this.Data().__nff746b11ce04fafd0e72961b(visitor);

	/// <inheritdoc />
	public void Save(Stream stream)
	{
		StreamExtensions6.WriteUInt32(stream, this.Length());
		StreamExtensions6.bzit<dta>(stream, this.DataType());
		this.Data().Save(stream);
	}

    /// <inheritdoc />
    public override string ToString()
    {
		var builder = new StringBuilder(ResourceStrings.GetString(-1865250677));
		builder.Append(ResourceStrings.GetString(-1865244562));
		if (this.__n50beac722ec7c316f738c403(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
    }

    protected bool __n50beac722ec7c316f738c403(StringBuilder builder)
    {
		// Guards against stack overflow when nested data formats itself recursively.
		RuntimeHelpers.EnsureSufficientExecutionStack();

		builder.Append(ResourceStrings.GetString(-1865250469));
		builder.Append(this.GetVersion().ToString());
		builder.Append(ResourceStrings.GetString(-1865243518));
		builder.Append(this.Length().ToString());
		builder.Append(ResourceStrings.GetString(-1865250233));
		builder.Append(this.DataType().ToString());
		builder.Append(ResourceStrings.GetString(-1865250567));
		builder.Append(this.Data());

		return true;
    }

	/// <summary>Determines whether the specified object instances are considered not equal.</summary>
	/// <param name="lhs">First object to compare.</param>
	/// <param name="rhs">Second object to compare.</param>
	/// <returns>Value indicating whether the specified object instances are considered not equal.</returns>
	public static bool operator !=(ImageRecord? lhs, ImageRecord? rhs) => !(lhs == rhs);

	/// <summary>Determines whether the specified object instances are considered equal.</summary>
	/// <param name="lhs">First object to compare.</param>
	/// <param name="rhs">Second object to compare.</param>
	/// <returns>Value indicating whether the specified object instances are considered equal.</returns>
	public static bool operator ==(ImageRecord? lhs, ImageRecord? rhs)
	{
		if (ReferenceEquals(lhs, rhs))
			return true;
		if (lhs is null)
			return false;
		return lhs.Equals(rhs);
	}

	/// <inheritdoc />
	public override int GetHashCode()
	{
		// Hashes the same fields Equals compares, so equal records hash equally.
		int hashCode = EqualityComparer<Type>.Default.GetHashCode(this.EqualityType());

		hashCode = hashCode * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.length);
		hashCode = hashCode * -1521134295 + EqualityComparer<dta>.Default.GetHashCode(this.dataType);
		hashCode = hashCode * -1521134295 + EqualityComparer<IStreamSerializable>.Default.GetHashCode(this.data);

		return hashCode;
	}

	/// <inheritdoc />
	public override bool Equals(object? other)
		=> this.Equals(other as ImageRecord);

	/// <inheritdoc />
	public bool Equals(ImageRecord? other)
	{
		if (ReferenceEquals(this, other))
			return true;
		if (other is null)
			return false;
		// Records only compare equal when their concrete equality types match.
		if (this.EqualityType() != other.EqualityType())
			return false;

		return EqualityComparer<uint>.Default.Equals(this.length, other.length)
			&& EqualityComparer<dta>.Default.Equals(this.dataType, other.dataType)
			&& EqualityComparer<IStreamSerializable>.Default.Equals(this.data, other.data);
	}

	/// <summary>Creates a shallow copy of the current <see cref="ImageRecord"/> object.</summary>
	/// <returns>The shallow copy of the current <see cref="ImageRecord"/> object.</returns>
	public ImageRecord Clone()
		=> new ImageRecord(this);

	/// <summary>Deconstructs the current record.</summary>
	/// <param name="length">Gets the <see cref="Length">length</see> of the image data, in bytes.</param>
	/// <param name="dataType">Gets the <see cref="DataType">type</see> of image data.</param>
	/// <param name="data">Gets the <see cref="Data">image data</see>.</param>
	public void Deconstruct(
		out uint length,
		out dta dataType,
		out IStreamSerializable data
	) {
		length = this.Length();
		dataType = this.DataType();
		data = this.Data();
	}

}
