/*
 * Defines a fixed set of catalog entries as static read-only fields, each built once during type
 * initialization by passing string-table lookups, nulls and an EntryFlags value to
 * CatalogBase.CreateEntry. The class is abstract, so its entries are reached through the type
 * itself. EnumerateEntries hands callers a fixed, lazily produced sequence of eight of these
 * entries, and the rest are reached only by field name. Related entries often repeat the same
 * lookup keys in the same argument positions, so changing a key in one initializer changes only
 * that entry and not its siblings.
 */
using System.Collections.Generic;

internal abstract class CodeCatalog : CatalogBase
{
	/// <summary>
	/// Each field comes from one CreateEntry call with seven string-or-null arguments followed by
	/// flags, and the initializers run once, in textual order, when the type is first initialized.
	/// NoneEntry and ProfileEntry fill only the first, third and sixth positions and use
	/// EntryFlags.None.
	/// </summary>
	public static readonly CatalogEntry NoneEntry = CatalogBase.CreateEntry(StringTable.GetString(247094192), null, StringTable.GetString(247096500), null, null, StringTable.GetString(247220522), null, EntryFlags.None);
	/// <summary>
	/// SessionEntry, UserEntry, GroupEntry, RoleEntry, PermissionEntry and AuditEntry fill all
	/// seven positions and are marked InternalOnly. UserEntry and GroupEntry pass the same lookups
	/// in the third, sixth and seventh positions, and SessionEntry and RoleEntry share the third
	/// and sixth.
	/// </summary>
	public static readonly CatalogEntry SessionEntry = CatalogBase.CreateEntry(StringTable.GetString(247094232), StringTable.GetString(247094220), StringTable.GetString(247096554), StringTable.GetString(247097135), StringTable.GetString(247093905), StringTable.GetString(247227764), StringTable.GetString(247094014), EntryFlags.InternalOnly);
	public static readonly CatalogEntry UserEntry = CatalogBase.CreateEntry(StringTable.GetString(247093975), StringTable.GetString(247093956), StringTable.GetString(247094551), StringTable.GetString(247094613), StringTable.GetString(247094669), StringTable.GetString(247407420), StringTable.GetString(247094778), EntryFlags.InternalOnly);
	public static readonly CatalogEntry GroupEntry = CatalogBase.CreateEntry(StringTable.GetString(247094739), StringTable.GetString(247094333), StringTable.GetString(247094551), StringTable.GetString(247094281), StringTable.GetString(247094458), StringTable.GetString(247407420), StringTable.GetString(247094778), EntryFlags.InternalOnly);
	public static readonly CatalogEntry RoleEntry = CatalogBase.CreateEntry(StringTable.GetString(247097183), StringTable.GetString(247097162), StringTable.GetString(247096554), StringTable.GetString(247097340), StringTable.GetString(247096866), StringTable.GetString(247227764), StringTable.GetString(247096851), EntryFlags.InternalOnly);
	public static readonly CatalogEntry PermissionEntry = CatalogBase.CreateEntry(StringTable.GetString(247096932), StringTable.GetString(247096912), StringTable.GetString(247096960), StringTable.GetString(247097027), StringTable.GetString(247097707), StringTable.GetString(247097691), StringTable.GetString(247097681), EntryFlags.InternalOnly);
	/// <summary>
	/// SystemEntry is marked InternalShared, as are the two extended entries further down, unlike
	/// the InternalOnly entries around it.
	/// </summary>
	public static readonly CatalogEntry SystemEntry = CatalogBase.CreateEntry(StringTable.GetString(247094443), StringTable.GetString(247094431), StringTable.GetString(247046000), StringTable.GetString(247097759), StringTable.GetString(247095149), StringTable.GetString(247227652), StringTable.GetString(247095137), EntryFlags.InternalShared);
	public static readonly CatalogEntry AuditEntry = CatalogBase.CreateEntry(StringTable.GetString(247095222), StringTable.GetString(247095207), StringTable.GetString(247095270), StringTable.GetString(247095234), StringTable.GetString(247425133), StringTable.GetString(247227892), StringTable.GetString(247094895), EntryFlags.InternalOnly);
	public static readonly CatalogEntry ProfileEntry = CatalogBase.CreateEntry(StringTable.GetString(247094975), null, StringTable.GetString(247094950), null, null, StringTable.GetString(247227804), null, EntryFlags.None);
	/// <summary>
	/// ContactEntry and the eight entries after it pass the same lookup in the fourth position and
	/// null in the third, fifth and sixth. ContactEntry alone also leaves the second position null.
	/// </summary>
	public static readonly CatalogEntry ContactEntry = CatalogBase.CreateEntry(StringTable.GetString(247095032), null, null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095592), EntryFlags.None);
	public static readonly CatalogEntry PhoneEntry = CatalogBase.CreateEntry(StringTable.GetString(247095556), StringTable.GetString(247239366), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095671), EntryFlags.None);
	public static readonly CatalogEntry EmailEntry = CatalogBase.CreateEntry(StringTable.GetString(247095631), StringTable.GetString(247238008), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095743), EntryFlags.None);
	public static readonly CatalogEntry FaxEntry = CatalogBase.CreateEntry(StringTable.GetString(247095703), StringTable.GetString(247236717), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095686), EntryFlags.None);
	public static readonly CatalogEntry PagerEntry = CatalogBase.CreateEntry(StringTable.GetString(247095774), StringTable.GetString(247242095), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095758), EntryFlags.None);
	public static readonly CatalogEntry MobileEntry = CatalogBase.CreateEntry(StringTable.GetString(247095334), StringTable.GetString(247373180), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095321), EntryFlags.None);
	public static readonly CatalogEntry WorkPhoneEntry = CatalogBase.CreateEntry(StringTable.GetString(247095409), StringTable.GetString(247373162), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095392), EntryFlags.None);
	public static readonly CatalogEntry HomePhoneEntry = CatalogBase.CreateEntry(StringTable.GetString(247095480), StringTable.GetString(247236078), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095467), EntryFlags.None);
	public static readonly CatalogEntry OtherPhoneEntry = CatalogBase.CreateEntry(StringTable.GetString(247095427), StringTable.GetString(247095539), null, StringTable.GetString(247097807), null, null, StringTable.GetString(247095518), EntryFlags.None);
	/// <summary>
	/// ExtendedEntry and ExtendedAltEntry share the fifth lookup and pass string.Empty, not null,
	/// in the sixth position, so keep that difference when editing either one.
	/// </summary>
	public static readonly CatalogEntry ExtendedEntry = CatalogBase.CreateEntry(StringTable.GetString(247096118), StringTable.GetString(247096093), StringTable.GetString(247097471), StringTable.GetString(247097521), StringTable.GetString(247096259), string.Empty, StringTable.GetString(247095856), EntryFlags.InternalShared);
	public static readonly CatalogEntry ExtendedAltEntry = CatalogBase.CreateEntry(StringTable.GetString(247095831), StringTable.GetString(247095928), StringTable.GetString(247097557), StringTable.GetString(247098117), StringTable.GetString(247096259), string.Empty, StringTable.GetString(247096600), EntryFlags.InternalShared);
	/// <summary>
	/// LegacyEntry fills only the first and fourth positions and leaves every other argument null.
	/// </summary>
	public static readonly CatalogEntry LegacyEntry = CatalogBase.CreateEntry(StringTable.GetString(247096576), null, null, StringTable.GetString(247098279), null, null, null, EntryFlags.None);
	/// <summary>
	/// ArchiveEntry fills every position except the sixth and, like LegacyEntry, carries
	/// EntryFlags.None.
	/// </summary>
	public static readonly CatalogEntry ArchiveEntry = CatalogBase.CreateEntry(StringTable.GetString(247098323), StringTable.GetString(247098308), StringTable.GetString(247097882), StringTable.GetString(247097932), StringTable.GetString(247097991), null, StringTable.GetString(247098100), EntryFlags.None);

	/// <summary>
	/// The constructor is protected, so only derived classes can call it. Because the class is
	/// abstract, its entries are used through static access rather than through an instance.
	/// </summary>
	protected CodeCatalog()
	{
	}

	/// <summary>
	/// This is an iterator, so nothing runs until the result is enumerated, and each new
	/// enumeration yields the same eight fields again from the start. The set is the group from
	/// PhoneEntry through OtherPhoneEntry. ContactEntry shares their fourth lookup but is not
	/// included.
	/// </summary>
	public static IEnumerable<CatalogEntry> EnumerateEntries()
	{
		// The order of these statements is the order callers receive the entries, so reordering
		// them changes what any position-based consumer sees.
		yield return PhoneEntry;
		yield return EmailEntry;
		yield return FaxEntry;
		yield return PagerEntry;
		yield return MobileEntry;
		yield return WorkPhoneEntry;
		yield return HomePhoneEntry;
		// Enumeration ends after this entry, so a new entry appears in the sequence only if a
		// yield for it is added here.
		yield return OtherPhoneEntry;
	}
}
