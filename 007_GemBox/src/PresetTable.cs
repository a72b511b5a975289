/// <summary>
/// Static table built once by the static constructor, before first use: six pairs of pooled strings
/// are added to an OidMap in order, and the result of Build is stored in the read-only presets
/// field.
/// </summary>
internal static class PresetTable
{
	public static readonly OidMap presets;

	static PresetTable()
	{
		OidMap oidMap = new OidMap();
		oidMap.Add(StringPool.GetString(-1530269643), StringPool.GetString(-1530269520));
		oidMap.Add(StringPool.GetString(-1530271601), StringPool.GetString(-1530269478));
		oidMap.Add(StringPool.GetString(-1530271600), StringPool.GetString(-1530269452));
		oidMap.Add(StringPool.GetString(-1530269659), StringPool.GetString(-1530269425));
		oidMap.Add(StringPool.GetString(-1530269603), StringPool.GetString(-1530269421));
		oidMap.Add(StringPool.GetString(-1530269598), StringPool.GetString(-1530269384));
		PresetTable.presets = oidMap.Build();
	}
}
