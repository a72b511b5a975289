/*
 * Matches elements whose index, supplied by a delegate, fits a step-and-offset pattern, reporting
 * attribute specificity.
 */
using System;
using External.Html;
namespace External.Html.Selectors
{
	internal sealed class CssChildSelector : ICssSelector
	{
		public delegate int GetElementIndexHandler(HtmlElement element);
		private readonly string text;
		private readonly int step;
		private readonly int offset;
		private readonly CssChildSelector.GetElementIndexHandler getElementIndex;
		public CssSpecificity Specificity
		{
			get
			{
				return CssSpecificity.Attribute;
			}
		}
		public CssChildSelector(string text, int step, int offset, CssChildSelector.GetElementIndexHandler getElementIndex)
		{
			this.text = text;
			this.step = step;
			this.offset = offset;
			this.getElementIndex = getElementIndex;
		}
		/// <summary>
		/// Matches when index minus offset is zero or shares the sign of step and divides by it:
		/// step 2, offset 1 accepts 1, 3, 5 but not 0. A step of 0 fails the sign test, so only
		/// index equal to offset matches and no division by zero occurs.
		/// </summary>
		public bool Match(HtmlElement element)
		{
			int num = this.getElementIndex(element);
			if (num < 0)
			{
				return false;
			}
			int num2 = num - this.offset;
			return num2 == 0 || (Math.Sign(num2) == Math.Sign(this.step) && num2 % this.step == 0);
		}

		public override string ToString()
		{
			return this.text;
		}
	}
}
