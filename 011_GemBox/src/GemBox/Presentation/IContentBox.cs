/*
 * Content exposing a data key, a brush, a stream it opens, and three dimensions.
 */
using System.IO;

namespace GemBox.Presentation;

interface IContentBox
{
	object DataKey { get; }

	ImageFormat3 GetBrush();

	Stream OpenStream();

	double GetWidth();

	double GetHeight();

	double GetDepth();
}
