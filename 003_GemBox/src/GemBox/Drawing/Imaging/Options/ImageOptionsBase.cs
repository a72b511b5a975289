/*
 * Counts attempts: IncreaseTryCount returns the incremented value, and ResetTryCount returns 0.
 */
namespace GemBox.Drawing.Imaging.Options;

#region ImageOptionsBase

/// @exclude
internal class ImageOptionsBase
{
	#region Properties

	public int TryCount { get; private set; }

	#endregion

	#region Methods

	public int IncreaseTryCount() => ++this.TryCount;

	public int ResetTryCount() => this.TryCount = 0;

	#endregion
}

#endregion
