/*
 * Holds one image record: a declared uint length, an ImageDataType tag and the RecordBase payload
 * decoded for that tag. Read parses the two 32-bit header fields and picks a decoder by tag. Write
 * emits the header and then delegates the payload, and rendering is delegated to the payload as
 * well. Equality, hashing, Clone and Deconstruct all work over these three fields, with equality
 * and hashing also using the fixed runtime type.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class ImageData2 : RecordBase, IEquatable<ImageData2>
{
    /// <summary>
    /// Stored exactly as read or given and returned by DeclaredLength; nothing here checks it
    /// against the payload.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint _width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ImageDataType _imageDataType;

    /// <summary>
    /// The decoded payload, shared by reference with clones because the copy constructor copies the
    /// reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly RecordBase _imageDataDecoder;

    public ImageData2(uint width, ImageDataType imageDataType, RecordBase imageDataDecoder)
    {
        _width = width;
        _imageDataType = imageDataType;
        _imageDataDecoder = imageDataDecoder;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    protected ImageData2(ImageData2 container)
    {
        _width = container._width;
        _imageDataType = container._imageDataType;
        _imageDataDecoder = container._imageDataDecoder;
    }

    /// <summary>
    /// Always typeof(ImageData2), so Equals and GetHashCode fold the same type into every instance.
    /// </summary>
    protected Type GetRuntimeType()
    {
        return typeof(ImageData2);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public uint __ne50c5428b8499488721baab8()
    {
        // The payload's own value plus 8, the 8 being the two 32-bit header fields Read consumes
        // before the payload.
        return Data().__ne50c5428b8499488721baab8() + 8U;
    }

    public uint DeclaredLength()
    {
        return _width;
    }

    public ImageDataType DataType()
    {
        return _imageDataType;
    }

    public RecordBase Data()
    {
        return _imageDataDecoder;
    }
    
    public static ImageData2 Read(Stream stream, uint size)
    {
        var width = StreamExtensions5.ReadUInt32(stream);
        // Read as a uint and cast through int; an unrecognized value is kept and handled by the
        // default branch.
        var imageDataType = (ImageDataType)(int)StreamExtensions5.ReadUInt32(stream);
        
        RecordBase imageDataDecoder;

        // Any exception from a decoder is caught and replaced by an empty FrameKey, so a bad
        // payload still yields a record with the header values.
        try
        {
            switch (imageDataType)
            {
                case ImageDataType.ImageDataTypeBitmap:
                    imageDataDecoder = RawImageFrame.abkj(stream);
                    break;
                
                case ImageDataType.ImageDataTypeMetafile:
                    imageDataDecoder = fal.avwn(stream);
                    break;
                
                default:
                    // size covers the whole record, so the 8 header bytes already read are
                    // subtracted to leave the payload length.
                    imageDataDecoder = FrameKey.Create(stream, (object)imageDataType, size - 8);
                    break;
            }
        }
        catch
        {
            imageDataDecoder = new FrameKey((object)0, 0u);
        }

        return new ImageData2(width, imageDataType, imageDataDecoder);
    }
    
    /// <summary>
    /// The declared length is set to 0 rather than derived from the metafile.
    /// </summary>
    public static ImageData2 FromMetafile(fal metafile)
    {
        return new ImageData2(0, ImageDataType.ImageDataTypeMetafile, (RecordBase)metafile);
    }
    
    /// <summary>
    /// Renders the <see cref="ImageData2"/>.
    /// </summary>
    public void __nea8dcac322bcebc51ac1b747(RenderState4 transform)
    {
        Data().__nea8dcac322bcebc51ac1b747(transform);
    }
    
    /// <summary>
    /// Serializes the <see cref="ImageData2"/>.
    /// </summary>
    public void Write(Stream o4)
    {
        // Field order mirrors Read (length, type, payload); changing one side breaks
        // round-tripping.
        StreamExtensions5.WriteUInt32(o4, DeclaredLength());
        StreamExtensions5.mpl<ImageDataType>(o4, DataType());

        Data().Write(o4);
    }

    /// <summary>
    /// Creates and returns a <see cref="string"/> that formats and represents the current <see cref="ImageData2"/>.
    /// </summary>
    public override string ToString()
    {
        var stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898432116));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));

        // AppendFields returns true, so a space always precedes the closing brace.
        if (AppendFields(stringBuilder))
            stringBuilder.Append(' ');

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }
    
    protected bool AppendFields(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack if the
        // payload's ToString calls nest deeply.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append(ResourceStrings.ResolveString(1898430724));
        builder.Append(__ne50c5428b8499488721baab8().ToString());
        builder.Append(ResourceStrings.ResolveString(1898435149));
        builder.Append(DeclaredLength().ToString());
        builder.Append(ResourceStrings.ResolveString(1898430464));
        builder.Append(DataType().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432102));
        // Appending as object calls the payload's ToString.
        builder.Append((object)Data());

        return true;
    }

    public static bool operator ==(ImageData2 a, ImageData2 b)
    {
        return !(a != b);
    }

    public static bool operator !=(ImageData2 a, ImageData2 b)
    {
        // The same reference, including both null, gives false; a null left side otherwise gives
        // true; in all other cases the result is the negation of Equals.
        return (object)a == (object)b ? false : (object)a == null || !a.Equals(b);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {   
        // Each step multiplies by -1521134295 before adding the next field's hash, so field order
        // affects the result.
        return ((((System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(GetRuntimeType()) * -1521134295) + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(_width)) * -1521134295) + System.Collections.Generic.EqualityComparer<ImageDataType>.Default.GetHashCode(_imageDataType)) * -1521134295 + System.Collections.Generic.EqualityComparer<RecordBase>.Default.GetHashCode(_imageDataDecoder);
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return Equals(obj as ImageData2);
    }

    /// <inheritdoc />
    public bool Equals(ImageData2? other)
    {
        // The payload is compared with RecordBase's default equality, so equal records need
        // payloads that RecordBase.Equals treats as equal.
        return (object)this == (object)other || (
            (object)other != null &&
            GetRuntimeType() == other.GetRuntimeType() &&
            System.Collections.Generic.EqualityComparer<uint>.Default.Equals(_width, other._width) &&
            System.Collections.Generic.EqualityComparer<ImageDataType>.Default.Equals(_imageDataType, other._imageDataType) &&
            System.Collections.Generic.EqualityComparer<RecordBase>.Default.Equals(_imageDataDecoder, other._imageDataDecoder)
        );
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ImageData2"/> class using the copy constructor.
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>A new object that is a copy of this instance.</returns>
    public ImageData2 Clone()
    {
        // Shallow copy: the clone shares the same payload object.
        return new ImageData2(this);
    }
    
    /// <summary>
    /// Gets the property values of the current <see cref="ImageData2"/>.
    /// </summary>
    /// <param name="width">The declared length.</param>
    /// <param name="imageDataType">The data type.</param>
    /// <param name="imageDataDecoder">The data.</param>
    public void Deconstruct(out uint width, out ImageDataType imageDataType, out RecordBase imageDataDecoder)
    {
        width = DeclaredLength();
        imageDataType = DataType();
        imageDataDecoder = Data();
    }
}
