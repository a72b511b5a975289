/*
 * Compound-file storage entry types, STGTY_INVALID 0 through STGTY_ROOT 5.
 */
#nullable disable

enum StorageType2 : int
{
	STGTY_INVALID = 0,
	STGTY_STORAGE = 1,
	STGTY_STREAM = 2,
	STGTY_LOCKBYTES = 3,
	STGTY_PROPERTY = 4,
	STGTY_ROOT = 5,
}
