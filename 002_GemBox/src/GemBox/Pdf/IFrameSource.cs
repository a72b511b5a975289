namespace GemBox.Pdf {

internal interface IFrameSource : System.IDisposable {
    JpegColorSpace GetColorSpace();
    ITableInfo[] GetFrames();
    FloatBlock[] GetEntries();
}

} // root.GemBox.Pdf
