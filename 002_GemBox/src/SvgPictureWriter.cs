/*
 * Writes page 0 of a document as SVG. It records the page into an SKPicture, lets
 * LayoutHelpers.aooa derive an integer output width and height from the picture size and the
 * settings' margins, then replays the picture onto an SKSvgCanvas of that size, scaled to fit.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows;
using SkiaSharp;

internal sealed class SvgPictureWriter :
    ImageWriterBase
{
public SvgPictureWriter(IImageSettings transform, DrawingSurface outputParameters) : base( outputParameters) =>
                                                              _settings = transform ?? throw new ArgumentNullException(nameof(transform));
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
                                   private readonly IImageSettings _settings;
public override void Write(IDocumentModel obj, string? fileNameExtension, Stream stream)
                {
                    using SKPicture image = PageImageWriter.CreatePicture(obj, 0, _settings, rgl, out SKSize imageSize);
                    LayoutHelpers.aooa((DoubleSize)imageSize, _settings.GetMarginLeft(), _settings.__n03dd5d6345cdedbfac47ac91(), LayoutHelpers.aonv(_settings), LayoutHelpers.aonw(_settings), 72, 0, out int width, out int height, out _, out _);

                    // The SVG canvas is disposed before the picture when the method ends, and the
                    // SVG output in the stream is completed on that disposal.
                    using var imageStream = SKSvgCanvas.Create(new SKRect(0f, 0f, width, height), stream);
                    // Scales each axis on its own: a 200 by 100 picture written at 400 by 100 gets
                    // factors 2 and 1.
                    var matrix = new SKMatrix((float)(width / imageSize.Width), 0f, 0f, 0f, (float)(height / imageSize.Height), 0f, 0f, 0f, 1f);
                    imageStream.DrawPicture(image, ref matrix, null);
                }
}
