#pragma warning disable

namespace External.CompoundFile
{
	/// <summary>
	/// Occurs when the visitor finds directory entry during visit.
	/// </summary>
	internal delegate void VisitDirectoryEntryHandler(VisitDirectoryEntryArgs visitDirectoryEntryArgs);
}
