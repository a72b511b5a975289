#pragma warning disable

namespace External.CompoundFile
{
	/// <summary>
	/// Provides stream data when it is requested.
	/// </summary>
	internal delegate byte[] GetStreamDataHandler(Ole2Stream ole2Stream);
}
