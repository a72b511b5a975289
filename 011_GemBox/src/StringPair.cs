internal sealed partial class StringPair : cgq<StringPair> {
    public StringPair() {
    }

    public StringPair(string appNameUTF8, string appNameUTF16) {
        Name(appNameUTF8);
        Comment(appNameUTF16);
    }

    public string Name() {
        return tar;
    }
    public void Name(string value) {
        tar = value;
    }
    public string Comment() {
        return tas;
    }
    public void Comment(string value) {
        tas = value;
    }

    /// <summary>
    /// Name is read as UTF-8 up to a single zero byte, then Comment as UTF-16 up to a zero pair.
    /// The pooled buffer holds 0x1000 bytes and is returned in finally.
    /// </summary>
    public override void Deserialize(System.IO.BinaryReader binaryReader) {
        StringPair.bro info;
        info.taw = binaryReader;
        info.tav = cot<byte>.xtv().__n53e0762e60737ac9c105962b(0x1000);
        try {
            StringPair.brp infoPart;
            infoPart.tax = 0;
            do {
            } while (ReadNextByte(ref info, ref infoPart) != 0);
            // The length minus one drops the terminating zero.
            Name(System.Text.Encoding.UTF8.GetString(info.tav, 0, infoPart.tax - 1));
            infoPart.tax = 0;
            do {
            } while (ReadNextByte(ref info, ref infoPart) != 0 | ReadNextByte(ref info, ref infoPart) != 0);
            // The length minus two drops the two-byte terminator.
            Comment(System.Text.Encoding.Unicode.GetString(info.tav, 0, infoPart.tax - 2));
        }
        finally { cot<byte>.xtv().__nc265b765bd731d297b554014(info.tav, false); }
    }

    /// <summary>
    /// Written without length prefixes; the zero terminators of one and two bytes are what
    /// Deserialize scans for.
    /// </summary>
    public override void Serialize(System.IO.BinaryWriter binaryWriter) {
        eaz.aflz(binaryWriter, Name(), System.Text.Encoding.UTF8, false);
        binaryWriter.Write((byte) 0);
        eaz.aflz(binaryWriter, Comment(), System.Text.Encoding.Unicode, false);
        binaryWriter.Write((ushort) 0);
    }

    private static byte ReadNextByte(ref StringPair.bro info, ref StringPair.brp infoPart) {
        return info.tav[infoPart.tax++] = info.taw.ReadByte();
    }
}
