/*
 * Combines two selectors so that an element matches only when both match. Specificity is the sum
 * of the two parts, and the text form joins them with no separator.
 */
using System;

namespace External.Html.Selectors
{
    internal class CssComplexSelector : ICssSelector
    {
        private readonly ICssSelector left;
        private readonly ICssSelector right;

        public CssComplexSelector(ICssSelector left, ICssSelector right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }
            this.left = left;
            this.right = right;
        }

        public ICssSelector Left
        {
            get { return this.left; }
        }

        public ICssSelector Right
        {
            get { return this.right; }
        }

        public CssSpecificity Specificity
        {
            // Both parts count toward specificity, so a compound such as a type selector plus a
            // class selector weighs as much as the two parts added together.
            get { return this.Left.Specificity + this.Right.Specificity; }
        }

        /// <summary>
        /// Virtual so that derived selectors can replace the plain "both match" test.
        /// </summary>
        public virtual bool Match(HtmlElement element)
        {
            // Short-circuits: Right is never evaluated for an element that Left rejects.
            return this.Left.Match(element) && this.Right.Match(element);
        }

        public override string ToString()
        {
            // If Left prints "div" and Right prints ".x", the result is "div.x".
            return this.Left.ToString() + this.Right.ToString();
        }
    }
}
