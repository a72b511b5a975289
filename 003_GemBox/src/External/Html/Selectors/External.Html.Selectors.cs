/*
 * Declares a CSS selector contract: a specificity and an element match test.
 */
using External.Html.Style;

namespace External.Html.Selectors
{
    internal interface ICssSelector
    {
        CssSpecificity Specificity { get; }
        bool Match(HtmlElement element);
    }
}
