/// <summary>
/// Text options with line break '\n' and buffer size 256 by default, both settable, over fixed base
/// settings: ByteClassifier.Default, 7 and six flags.
/// </summary>
internal sealed class TextFormatOptions : FormatOptionsBase
{
    private char lineBreak = '\n';
    private int bufferSize = 256;

    internal TextFormatOptions() : base(ByteClassifier.Default, 7, true, true, false, true, false, false)
    {
    }

    internal char GetLineBreak() => this.lineBreak;

    internal void SetLineBreak(char value) => this.lineBreak = value;

    internal int GetBufferSize() => this.bufferSize;

    internal void SetBufferSize(int value) => this.bufferSize = value;
}
