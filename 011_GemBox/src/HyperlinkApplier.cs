/*
 * Searches the given element and its ancestors for the nearest hlinkClick element and turns it
 * into a web-page click action on a text format. A relative href is resolved against the
 * document's base URI, and the target frame and tooltip are copied when they are present.
 */
using System;
using GemBox.Presentation;

internal static class HyperlinkApplier
{
	public static void ApplyHyperlink(TextCharacterFormat format, PropertySet2 element)
	{
		element = GetHyperlink(element);
		if (element == null)
			return;

		string uri = GetConvertedUri(element);
		// Without an href nothing is applied, even if a target or tooltip is present.
		if (!string.IsNullOrEmpty(uri))
		{
			string targetValue = element.GetProvider().GetAttribute("target", (string)null);
			string screenTip = element.GetProvider().GetAttribute("tooltip", (string)null);

			format.Action.Click.Set(ActionType.HyperlinkToWebPage, uri);

			// Only the four standard HTML frame names are accepted; any other target is dropped.
			if (IsSupportedTargetValue(targetValue))
				format.Action.Click.TargetFrame = targetValue;

			if (!string.IsNullOrEmpty(screenTip))
				format.Action.Click.ScreenTip = screenTip;
		}
	}

	private static PropertySet2 GetHyperlink(PropertySet2 element)
	{
		for (; element != null && element.GetProvider().GetName() != "hlinkClick"; element = element.GetParent())
		{
		}

		return element;
	}

	private static string GetConvertedUri(PropertySet2 element)
	{
		string uriString = element.GetProvider().GetAttribute("href", (string)null);
		if (!string.IsNullOrEmpty(uriString))
		{
			Uri baseUri = element.GetProvider().GetFirstElement().GetLoadOptions().GetBaseUri();

			// An absolute href is used as it is, and a relative one is joined to the base URI when
			// one exists; otherwise the raw string is returned unchanged.
			if (Uri.TryCreate(uriString, UriKind.Absolute, out Uri targetUri) ||
				(baseUri != null && Uri.TryCreate(baseUri, uriString, out targetUri)))
				uriString = targetUri.ToString();
		}

		return uriString;
	}

	private static bool IsSupportedTargetValue(string value) =>
		value == "_blank" || value == "_parent" || value == "_self" || value == "_top";
}
