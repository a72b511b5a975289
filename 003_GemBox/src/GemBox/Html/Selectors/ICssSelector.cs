/*
 * Match tests an HTML element and hands back a selector through its out parameter; Specificity
 * gives the selector's CSS weight.
 */
namespace GemBox.Html.Selectors;

internal interface ICssSelector
{
    bool Match(HtmlElement element, out ICssSelector? selector);

    CssSpecificity Specificity { get; }
}
