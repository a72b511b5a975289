/*
 * Holds a fixed catalog of StyleDescriptor2 instances as static readonly fields. Each instance is
 * built once by Create from seven optional strings read through ResourceStrings, plus a
 * DescriptorFlags value. EnumerateSegments hands out the eight numbered segment descriptors as one
 * sequence. All the fields are static initializers, so they are set before EnumerateSegments or
 * any other static member can run, and the sequence never yields an unset field.
 */
#nullable disable
using System.Collections.Generic;

/// <summary>
/// Abstract with only a protected constructor, so it is never instantiated directly, and its
/// descriptors are reached through the static fields alone.
/// </summary>
internal abstract class SegmentDefinitions : DescriptorCatalog
{
	#region Static members

	/// <summary>
	/// RootDescriptor and AuxiliaryDescriptor fill only the first, third and sixth string
	/// arguments, leave the rest null, and carry no flags.
	/// </summary>
	public static readonly StyleDescriptor2 RootDescriptor = Create(ResourceStrings.GetString(-1865079805), null, ResourceStrings.GetString(-1865079687), null, null, ResourceStrings.GetString(-1865225269), null, DescriptorFlags.None);
	/// <summary>
	/// Part descriptors 1 to 5 fill all seven string arguments. Descriptors 1, 2, 3 and 5 are
	/// marked InternalOnly, while PartDescriptor4 is marked Shared.
	/// </summary>
	public static readonly StyleDescriptor2 PartDescriptor1 = Create(ResourceStrings.GetString(-1865003569), ResourceStrings.GetString(-1865079621), ResourceStrings.GetString(-1865003611), ResourceStrings.GetString(-1865079581), ResourceStrings.GetString(-1865082065), ResourceStrings.GetString(-1865222696), ResourceStrings.GetString(-1865082082), DescriptorFlags.InternalOnly);
	/// <summary>
	/// PartDescriptor2 and PartDescriptor3 pass the same resources as their third, sixth and
	/// seventh arguments and differ only in the other four.
	/// </summary>
	public static readonly StyleDescriptor2 PartDescriptor2 = Create(ResourceStrings.GetString(-1865082011), ResourceStrings.GetString(-1865082028), ResourceStrings.GetString(-1865081947), ResourceStrings.GetString(-1865023270), ResourceStrings.GetString(-1865081885), ResourceStrings.GetString(-1865397095), ResourceStrings.GetString(-1865081902), DescriptorFlags.InternalOnly);
	public static readonly StyleDescriptor2 PartDescriptor3 = Create(ResourceStrings.GetString(-1865082311), ResourceStrings.GetString(-1865082349), ResourceStrings.GetString(-1865081947), ResourceStrings.GetString(-1865021694), ResourceStrings.GetString(-1865082257), ResourceStrings.GetString(-1865397095), ResourceStrings.GetString(-1865081902), DescriptorFlags.InternalOnly);
	public static readonly StyleDescriptor2 PartDescriptor4 = Create(ResourceStrings.GetString(-1865017660), ResourceStrings.GetString(-1865394138), ResourceStrings.GetString(-1865082274), ResourceStrings.GetString(-1865082194), ResourceStrings.GetString(-1865394008), ResourceStrings.GetString(-1865222754), ResourceStrings.GetString(-1865082134), DescriptorFlags.Shared);
	public static readonly StyleDescriptor2 PartDescriptor5 = Create(ResourceStrings.GetString(-1865082575), ResourceStrings.GetString(-1865388722), ResourceStrings.GetString(-1865403692), ResourceStrings.GetString(-1865392573), ResourceStrings.GetString(-1865388686), ResourceStrings.GetString(-1865225537), ResourceStrings.GetString(-1865082592), DescriptorFlags.InternalOnly);
	public static readonly StyleDescriptor2 AuxiliaryDescriptor = Create(ResourceStrings.GetString(-1865082512), null, ResourceStrings.GetString(-1865404112), null, null, ResourceStrings.GetString(-1865225308), null, DescriptorFlags.None);
	/// <summary>
	/// BaseSegmentDescriptor and the eight numbered SegmentDescriptor fields all pass the same
	/// resource as their fourth argument and leave the third, fifth and sixth null. The base entry
	/// also leaves the second argument null, whereas each numbered one sets it.
	/// </summary>
	public static readonly StyleDescriptor2 BaseSegmentDescriptor = Create(ResourceStrings.GetString(-1865341143), null, null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865082475), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor1 = Create(ResourceStrings.GetString(-1865082383), ResourceStrings.GetString(-1865276043), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865082398), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor2 = Create(ResourceStrings.GetString(-1865082422), ResourceStrings.GetString(-1865273945), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865082822), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor3 = Create(ResourceStrings.GetString(-1865082878), ResourceStrings.GetString(-1865275222), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865082765), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor4 = Create(ResourceStrings.GetString(-1865082789), ResourceStrings.GetString(-1865278036), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865082805), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor5 = Create(ResourceStrings.GetString(-1865082733), ResourceStrings.GetString(-1865388426), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865082748), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor6 = Create(ResourceStrings.GetString(-1865082644), ResourceStrings.GetString(-1865388501), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865082659), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor7 = Create(ResourceStrings.GetString(-1865081051), ResourceStrings.GetString(-1865272275), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865081066), DescriptorFlags.None);
	public static readonly StyleDescriptor2 SegmentDescriptor8 = Create(ResourceStrings.GetString(-1865080962), ResourceStrings.GetString(-1865388519), null, ResourceStrings.GetString(-1865082519), null, null, ResourceStrings.GetString(-1865080978), DescriptorFlags.None);
	/// <summary>
	/// The two linked descriptors share one fifth argument, pass string.Empty rather than null as
	/// the sixth, and are flagged Shared.
	/// </summary>
	public static readonly StyleDescriptor2 LinkedDescriptor1 = Create(ResourceStrings.GetString(-1865080906), ResourceStrings.GetString(-1865390056), ResourceStrings.GetString(-1865080917), ResourceStrings.GetString(-1865080854), ResourceStrings.GetString(-1865215338), string.Empty, ResourceStrings.GetString(-1864993541), DescriptorFlags.Shared);
	public static readonly StyleDescriptor2 LinkedDescriptor2 = Create(ResourceStrings.GetString(-1865081317), ResourceStrings.GetString(-1865389325), ResourceStrings.GetString(-1865081218), ResourceStrings.GetString(-1865081157), ResourceStrings.GetString(-1865215338), string.Empty, ResourceStrings.GetString(-1864993661), DescriptorFlags.Shared);
	/// <summary>
	/// FlagDescriptor, ReferenceDescriptor and IndexDescriptor set the first and fourth arguments,
	/// and ReferenceDescriptor also sets the second. All three leave the seventh null and carry no
	/// flags.
	/// </summary>
	public static readonly StyleDescriptor2 FlagDescriptor = Create(ResourceStrings.GetString(-1865347182), null, null, ResourceStrings.GetString(-1865081110), null, null, null, DescriptorFlags.None);
	public static readonly StyleDescriptor2 ReferenceDescriptor = Create(ResourceStrings.GetString(-1865081582), ResourceStrings.GetString(-1865388171), null, ResourceStrings.GetString(-1865388105), null, null, null, DescriptorFlags.None);
	public static readonly StyleDescriptor2 IndexDescriptor = Create(ResourceStrings.GetString(-1865058694), null, null, ResourceStrings.GetString(-1865023311), null, null, null, DescriptorFlags.None);
	#endregion

	protected SegmentDefinitions()
	{
	}

	#region Static members

	/// <summary>
	/// Lazy iterator: nothing runs until enumeration starts. Each enumeration yields the same eight
	/// instances in numeric order from one to eight, and BaseSegmentDescriptor is not part of the
	/// sequence.
	/// </summary>
	public static IEnumerable<StyleDescriptor2> EnumerateSegments()
	{
		yield return SegmentDescriptor1;
		yield return SegmentDescriptor2;
		yield return SegmentDescriptor3;
		yield return SegmentDescriptor4;
		yield return SegmentDescriptor5;
		yield return SegmentDescriptor6;
		yield return SegmentDescriptor7;
		yield return SegmentDescriptor8;
	}

	#endregion
}
