#pragma warning disable CS0108
#nullable enable

internal interface IStreamFilter : System.IDisposable {
bool TryDecode(StreamAccess p0, ColumnIndex p1, byte[] p2, int p3, int p4, PdfStream p5, bool p6, out byte[] p7, out int p8, out int p9);
bool CanDecode(PdfStream p0);
}
