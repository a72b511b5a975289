/*
 * Defines the contract for image encoders: name, description, reading, format checks, a content
 * writer and scaling are required, while the Accepts hooks default to false, IsEnabled defaults to
 * true and TryGetImage to no result. Derived classes use TryComputeScale to size images down and
 * WritePages to send every image of the options through one writer.
 */
using System;
using System.IO;

internal abstract class ImageEncoder3 {
    public abstract string GetName();
    public abstract string GetDescription();
    public abstract ImageReaderBase ReadImage(Stream stream);
    public abstract bool CanHandle(ImageFormat2 format);
    public abstract ContentStream CreateWriter(DecoderOptions options);
    public abstract Stream ApplyScaling(Stream stream, double width, double height, double resolution);
    protected ImageEncoder3() { }
    public virtual bool IsEnabled() => true;
    public virtual bool TryGetImage(ImageRequest request, out ImageReaderBase reader) { reader = null; return false; }
    public virtual bool AcceptsDocument(DecoderOptions options) => false;
    public virtual bool AcceptsBlock(BlockPart block) => false;
    public virtual bool AcceptsRun(InlineRun run) => false;
    public virtual bool AcceptsTable(TableNode table) => false;
    public virtual bool AcceptsShape(PageState shape) => false;
    public virtual bool AcceptsPicture(PictureNode picture) => false;
    public virtual bool AcceptsField(TerrainGrid field) => false;

    /// <summary>
    /// Picks the larger of the two ratios so both target sides are covered, and only shrinks.
    /// Example: 2000×1000 pixels, target 144×72 points at 96 gives 0.096 both ways, so 192×96 and
    /// true. A scale of 1 or more keeps the size and returns false, as does rounding down to zero.
    /// </summary>
    private protected static bool TryComputeScale(int width, int height, double targetWidth, double targetHeight, double resolution, out int scaledWidth, out int scaledHeight, out double scale) {
        scale = Math.Max(targetWidth / 72 * resolution / width, targetHeight / 72 * resolution / height);
        if (scale < 1) {
            scaledWidth = (int)(scale * width + 0.5);
            scaledHeight = (int)(scale * height + 0.5);
            return scaledWidth > 0 && scaledHeight > 0;
        }
        scaledWidth = width;
        scaledHeight = height;
        return false;
    }

    /// <summary>
    /// The using block disposes the writer after the last image, even if adding one throws.
    /// </summary>
    protected void WritePages(DecoderOptions options) {
        using (ContentStream writer = CreateWriter(options)) {
            foreach (IImageReader reader in options.Images) {
                writer.AddImage(reader.Frames(), default, DecodeOptions.Default, default, default);
            }
        }
    }
}
