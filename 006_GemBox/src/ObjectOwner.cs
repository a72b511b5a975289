/// <summary>
/// Name provider for a package node, built with 0 passed to its base. Prefix, title and key come
/// from resource strings, and the suffix is empty.
/// </summary>
internal sealed class ObjectOwner : NameProviderBase {
    public ObjectOwner(PackageNode node)
      : base(node, 0) {
    }

    public override string Prefix() => ResourceStrings.GetString(-1865394897);

    public override string Title() => ResourceStrings.GetString(-1865394849);

    public override string Key() => ResourceStrings.GetString(-1865394802);

    public override string Suffix() => string.Empty;
}
