/*
 * Theme data: a color array that stays null until assigned, and a font scheme that the constructor
 * creates empty.
 */
using GemBox.Drawing;

namespace GemBox.Spreadsheet.Styles
{
	internal sealed class Theme
	{
		#region [Public Properties]

		public Color[] Colors { get; set; }

		public FontScheme Fonts { get; set; }

		#endregion

		#region [Constructors]

		public Theme()
		{
			this.Fonts = new FontScheme();
		}

		#endregion
	}
}
