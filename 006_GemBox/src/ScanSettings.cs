/*
 * Settings object built on fixed base arguments that adds an enabled flag, off by default, and a
 * buffer size starting at 256; both are set without validation.
 */
using System.IO.Compression;
using GemBox.Document;

internal sealed class ScanSettings : wb
{
    private bool enabled;
    private int bufferSize = 256;

    internal ScanSettings() : base(CharClassifier.LineFeedBytes, 7, true, false, false, false, false, false)
    {
        // Empty.
    }

    internal bool GetEnabled()
    {
        return enabled;
    }

    internal void SetEnabled(bool value)
    {
        enabled = value;
    }

    internal int GetBufferSize()
    {
        return bufferSize;
    }

    internal void SetBufferSize(int value)
    {
        bufferSize = value;
    }
}
