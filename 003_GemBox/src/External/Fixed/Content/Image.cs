/*
 * Abstract base for image content, derivable only inside its own assembly.
 */
namespace External.Fixed.Content
{
	internal abstract class Image
	{
		internal Image()
		{
		}
	}
}
