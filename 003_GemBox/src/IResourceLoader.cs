/// <summary>
/// Loads an IEmbeddedResource from a Uri and RelationshipKind, and separately accepts one for
/// Cache.
/// </summary>
internal interface IResourceLoader {
  IEmbeddedResource Load(global::System.Uri p1, RelationshipKind p2);

  void Cache(IEmbeddedResource p1);
}
