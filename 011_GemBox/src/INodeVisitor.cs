#pragma warning disable CS0108
#nullable enable

internal interface INodeVisitor : TextTarget {
void Visit(GlyphRecord p0);
}
