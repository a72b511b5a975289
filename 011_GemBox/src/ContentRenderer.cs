#pragma warning disable CS0108
#nullable enable

internal interface ContentRenderer {
void Write(Document2 p0, string p1, System.IO.Stream p2);
}
