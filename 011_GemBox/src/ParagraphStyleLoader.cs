/*
 * Fills a TextParagraphFormat from cascaded style properties: spacing before and after,
 * indentation, special indentation, alignment, right-to-left direction and line spacing.
 * ApplyParagraphStyle applies the element's own properties, then those of matching containers,
 * taking a container's edge spacing only when the element is its first or last visible child.
 * TryGetSpacing and TryGetLength parse property strings and convert units to points, and
 * TryGetCombinedValue merges a pair of property names into one value. Relative units are resolved
 * by walking up to a root node whose style supplies the reference size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Presentation;

internal static class ParagraphStyleLoader
{
    /// <summary>
    /// Applies paragraph properties from the specified element and its ancestors.
    /// </summary>
    /// <param name="paragraphFormat">Paragraph properties to apply to.</param>
    /// <param name="element">Element whose properties to use.</param>
    /// <param name="loadOptions">Load options which specify how the properties should be applied.</param>
    public static void ApplyParagraphStyle(TextParagraphFormat paragraphFormat, PropertySet2 element, HtmlLoadOptions loadOptions)
    {
        bool isElement = StyleNodeHelpers.IsElementNode(element);
        bool applyDefaults = (element.GetProvider().GetName() != StringTable.GetString(-1060871010)) & isElement;

        ApplyOwnProperties(paragraphFormat, element, loadOptions, applyDefaults);

        PropertySet2 match = StyleNodeHelpers.FindFirstMatch(element);

        if (match is not null)
        {
            List<PropertySet2> matches = StyleNodeHelpers.CollectMatches(match);

            // Matches are applied from last to first, so each earlier entry overwrites what later
            // ones set, and only the entry at index 0 may include defaults. For each entry
            // ApplyEdgeSpacing runs before the container's own properties.
            for (int index = matches.Count - 1; index >= 0; index--)
            {
                PropertySet2 container = matches[index];

                ApplyEdgeSpacing(paragraphFormat, element, container, loadOptions);
                ApplyOwnProperties(paragraphFormat, container, loadOptions, (index is 0) & applyDefaults);
            }
        }

        // A node that is not an element gets its own properties applied again with defaults
        // included, so they override anything taken from containers.
        if (!isElement)
        {
            ApplyOwnProperties(paragraphFormat, element, loadOptions, true);
        }
    }

    /// <summary>
    /// Copies the container's before-spacing when the element's provider is its first child and its
    /// after-spacing when it is the last, ignoring text children made only of whitespace. Identity
    /// is compared by reference, and when the container has no children both ends are null.
    /// </summary>
    private static void ApplyEdgeSpacing(TextParagraphFormat paragraphFormat, PropertySet2 element, PropertySet2 container, HtmlLoadOptions loadOptions)
    {
        OwnedItemCollection children = container.GetProvider().GetChildren();

        IEnumerable<INode2> visibleChildren = ((IEnumerable<INode2>)children)?.Where(static node =>
            node is not TextBuffer text || !HtmlCodec.IsAllWhitespace(text.GetText()));

        INode2 firstChild = visibleChildren?.FirstOrDefault();
        INode2 lastChild = visibleChildren?.LastOrDefault();

        bool isFirst = (object)element.GetProvider() == firstChild;
        bool isLast = (object)element.GetProvider() == lastChild;

        if (isFirst && TryGetCombinedValue(container, StringTable.GetString(-1060913580), StringTable.GetString(-1060917205), !loadOptions.InheritParagraphFormat,
            out GemBox.Presentation.TextSpacing spacingBefore))
        {
            paragraphFormat.SpacingBefore = spacingBefore;
        }

        if (isLast && TryGetCombinedValue(container, StringTable.GetString(-1060913645), StringTable.GetString(-1060917017), !loadOptions.InheritParagraphFormat,
            out GemBox.Presentation.TextSpacing spacingAfter))
        {
            paragraphFormat.SpacingAfter = spacingAfter;
        }
    }

    private static void ApplyOwnProperties(TextParagraphFormat paragraphFormat, PropertySet2 element, HtmlLoadOptions loadOptions, bool includeDefaults)
    {
        // Spacing reads defaults only when includeDefaults is set and paragraph format is not
        // inherited; indentation reads them with includeDefaults alone, and special indentation
        // and line spacing never read default values.
        if (TryGetCombinedValue(element, StringTable.GetString(-1060913580), StringTable.GetString(-1060917205), includeDefaults && !loadOptions.InheritParagraphFormat, out GemBox.Presentation.TextSpacing spacingBefore))
        {
            paragraphFormat.SpacingBefore = spacingBefore;
        }

        if (TryGetCombinedValue(element, StringTable.GetString(-1060913645), StringTable.GetString(-1060917017), includeDefaults && !loadOptions.InheritParagraphFormat, out GemBox.Presentation.TextSpacing spacingAfter))
        {
            paragraphFormat.SpacingAfter = spacingAfter;
        }

        if (TryGetCombinedValue(element, StringTable.GetString(-1060913537), StringTable.GetString(-1060917044), includeDefaults, out double indentationBefore))
        {
            paragraphFormat.IndentationBeforeText = (Length)indentationBefore;
        }

        if (TryGetCombinedValue(element, StringTable.GetString(-1060913591), StringTable.GetString(-1060917025), includeDefaults, out double indentationAfter))
        {
            paragraphFormat.SetIndentationAfter((Length)indentationAfter);
        }

        if (TryGetLength(element, StringTable.GetString(-1060916570), false, out double indentationSpecial))
        {
            paragraphFormat.IndentationSpecial = (Length)indentationSpecial;
        }

        if (TryGetAlignment(element, loadOptions, out GemBox.Presentation.HorizontalAlignment alignment))
        {
            paragraphFormat.Alignment = alignment;
        }

        // Only while RightToLeft is still false does a marked element switch the paragraph to
        // right-to-left and force Right alignment, replacing the alignment just parsed.
        if (StyleNodeHelpers.IsMarked(element) && !paragraphFormat.RightToLeft)
        {
            paragraphFormat.RightToLeft = true;

            paragraphFormat.Alignment = GemBox.Presentation.HorizontalAlignment.Right;
        }

        if(TryGetSpacing(element, StringTable.GetString(-1060915182), false, out GemBox.Presentation.TextSpacing spacingLine))
        {
            paragraphFormat.SpacingLine = spacingLine;
        }
    }

    /// <summary>
    /// Maps the cascaded value of one property to an alignment. Two of the values yield Left or
    /// Right depending on StyleNodeHelpers.IsMarked, swapped between them, and two different values
    /// both give Center; unmatched or absent values return false with Left.
    /// </summary>
    private static bool TryGetAlignment(PropertySet2 element, HtmlLoadOptions loadOptions, out GemBox.Presentation.HorizontalAlignment alignment)
    {
        if (element.Contains(StringTable.GetString(-1060915850), StringTable.GetString(-1060916932)))
        {
            string value = element.GetCascadedValue(StringTable.GetString(-1060915850), StringTable.GetString(-1060916932));

            if (value == StringTable.GetString(-1060920569))
            {
                alignment = GemBox.Presentation.HorizontalAlignment.Left;
                return true;
            }

            if (value == StringTable.GetString(-1061103622))
            {
                alignment = GemBox.Presentation.HorizontalAlignment.Justify;
                return true;
            }

            if (value == StringTable.GetString(-1060862470))
            {
                alignment = StyleNodeHelpers.IsMarked(element) ? GemBox.Presentation.HorizontalAlignment.Left : GemBox.Presentation.HorizontalAlignment.Right;
                return true;
            }

            if (value == StringTable.GetString(-1060921057))
            {
                alignment = GemBox.Presentation.HorizontalAlignment.Right;
                return true;
            }

            if (value == StringTable.GetString(-1060741415))
            {
                alignment = StyleNodeHelpers.IsMarked(element) ? GemBox.Presentation.HorizontalAlignment.Right : GemBox.Presentation.HorizontalAlignment.Left;
                return true;
            }

            if (value == StringTable.GetString(-1060920479) ||
                value == StringTable.GetString(-1060927251))
            {
                alignment = GemBox.Presentation.HorizontalAlignment.Center;
                return true;
            }
        }

        alignment = GemBox.Presentation.HorizontalAlignment.Left;
        return false;
    }

    /// <summary>
    /// Merges a pair of spacing properties, where only the first may use defaults. Two absolute
    /// values add as points, e.g. 6 and 4 give Exactly 10, and two multiples add their Percent; a
    /// mixed pair falls through so the first wins. With neither present it returns false and
    /// Single.
    /// </summary>
    private static bool TryGetCombinedValue(PropertySet2 element, string firstName, string secondName, bool includeDefaults,
        out GemBox.Presentation.TextSpacing result)
    {
        bool hasFirst = TryGetSpacing(element, firstName, includeDefaults, out GemBox.Presentation.TextSpacing first);

        bool hasSecond = TryGetSpacing(element, secondName, false, out GemBox.Presentation.TextSpacing second);

        if (hasFirst & hasSecond)
        {
            if (!first.IsPercent && !second.IsPercent)
            {
                result = GemBox.Presentation.TextSpacing.Exactly(
                    (Length)((double)first.Value + (double)second.Value));

                return true;
            }

            if (first.IsPercent && second.IsPercent)
            {
                result = GemBox.Presentation.TextSpacing.Multiple(
                    first.Percent + second.Percent);

                return true;
            }
        }

        if (hasFirst)
        {
            result = first;

            return true;
        }

        if (hasSecond)
        {
            result = second;

            return true;
        }

        result = TextSpacing.Single;

        return false;
    }

    /// <summary>
    /// Length counterpart: both values are summed, otherwise whichever exists is used, and 0 with
    /// false is returned when neither does.
    /// </summary>
    private static bool TryGetCombinedValue(PropertySet2 element, string firstName, string secondName, bool includeDefaults,
        out double result)
    {
        bool hasFirst = TryGetLength(element, firstName, includeDefaults, out double first);
        bool hasSecond = TryGetLength(element, secondName, false, out double second);

        if (hasFirst & hasSecond)
        {
            result = first + second;

            return true;
        }

        if (hasFirst)
        {
            result = first;

            return true;
        }

        if (hasSecond)
        {
            result = second;

            return true;
        }

        result = 0;

        return false;
    }

    /// <summary>
    /// Without includeDefaults, a missing or default-flagged property is rejected before parsing.
    /// Units the converter knows give exact spacing in points; that check comes first, so those
    /// units never reach the cases below.
    /// </summary>
    private static bool TryGetSpacing(PropertySet2 element, string name, bool includeDefaults,
        out GemBox.Presentation.TextSpacing spacing)
    {
        if (!includeDefaults)
        {
            if (!element.Contains(name) || element.HasDefaultFlag(name))
            {
                spacing = TextSpacing.Single;

                return false;
            }
        }

        string value = element[name];

        if (TokenParser.TryParseDoubleWithUnit(value, out double number, out string unit))
        {
            if (LengthUnitConverter.TryConvert(number, unit, LengthUnit.Point, out double points))
            {
                spacing = GemBox.Presentation.TextSpacing.Exactly((Length)points);

                return true;
            }

            // One unit is divided by 100 into a multiple, so 150 becomes 1.5; another is resolved
            // against ancestors, and a third is scaled by the root's value in points.
            if (unit == StringTable.GetString(-1060874680))
            {
                number /= 100;

                spacing = GemBox.Presentation.TextSpacing.Multiple(number);

                return true;
            }

            if (unit == StringTable.GetString(-1060886381))
            {
                spacing = ResolveRelativeSpacing(element, name, number);
                return true;
            }

            if (unit == StringTable.GetString(-1061149258))
            {
                number *= GetRootPointValue(element, name);

                spacing = GemBox.Presentation.TextSpacing.Exactly((Length)number);

                return true;
            }
        }
        else if (TokenParser.TryParseDouble(value, out number))
        {
            // A bare number without a unit is taken as a line multiple as given, e.g. 1.2.
            spacing = GemBox.Presentation.TextSpacing.Multiple(number);

            return true;
        }

        // A number with an unrecognised unit, or text that does not parse, ends here.
        spacing = TextSpacing.Single;
        
        return false;
    }

    /// <summary>
    /// Walks up the parents to resolve a relative value. At the top, or at a parent with the root
    /// name, factor is multiplied by GetRootPointValue; at the first parent that contains the
    /// property, that parent's spacing is parsed with defaults allowed and returned as is, or
    /// Single if parsing fails.
    /// </summary>
    private static TextSpacing ResolveRelativeSpacing(PropertySet2 element, string name, double factor)
    {
        PropertySet2 parent = element?.GetParent();

        if (parent is null || parent.GetProvider().GetName() == StringTable.GetString(-1060905008))
        {
            return GemBox.Presentation.TextSpacing.Exactly((Length)(factor *
                GetRootPointValue(parent, name)));
        }

        if (parent.Contains(name))
        {
            if (!TryGetSpacing(parent, name, true, out TextSpacing spacing))
                return TextSpacing.Single;

            return spacing;
        }

        return ResolveRelativeSpacing(parent, name, factor);
    }
    
    /// <summary>
    /// Climbs the markup nodes to the one with the root name and converts its style value for name
    /// to points. The result is 1 unless that value parses with a unit, is positive and converts.
    /// </summary>
    private static double GetRootPointValue(PropertySet2 element, string name)
    {
        MarkupNode node = element?.GetProvider();

        while (node is not null && node.GetName() != StringTable.GetString(-1060905008))
        {
            node = node.GetParentNode() as MarkupNode;
        }

        if (TokenParser.TryParseDoubleWithUnit(node?.GetStyle()[name], out double number, out string unit) &&
            (number > 0) && LengthUnitConverter
            .TryConvert(number, unit, LengthUnit.Point, out double points))
        {
            return points;
        }

        return 1;
    }

    /// <summary>
    /// An integer with a unit must be positive and convertible to points. Only text that does not
    /// parse that way is tried as a plain double, accepted when non-zero of either sign; every
    /// other case yields 0 and false.
    /// </summary>
    private static bool TryGetLength(PropertySet2 element, string name, bool includeDefaults, out double length)
    {
        if (!includeDefaults)
        {
            if (!element.Contains(name) || element.HasDefaultFlag(name))
            {
                length = 0;
                return false;
            }
        }

        string value = element[name];

        if (TokenParser.TryParseIntWithUnit(value, out int number, out string unit))
        {
            if (number > 0 && LengthUnitConverter.TryConvert(number, unit, LengthUnit.Point, out length))
            {
                return true;
            }
        }

        else if (TokenParser.TryParseDouble(value, out length))
        {
            return length != 0;
        }

        length = 0;
        return false;
    }
}
