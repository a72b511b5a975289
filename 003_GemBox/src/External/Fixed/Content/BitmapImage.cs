/*
 * Image drawing that holds a BitmapSource in a read-only field.
 */
using System.Windows.Media.Imaging;

namespace External.Fixed.Content
{
	sealed class BitmapImage : Image
	{
		readonly BitmapSource bitmapSource;

		public BitmapImage(BitmapSource bitmapSource)
		{
			this.bitmapSource = bitmapSource;
		}
	}
}
