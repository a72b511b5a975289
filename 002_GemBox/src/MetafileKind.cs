/// <summary>
/// Metafile storage kinds: in memory at 1 or on disk at 2. No member has the value zero.
/// </summary>
internal enum MetafileKind : int {
	MEMORYMETAFILE = 1,
	DISKMETAFILE = 2,
}
