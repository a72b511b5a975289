/*
 * Two metafile storage kinds, memory 1 and disk 2; zero is unnamed.
 */
#nullable disable

enum MetafileType : int
{
	MEMORYMETAFILE = 1,
	DISKMETAFILE = 2,
}
