/// <summary>
/// Unsigned metafile format identifiers; only the enhanced format value is defined.
/// </summary>
internal enum MetafileFormat : uint
{
	META_FORMAT_ENHANCED = 65536,
}
