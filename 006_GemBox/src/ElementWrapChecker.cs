/*
 * Reports whether an element holds something that needs text wrapping. It returns true at the
 * first element from GetChildElements(true) that is a TextBox, a picture floating with
 * TopAndBottom wrapping, or a field with a non-Inline instruction or result element or of type
 * IncludeText.
 */
using GemBox.Document;
using System.Linq;


internal static class ElementWrapChecker
{
	public static bool RequiresTextWrap(Element element)
	{
		foreach (Element descendant in element.GetChildElements(true))
		{
			if (descendant is TextBox)
			{
				return true;
			}
			if (descendant is Picture picture)
			{
				FloatingLayout floatingLayout = picture.Layout as FloatingLayout;
				if (floatingLayout != null && floatingLayout.WrappingStyle == TextWrappingStyle.TopAndBottom)
				{
					return true;
				}
			}
			if (descendant is Field field)
			{
				if (field.InstructionElements.Any<Element>(child => !(child is Inline)))
				{
					return true;
				}
				if (field.ResultElements.Any<Element>(child => !(child is Inline)))
				{
					return true;
				}
				if (field.FieldType == FieldType.IncludeText)
				{
					return true;
				}
			}
		}
		return false;
	}
}
