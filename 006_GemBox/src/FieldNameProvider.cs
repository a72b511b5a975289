/*
 * Supplies four fixed resource strings as the display name, category, identifier and tag of a name
 * provider, built over a package with zero passed to its base.
 */
using System.Runtime.CompilerServices;

internal sealed class FieldNameProvider : NameProviderBase
{
  internal FieldNameProvider(PackageNode package)
    : base(package, 0)
  {
  }

  [SpecialName]
  public override string DisplayName() => ResourceStrings.GetString(-1865389648);

  [SpecialName]
  public override string Category() => ResourceStrings.GetString(-1865389569);

  [SpecialName]
  public override string Identifier() => ResourceStrings.GetString(-1865390061);

  [SpecialName]
  public override string Tag() => ResourceStrings.GetString(-1865389745);
}
