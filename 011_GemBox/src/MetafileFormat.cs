/*
 * A single uint code, META_FORMAT_ENHANCED, equal to 0x00010000; zero has no name.
 */
#nullable disable

enum MetafileFormat : uint
{
	META_FORMAT_ENHANCED = 0x00010000,
}
