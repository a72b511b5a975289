/*
 * Declares delegates that fetch a stream's bytes and visit directory entries.
 */
namespace GemBox.CompoundFile {
    internal delegate byte[] GetStreamDataHandler(Ole2Stream stream);
    internal delegate void VisitDirectoryEntryHandler(VisitDirectoryEntryArgs args);

}
