/*
 * Inverts a single inner selector, so it matches exactly the elements the inner one rejects, and
 * prints as ":not(...)" around the inner text.
 */
using System;

namespace External.Html.Selectors
{
    internal sealed class CssNotSelector : ICssSelector
    {
        private readonly ICssSelector inner;

        public CssNotSelector(ICssSelector inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }
            this.inner = inner;
        }

        public ICssSelector Inner
        {
            get { return this.inner; }
        }

        public CssSpecificity Specificity
        {
            // Negation adds no weight of its own; the specificity is the inner selector's
            // unchanged.
            get { return this.Inner.Specificity; }
        }

        public bool Match(HtmlElement element)
        {
            // No null check is made here, so a null element is passed through to the inner
            // selector.
            return !this.Inner.Match(element);
        }

        public override string ToString()
        {
            return ":not(" + this.Inner.ToString() + ")";
        }
    }
}
