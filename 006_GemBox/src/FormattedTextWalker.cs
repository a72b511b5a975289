/*
 * Lazily yields the FormattedText items of an element group and the NamedNode elements inside
 * them. Only two levels are searched: direct FormattedText children and FormattedText children of
 * directly nested groups.
 */
using System.Collections.Generic;
using External.Rendering.DocumentObjectModel;

internal sealed class FormattedTextWalker
{
	internal static IEnumerable<NamedNode> GetNamedNodes(ElementGroup group)
	{
		foreach (FormattedText text in GetFormattedTexts(group))
		{
			foreach (ContentElement element in text.Elements)
			{
				NamedNode node = element as NamedNode;
				if (node != null)
				{
					yield return node;
				}
			}
		}
	}

	internal static IEnumerable<FormattedText> GetFormattedTexts(ElementGroup group)
	{
		foreach (ContentElement element in group.Elements)
		{
			FormattedText text = element as FormattedText;
			if (text != null)
			{
				yield return text;
				continue;
			}
			// Elements that are neither text nor a group are skipped, as are groups nested deeper
			// than one level.
			ElementGroup childGroup = element as ElementGroup;
			if (childGroup == null)
			{
				continue;
			}
			foreach (ContentElement child in childGroup.Elements)
			{
				FormattedText childText = child as FormattedText;
				if (childText != null)
				{
					yield return childText;
				}
			}
		}
	}
}
