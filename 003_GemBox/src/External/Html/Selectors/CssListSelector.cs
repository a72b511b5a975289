/*
 * Holds a comma-separated group of selectors. An element matches when any member matches.
 * Specificity is the sum over all members, and the text form joins members with ", ".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace External.Html.Selectors
{
    internal sealed class CssListSelector : ICssSelector
    {
        private readonly IList<ICssSelector> selectors;

        /// <summary>
        /// The params array is copied into a new list, so later writes to the caller's array do not
        /// reach this selector.
        /// </summary>
        public CssListSelector(params ICssSelector[] selectors)
            : this(new List<ICssSelector>(selectors))
        {
        }

        public CssListSelector(IList<ICssSelector> selectors)
        {
            // Both null and an empty list raise ArgumentException, so an empty group can never
            // exist.
            if ((selectors == null) || (selectors.Count == 0))
            {
                throw new ArgumentException("Must specify at least 1.", "selectors");
            }
            // The list is kept by reference, so changes the caller makes to it later show up in
            // Match, Specificity and ToString.
            this.selectors = selectors;
        }

        public IList<ICssSelector> Selectors
        {
            get { return this.selectors; }
        }

        public CssSpecificity Specificity
        {
            get
            {
                // Starts from Zero and adds each member's specificity, so three members give the
                // total of all three.
                CssSpecificity zero = CssSpecificity.Zero;
                foreach (ICssSelector selector in this.Selectors)
                {
                    zero += selector.Specificity;
                }
                return zero;
            }
        }

        public bool Match(HtmlElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Members are tried in list order.
            foreach (ICssSelector selector in this.Selectors)
            {
                // The first matching member ends the search, and later members are not evaluated.
                if (selector.Match(item))
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (ICssSelector selector in this.Selectors)
            {
                // A separator goes only between items, so members "a", "b" and "c" yield "a, b, c"
                // with no trailing comma.
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(selector.ToString());
            }
            return builder.ToString();
        }
    }
}
