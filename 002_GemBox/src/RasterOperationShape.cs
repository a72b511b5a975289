/*
 * Holds one drawing record: a rectangle, an origin and extent, a raster operation, offsets, fill,
 * stroke and texture styles, three flag words, a data length and two byte arrays. Draw handles two
 * cases. The PATCOPY operation fills the extent with the graphics state's current fill style,
 * mirroring negative extents. Otherwise, a non-zero data length turns the alpha bytes into a
 * BGRA32 PNG that is built once, cached on the instance, and drawn flipped vertically. Equality,
 * hashing and the text form cover every field, including the cached image, and Copy shares the
 * arrays and cached image with its source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using GemBox.Pdf;
using GemBox.Pdf.Content;

internal sealed partial class RasterOperationShape : Box {
    /// <summary>
    /// Keeps references to the passed arrays; later changes to those arrays show through this
    /// record.
    /// </summary>
    private RasterOperationShape(ResourceContext2 context, uint recordType, IntRect colorSpace, int originX, int originY, int extentWidth, int extentHeight, RasterOperation rasterOp, int clipOffsetX, int clipOffsetY, BrushStyle2 fillStyle, ContentData strokeStyle, TextureStyle textureMode, uint flags, uint maskFlags, uint extraFlags, uint dataLength, byte[] imageBytes, byte[] alphaBytes) : base(context, recordType) {
        this.colorSpace = colorSpace;
        this.originX = originX;
        this.originY = originY;
        this.extentWidth = extentWidth;
        this.extentHeight = extentHeight;
        this.rasterOp = rasterOp;
        this.clipOffsetX = clipOffsetX;
        this.clipOffsetY = clipOffsetY;
        this.fillStyle = fillStyle;
        this.strokeStyle = strokeStyle;
        this.textureMode = textureMode;
        this.flags = flags;
        this.maskFlags = maskFlags;
        this.extraFlags = extraFlags;
        this.dataLength = dataLength;
        this.imageBytes = imageBytes;
        this.alphaBytes = alphaBytes;
    }

    /// <summary>
    /// Copies the cached image as well, so a copy made after drawing reuses the same image and
    /// still compares equal.
    /// </summary>
    protected RasterOperationShape(RasterOperationShape other) : base(other) {
        cachedImage = other.cachedImage;
        colorSpace = other.colorSpace;
        originX = other.originX;
        originY = other.originY;
        extentWidth = other.extentWidth;
        extentHeight = other.extentHeight;
        rasterOp = other.rasterOp;
        clipOffsetX = other.clipOffsetX;
        clipOffsetY = other.clipOffsetY;
        fillStyle = other.fillStyle;
        strokeStyle = other.strokeStyle;
        textureMode = other.textureMode;
        flags = other.flags;
        maskFlags = other.maskFlags;
        extraFlags = other.extraFlags;
        dataLength = other.dataLength;
        imageBytes = other.imageBytes;
        alphaBytes = other.alphaBytes;
    }

    protected override System.Type GetRuntimeType() {
        return typeof(RasterOperationShape);
    }

    public IntRect GetColorSpace() {
        return colorSpace;
    }

    public int GetX() {
        return originX;
    }

    public int GetY() {
        return originY;
    }

    public int GetWidth() {
        return extentWidth;
    }

    public int GetHeight() {
        return extentHeight;
    }

    public RasterOperation GetRasterOp() {
        return rasterOp;
    }

    public int GetOffsetX() {
        return clipOffsetX;
    }

    public int GetOffsetY() {
        return clipOffsetY;
    }

    public BrushStyle2 GetFillStyle() {
        return fillStyle;
    }

    public ContentData GetStrokeStyle() {
        return strokeStyle;
    }

    public TextureStyle GetTextureMode() {
        return textureMode;
    }

    public uint GetFlags() {
        return flags;
    }

    public uint GetMaskFlags() {
        return maskFlags;
    }

    public uint GetExtraFlags() {
        return extraFlags;
    }

    public uint GetDataLength() {
        return dataLength;
    }

    public byte[] GetImageBytes() {
        return imageBytes;
    }

    public byte[] GetAlphaBytes() {
        return alphaBytes;
    }

    /// <summary>
    /// A zero width or height draws nothing, for every raster operation. This also keeps the later
    /// division by height from dividing by zero.
    /// </summary>
    public override void Draw(GraphicsStateTracker graphics) {
        if (GetWidth() == 0 || GetHeight() == 0) {
            return;
        }
        if (GetRasterOp() == RasterOperation.PATCOPY) {
            if (GetWidth() != 0 && GetHeight() != 0) {
                // The fill style comes from the graphics state, not from this record's fillStyle
                // field. Positive extents are drawn directly, with no transform.
                if (GetWidth() > 0 && GetHeight() > 0) {
                    graphics.GetCanvas().DrawRectangle(graphics.GetFillStyle(), default(Stroke), new PreciseRect(GetX(), GetY(), GetWidth(), GetHeight()));
                    return;
                }
                // A negative extent gives a sign of −1, which mirrors that axis. The rectangle is
                // drawn with absolute sizes inside Push and Pop, so the canvas transform is
                // restored afterwards.
                int signX = Math.Sign(GetWidth());
                int signY = Math.Sign(GetHeight());
                int width = Math.Abs(GetWidth());
                int height = Math.Abs(GetHeight());
                graphics.GetCanvas().Push();
                // The scale centre is (X + width/2, Y + height/2). For example, X 0, Y 0,
                // width -10 and height 4 mirrors around (5, 2).
                graphics.GetCanvas().PrependTransform(Matrix3x2.CreateScale(signX, signY, new Vector2(GetX() + width / 2f, GetY() + height / 2f)));
                graphics.GetCanvas().DrawRectangle(graphics.GetFillStyle(), default(Stroke), new PreciseRect(GetX(), GetY(), width, height));
                graphics.GetCanvas().Pop();
            }
            return;
        }
        // Operations other than PATCOPY with a data length of 0 draw nothing.
        if (GetDataLength() != 0u) {
            int height = GetHeight();
            // Each BGRA pixel takes 4 bytes, so the width is bytes ÷ height ÷ 4 with truncation.
            // For example, 800 bytes and height 10 give width 20.
            int width = (int)(GetDataLength() / height / 4L);
            // The encoded image is built only once. Later draws reuse it without checking the
            // current width, height or bytes.
            if (cachedImage == null) {
                Stream imageStream = CreateImageStream(height, width);
                cachedImage = new ImageSource2(imageStream, imageStream, ImageFormat2.Png, imageStream, default(EdgeThickness), 0d);
                // The image is registered in the image cache only when the graphics state has a
                // resource provider.
                graphics.ResourceProvider?.GetImageCache().Add(cachedImage);
            }
            graphics.GetCanvas().Push();
            // Mirrors vertically about y = height/2 and x = width/2, without adding the origin.
            // For example, height 20 mirrors about y = 10.
            graphics.GetCanvas().PrependTransform(Matrix3x2.CreateScale(1f, -1f, new Vector2(width / 2f, height / 2f)));
            graphics.GetCanvas().DrawImage(cachedImage, new PreciseRect(GetX(), GetY(), width, height));
            graphics.GetCanvas().Pop();
        }
    }

    /// <summary>
    /// Treats the alpha bytes as width × height BGRA32 pixels, so the array needs at least
    /// width·height·4 bytes. It encodes them as a single-frame PNG into a new memory stream. Draw
    /// passes that same stream in three argument positions of the image source.
    /// </summary>
    private Stream CreateImageStream(int height, int width) {
        MemoryBuffer<byte> pixels = BufferFactory<byte>.Wrap(new ArraySegment<byte>(GetAlphaBytes()), null, false);
        RasterImageFrame frame = RasterImageFrame.Create(width, height, PixelFormat3.Bgra32, pixels, null, null, double.NaN, double.NaN, null);
        BitmapFrameHolder[] frames = new BitmapFrameHolder[] {
            new BitmapFrameHolder(frame, null)
        };
        MemoryStream output = new MemoryStream();
        EncoderChain encoder = EncoderChain.Default;
        EncodeJob job = new EncodeJob();
        job.SetFormat(ImageFormat3.Png);
        job.SetPixelFormat(PixelFormat3.Bgra32);
        job.Frames = frames;
        job.SetStream(output);
        encoder.WriteSaveRequest(job);
        return output;
    }

    /// <summary>
    /// AppendFields here always returns true, so the closing brace is always preceded by a space.
    /// </summary>
    public override string ToString() {
        StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898438415));
        stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }
        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// A separator is added only when the base record wrote fields. The byte arrays are appended as
    /// objects, so StringBuilder writes each one's type name rather than its contents.
    /// </summary>
    protected override bool AppendFields(StringBuilder builder) {
        if (base.AppendFields(builder)) {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }
        builder.Append(ResourceStrings.ResolveString(1898438463));
        builder.Append(GetColorSpace().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438447));
        builder.Append(GetX());
        builder.Append(ResourceStrings.ResolveString(1898438488));
        builder.Append(GetY());
        builder.Append(ResourceStrings.ResolveString(1898438473));
        builder.Append(GetWidth());
        builder.Append(ResourceStrings.ResolveString(1898438523));
        builder.Append(GetHeight());
        builder.Append(ResourceStrings.ResolveString(1898438501));
        builder.Append(GetRasterOp().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438534));
        builder.Append(GetOffsetX());
        builder.Append(ResourceStrings.ResolveString(1898438582));
        builder.Append(GetOffsetY());
        builder.Append(ResourceStrings.ResolveString(1898438566));
        builder.Append(GetFillStyle().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438610));
        builder.Append(GetStrokeStyle().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438648));
        builder.Append(GetTextureMode().ToString());
        builder.Append(ResourceStrings.ResolveString(1898438628));
        builder.Append(GetFlags());
        builder.Append(ResourceStrings.ResolveString(1898437649));
        builder.Append(GetMaskFlags());
        builder.Append(ResourceStrings.ResolveString(1898437693));
        builder.Append(GetExtraFlags());
        builder.Append(ResourceStrings.ResolveString(1898437675));
        builder.Append(GetDataLength());
        builder.Append(ResourceStrings.ResolveString(1898437712));
        builder.Append((object)GetImageBytes());
        builder.Append(ResourceStrings.ResolveString(1898437698));
        builder.Append((object)GetAlphaBytes());
        return true;
    }

    public static bool operator !=(RasterOperationShape left, RasterOperationShape right) {
        return !(left == right);
    }

    /// <summary>
    /// Two nulls are equal through ReferenceEquals. A null left side never reaches Equals.
    /// </summary>
    public static bool operator ==(RasterOperationShape left, RasterOperationShape right) {
        return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
    }

    /// <summary>
    /// Mixes fields in the same order Equals compares them, including the lazily set cached image.
    /// </summary>
    public override int GetHashCode() {
        return (((((((((((((((((base.GetHashCode() * -1521134295 + EqualityComparer<BitmapImageSource>.Default.GetHashCode(cachedImage)) * -1521134295 + EqualityComparer<IntRect>.Default.GetHashCode(colorSpace)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(originX)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(originY)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(extentWidth)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(extentHeight)) * -1521134295 + EqualityComparer<RasterOperation>.Default.GetHashCode(rasterOp)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(clipOffsetX)) * -1521134295 + EqualityComparer<int>.Default.GetHashCode(clipOffsetY)) * -1521134295 + EqualityComparer<BrushStyle2>.Default.GetHashCode(fillStyle)) * -1521134295 + EqualityComparer<ContentData>.Default.GetHashCode(strokeStyle)) * -1521134295 + EqualityComparer<TextureStyle>.Default.GetHashCode(textureMode)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(flags)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(maskFlags)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(extraFlags)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(dataLength)) * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(imageBytes)) * -1521134295 + EqualityComparer<byte[]>.Default.GetHashCode(alphaBytes);
    }

    public override bool Equals(object obj) {
        return Equals(obj as RasterOperationShape);
    }

    /// <summary>
    /// Going through the object overload turns any other Box type into null through the as-cast.
    /// </summary>
    public sealed override bool Equals(Box other) {
        return Equals((object)other);
    }

    /// <summary>
    /// EqualityComparer&lt;byte[]&gt;.Default compares arrays by reference, so two records holding
    /// equal bytes in different arrays are unequal.
    /// </summary>
    public bool Equals(RasterOperationShape other) {
        return ReferenceEquals(this, other) || (base.Equals(other) && EqualityComparer<BitmapImageSource>.Default.Equals(cachedImage, other.cachedImage) && EqualityComparer<IntRect>.Default.Equals(colorSpace, other.colorSpace) && EqualityComparer<int>.Default.Equals(originX, other.originX) && EqualityComparer<int>.Default.Equals(originY, other.originY) && EqualityComparer<int>.Default.Equals(extentWidth, other.extentWidth) && EqualityComparer<int>.Default.Equals(extentHeight, other.extentHeight) && EqualityComparer<RasterOperation>.Default.Equals(rasterOp, other.rasterOp) && EqualityComparer<int>.Default.Equals(clipOffsetX, other.clipOffsetX) && EqualityComparer<int>.Default.Equals(clipOffsetY, other.clipOffsetY) && EqualityComparer<BrushStyle2>.Default.Equals(fillStyle, other.fillStyle) && EqualityComparer<ContentData>.Default.Equals(strokeStyle, other.strokeStyle) && EqualityComparer<TextureStyle>.Default.Equals(textureMode, other.textureMode) && EqualityComparer<uint>.Default.Equals(flags, other.flags) && EqualityComparer<uint>.Default.Equals(maskFlags, other.maskFlags) && EqualityComparer<uint>.Default.Equals(extraFlags, other.extraFlags) && EqualityComparer<uint>.Default.Equals(dataLength, other.dataLength) && EqualityComparer<byte[]>.Default.Equals(imageBytes, other.imageBytes) && EqualityComparer<byte[]>.Default.Equals(alphaBytes, other.alphaBytes));
    }

    /// <summary>
    /// Returns a copy that shares the arrays and cached image with this record.
    /// </summary>
    public override RasterOperationShape Copy() {
        return new RasterOperationShape(this);
    }
}
