using External.Drawing;
using External.Rendering.DocumentObjectModel;

namespace External.Rendering
{
	/// <summary>
	/// Contains information about the result of a formatting operation of an image.
	/// </summary>
	internal sealed class ImageFormatInfo : ShapeFormatInfo
	{
		/// <summary>
		/// Source pixel size used as the crop rectangle, so the whole image is drawn.
		/// </summary>
		internal int CropWidth;
		internal int CropHeight;
		internal XUnit Width;
		internal XUnit Height;

		internal ImageFormatInfo()
		{ }
	}
}
