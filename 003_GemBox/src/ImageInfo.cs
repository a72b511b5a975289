/*
 * Stores image metadata (a version that starts at 1, a NameScope header, a Brush3 palette, a bit
 * depth and a list of texts) behind plain getters and setters that check nothing.
 */
using System.Collections.Generic;

internal sealed class ImageInfo {
    ushort version = 1;
    NameScope header;
    Brush3[] palette;
    byte bitDepth;
    /// <summary>
    /// Starts as an empty list, so GetTexts returns a usable list until SetTexts replaces it with
    /// whatever it is given.
    /// </summary>
    IList<string> texts = new List<string>();

    public ushort GetVersion() {
        return this.version;
    }

    public void SetVersion(ushort a) {
        this.version = a;
    }

    public NameScope GetHeader() {
        return this.header;
    }

    public void SetHeader(NameScope a) {
        this.header = a;
    }

    public Brush3[] Palette {
        get {
            return this.palette;
        }

        set {
            this.palette = value;
        }
    }

    public byte GetBitDepth() {
        return this.bitDepth;
    }

    public void SetBitDepth(byte a) {
        this.bitDepth = a;
    }

    public IList<string> GetTexts() {
        return this.texts;
    }

    public void SetTexts(IList<string> a) {
        this.texts = a;
    }
}
