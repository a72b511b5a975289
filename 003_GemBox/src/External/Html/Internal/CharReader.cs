// Base of the HTML parser's character readers (String/Stream/StringBuilderCharReader), in the shape they and HtmlFormatReader use:
// Current holds the character under the reader (-1 at the end), Index how many characters were consumed.
using System;

namespace External.Html.Internal
{
	internal abstract class CharReader : IDisposable
	{
		public int Current { get; protected set; }

		public int Index { get; protected set; }

		public abstract bool ReadNext();

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
