/*
 * Decodes an image row by row: each row is first LZW-decompressed into its buffer. Only under
 * horizontal placement is the delta predictor then undone in place, using the bits per component,
 * the settings and the reversed flag.
 */
using System;

internal sealed class ImageTileRenderer : BilevelDecoderBase
{
  private readonly ImageSettings2 settings;
  private readonly bool reversed;

  public ImageTileRenderer(
    MemoryPool pool,
    int width,
    int height,
    ImageSettings2 settings,
    ImagePlacement placement,
    bool reversed)
    : base(pool, width, height, placement)
  {
    this.settings = settings;
    this.reversed = reversed;
  }

  protected override void DrawRow(
    ByteReader reader,
    int x,
    int y,
    Span<byte> row)
  {
    new LzwDecoder(reader).Decode(row);
    // Prediction can only be undone once the row is fully decompressed, so this check must stay
    // after Decode.
    if (this.GetPlacement() != ImagePlacement.Horizontal)
      return;
    DeltaPredictor.Reverse(row, this.GetBitsPerComponent(), this.settings, this.reversed);
  }

  protected override void OnDrawingChanged(bool value)
  {
  }
}
