/*
 * Declares delegates that supply stream bytes and visit directory entries.
 */
namespace GemBox
{
	internal delegate byte[] GetStreamDataHandler(Ole2Stream stream);
    internal delegate void VisitDirectoryEntryHandler(VisitDirectoryEntryArgs args);
}
