/*
 * Holds a fixed set of StyleDescriptor2 instances, built once by DescriptorCatalog.Create when the
 * type is first used, each from resource-string arguments and a DescriptorFlags value. Callers
 * read the descriptors as static fields. GetAll yields a subset of them, and the static
 * constructor has already run by the time enumeration reads them.
 */
using System.Collections.Generic;
/// <summary>
/// Abstract with a protected constructor, so only subclasses can be instantiated; the descriptors
/// themselves are static state shared by all of them.
/// </summary>
internal abstract class ValueDescriptors : DescriptorCatalog {
/// <summary>
/// Each field is assigned exactly once in the static constructor and is readonly afterwards, so
/// every reader sees the same instance.
/// </summary>
public static readonly StyleDescriptor2 Name;
public static readonly StyleDescriptor2 Internal;
public static readonly StyleDescriptor2 Source;
public static readonly StyleDescriptor2 Target;
public static readonly StyleDescriptor2 Caption;
public static readonly StyleDescriptor2 Label;
public static readonly StyleDescriptor2 Comment;
public static readonly StyleDescriptor2 Category;
public static readonly StyleDescriptor2 Title;
public static readonly StyleDescriptor2 Hint;
public static readonly StyleDescriptor2 Alias;
public static readonly StyleDescriptor2 Format;
public static readonly StyleDescriptor2 Unit;
public static readonly StyleDescriptor2 Scale;
public static readonly StyleDescriptor2 Precision;
public static readonly StyleDescriptor2 Minimum;
public static readonly StyleDescriptor2 Maximum;
public static readonly StyleDescriptor2 Step;
public static readonly StyleDescriptor2 Prefix;
public static readonly StyleDescriptor2 Suffix;
public static readonly StyleDescriptor2 Description;
public static readonly StyleDescriptor2 Tooltip;
/// <summary>
/// Every call passes seven string-or-null arguments followed by a flag. Which positions are null
/// differs from one descriptor to the next, so keep the argument order intact when editing a line.
/// </summary>
static ValueDescriptors() {
// Name and Title supply only the first, third and sixth arguments and use DescriptorFlags.None.
Name = DescriptorCatalog.Create(ResourceStrings.GetString(-1865079805), null, ResourceStrings.GetString(-1865399956), null, null, ResourceStrings.GetString(-1865225269), null, DescriptorFlags.None);
// Internal and Caption share resource keys for their third and sixth arguments. Internal, Source,
// Target, Caption, Label and Category are the descriptors flagged InternalOnly.
Internal = DescriptorCatalog.Create(ResourceStrings.GetString(-1865003569), ResourceStrings.GetString(-1865079621), ResourceStrings.GetString(-1865003282), ResourceStrings.GetString(-1865081598), ResourceStrings.GetString(-1865082065), ResourceStrings.GetString(-1865222696), ResourceStrings.GetString(-1865082082), DescriptorFlags.InternalOnly);
// Source and Target share the same resource keys in the third, sixth and seventh positions and
// differ in the rest.
Source = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082011), ResourceStrings.GetString(-1865082028), ResourceStrings.GetString(-1865081947), ResourceStrings.GetString(-1865023270), ResourceStrings.GetString(-1865081885), ResourceStrings.GetString(-1865397095), ResourceStrings.GetString(-1865081902), DescriptorFlags.InternalOnly);
Target = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082311), ResourceStrings.GetString(-1865082349), ResourceStrings.GetString(-1865081947), ResourceStrings.GetString(-1865021694), ResourceStrings.GetString(-1865082257), ResourceStrings.GetString(-1865397095), ResourceStrings.GetString(-1865081902), DescriptorFlags.InternalOnly);
Caption = DescriptorCatalog.Create(ResourceStrings.GetString(-1865081422), ResourceStrings.GetString(-1865081425), ResourceStrings.GetString(-1865003282), ResourceStrings.GetString(-1865081391), ResourceStrings.GetString(-1865081737), ResourceStrings.GetString(-1865222696), ResourceStrings.GetString(-1865081754), DescriptorFlags.InternalOnly);
Label = DescriptorCatalog.Create(ResourceStrings.GetString(-1865081783), ResourceStrings.GetString(-1865081691), ResourceStrings.GetString(-1865081643), ResourceStrings.GetString(-1865084138), ResourceStrings.GetString(-1865084082), ResourceStrings.GetString(-1865083970), ResourceStrings.GetString(-1865083996), DescriptorFlags.InternalOnly);
// Comment, Prefix and Suffix are the only descriptors created with
// DescriptorFlags.InternalAndApril.
Comment = DescriptorCatalog.Create(ResourceStrings.GetString(-1865017660), ResourceStrings.GetString(-1865394138), ResourceStrings.GetString(-1865214678), ResourceStrings.GetString(-1865394056), ResourceStrings.GetString(-1865394008), ResourceStrings.GetString(-1865222754), ResourceStrings.GetString(-1865082134), DescriptorFlags.InternalAndApril);
Category = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082575), ResourceStrings.GetString(-1865388722), ResourceStrings.GetString(-1865403692), ResourceStrings.GetString(-1865392573), ResourceStrings.GetString(-1865388686), ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865082592), DescriptorFlags.InternalOnly);
Title = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082512), null, ResourceStrings.GetString(-1865404112), null, null, ResourceStrings.GetString(-1865225308), null, DescriptorFlags.None);
// Hint through Step all pass the same resource key as the fourth argument and null as the third,
// fifth and sixth. Hint alone also leaves the second argument null.
Hint = DescriptorCatalog.Create(ResourceStrings.GetString(-1865341143), null, null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865082475), DescriptorFlags.None);
Alias = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082383), ResourceStrings.GetString(-1865276043), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865082398), DescriptorFlags.None);
Format = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082422), ResourceStrings.GetString(-1865273945), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865082822), DescriptorFlags.None);
Unit = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082878), ResourceStrings.GetString(-1865275222), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865082765), DescriptorFlags.None);
Scale = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082789), ResourceStrings.GetString(-1865278036), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865082805), DescriptorFlags.None);
Precision = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082733), ResourceStrings.GetString(-1865388426), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865082748), DescriptorFlags.None);
Minimum = DescriptorCatalog.Create(ResourceStrings.GetString(-1865082644), ResourceStrings.GetString(-1865388501), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865082659), DescriptorFlags.None);
Maximum = DescriptorCatalog.Create(ResourceStrings.GetString(-1865081051), ResourceStrings.GetString(-1865272275), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865081066), DescriptorFlags.None);
Step = DescriptorCatalog.Create(ResourceStrings.GetString(-1865080962), ResourceStrings.GetString(-1865388519), null, ResourceStrings.GetString(-1865388444), null, null, ResourceStrings.GetString(-1865080978), DescriptorFlags.None);
// Prefix and Suffix pass string.Empty instead of null as the sixth argument and share the same
// fifth resource key.
Prefix = DescriptorCatalog.Create(ResourceStrings.GetString(-1865080906), ResourceStrings.GetString(-1865390056), ResourceStrings.GetString(-1865214078), ResourceStrings.GetString(-1865390002), ResourceStrings.GetString(-1865215338), string.Empty, ResourceStrings.GetString(-1864993541), DescriptorFlags.InternalAndApril);
Suffix = DescriptorCatalog.Create(ResourceStrings.GetString(-1865081317), ResourceStrings.GetString(-1865389325), ResourceStrings.GetString(-1865215355), ResourceStrings.GetString(-1865389785), ResourceStrings.GetString(-1865215338), string.Empty, ResourceStrings.GetString(-1864993661), DescriptorFlags.InternalAndApril);
// Description supplies only the first and fourth arguments.
Description = DescriptorCatalog.Create(ResourceStrings.GetString(-1865347182), null, null, ResourceStrings.GetString(-1864994124), null, null, null, DescriptorFlags.None);
// Tooltip fills every position except the sixth and uses DescriptorFlags.None.
Tooltip = DescriptorCatalog.Create(ResourceStrings.GetString(-1865083918), ResourceStrings.GetString(-1865083931), ResourceStrings.GetString(-1865083957), ResourceStrings.GetString(-1865084291), ResourceStrings.GetString(-1865084250), null, ResourceStrings.GetString(-1865084267), DescriptorFlags.None);
}
/// <summary>
/// Protected so only derived classes can call it; it sets no state.
/// </summary>
protected ValueDescriptors() {
}
/// <summary>
/// Yields only the eight descriptors from Alias through Step, in declaration order; the other
/// fields are reachable only directly. The iterator is lazy, so each enumeration reads the fields
/// again.
/// </summary>
public static IEnumerable<StyleDescriptor2> GetAll() {
yield return Alias;
yield return Format;
yield return Unit;
yield return Scale;
yield return Precision;
yield return Minimum;
yield return Maximum;
yield return Step;
}
}
