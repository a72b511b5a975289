/*
 * Finds one character-format value under an element. TryFind builds a matcher from the selector
 * and lets the element run it, then returns gxc() as the value and gxe() as success.
 */
using System;
using GemBox.Document;

internal sealed class ParagraphMatcher<T0> : ParagraphFilterBase<T0>
{
	public ParagraphMatcher(Func<CharacterFormatData, T0> selector) : base(selector)
	{
	}

	protected override bool __n79f6625bbc460996c3e47c96(Paragraph paragraph)
	{
		return gxh(gxi(paragraph).__ncadf52488f3ab19decbcd120()) && base.__n79f6625bbc460996c3e47c96(paragraph);
	}

	public static bool TryFind<U>(Element element, Func<CharacterFormatData, U> selector, out U result)
	{
		var matcher = new ParagraphMatcher<U>(selector);
		element.__n46b9eeee172af17722967138(matcher);
		result = matcher.gxc();
		return matcher.gxe();
	}
}
