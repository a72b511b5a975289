/// <summary>
/// Extends IPathSink with one extra Visit method taking a ContentElement.
/// </summary>
internal interface IContentVisitor : IPathSink {
  void Visit(ContentElement p1);
}
