// List-separator helper that DashStyle.ToString calls in GemBox.Drawing: ';' where the culture writes numbers with a decimal comma, else ','.
using System;
using System.Globalization;

namespace GemBox.Drawing
{
	internal static class Util
	{
		public static char GetNumericListSeparator(IFormatProvider provider)
		{
			var numberFormat = NumberFormatInfo.GetInstance(provider);
			return numberFormat.NumberDecimalSeparator.Length > 0 && numberFormat.NumberDecimalSeparator[0] == ',' ? ';' : ',';
		}
	}
}
