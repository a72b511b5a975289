/// <summary>
/// Holds a data key, a crop value and a scale; the scale starts at 1.
/// </summary>
internal sealed class CroppedPicture : fnl, fnf, irg
{
	private object dataKeyValue;
	private gkf cropRect;
	private double scale;

	public CroppedPicture()
	{
		scale = 1d;
	}

	public object DataKey => dataKeyValue;

	public gkf Crop => cropRect;
}
