/// <summary>
/// Metafile location, memory (1) or disk (2); no member is 0, so default(MetafileStorage) has no
/// name.
/// </summary>
internal enum MetafileStorage
{
    MEMORYMETAFILE = 1,
    DISKMETAFILE   = 2
}
