/*
 * Mutable holder for encoding settings: the target stream, format settings, start offset and
 * whether the stream is left open, plus optional frame lists, a palette filter, a resolution
 * header and a verification flag. The stream constructor sets only its four arguments. Every other
 * field starts at its default, except verifying, which starts true.
 */
using System.Collections.Generic;
using System.IO;

internal sealed class EncodeOptions : IOptions
{
    private Stream stream;
    private ImageFormat2 settings;
    private PixelFormat2 layout;
    private int offset;
    private bool leaveOpen;
    private IList<FrameHolder> entries;
    /// <summary>
    /// This is the only field with a non-default starting value; it stays true unless SetVerifying
    /// turns it off.
    /// </summary>
    private bool verifying = true;
    private PaletteEntry filter;
    private ResolutionSettings header;
    private IList<FrameMetadata> blocks;

    public EncodeOptions() { }

    public EncodeOptions(Stream stream, ImageFormat2 settings, int offset = 0, bool leaveOpen = false)
    {
        this.SetStream(stream);
        this.SetSettings(settings);
        this.SetOffset(offset);
        this.SetLeaveOpen(leaveOpen);
    }

    public Stream GetStream() => stream;

    public void SetStream(Stream value) => stream = value;

    public ImageFormat2 GetSettings() => settings;

    public void SetSettings(ImageFormat2 value) => settings = value;

    public PixelFormat2 GetLayout() => layout;

    public void SetLayout(PixelFormat2 value) => layout = value;

    public int GetOffset() => offset;

    public void SetOffset(int value) => offset = value;

    public bool IsLeaveOpen() => leaveOpen;

    public void SetLeaveOpen(bool value) => leaveOpen = value;

    public IList<FrameHolder> Entries { get => entries; set => entries = value; }

    public bool IsVerifying() => verifying;

    public void SetVerifying(bool value) => verifying = value;

    public PaletteEntry GetFilter() => filter;

    public void SetFilter(PaletteEntry value) => filter = value;

    public ResolutionSettings Header { get => header; set => header = value; }

    public IList<FrameMetadata> Blocks { get => blocks; set => blocks = value; }
}
