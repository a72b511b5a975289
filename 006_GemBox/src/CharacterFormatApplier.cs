/*
 * Walks every element below a document. For each paragraph mark, run, special character, alignment
 * tab and field, it resolves six on/off text style properties through ResolveToggle and writes
 * back only those whose resolved state reports IsToggled. Each toggle is a selector that reads a
 * TextStyle and a setter that writes the same property. The bold, italic and underline pairs act
 * on the shadow, contour and hidden properties, and the strike pair acts on bold.
 */
using System;
using GemBox.Document;

internal static class CharacterFormatApplier
{
    private static readonly Func<TextStyle, ToggleState?> boldSelector = style => ToggleState.FromValue(style.GetShadow());
    private static readonly Func<TextStyle, ToggleState?> italicSelector = style => ToggleState.FromValue(style.GetContour());
    private static readonly Func<TextStyle, ToggleState?> underlineSelector = style => ToggleState.FromValue(style.GetHidden());

    /// <summary>
    /// Strike takes bold as set. When bold is unset but italic is on, it counts as off, and
    /// otherwise it is unresolved. The caps pairs below treat AllCaps and SmallCaps the same way,
    /// each forced off when the other is on.
    /// </summary>
    private static readonly Func<TextStyle, ToggleState?> strikeSelector = style => ToggleState.FromValue(style.GetBold() ?? (style.GetItalic() == true ? false : default(bool?)));
    private static readonly Func<TextStyle, ToggleState?> capsSelector = style => ToggleState.FromValue(style.GetAllCaps() ?? (style.GetSmallCaps() == true ? false : default(bool?)));
    private static readonly Func<TextStyle, ToggleState?> smallCapsSelector = style => ToggleState.FromValue(style.GetSmallCaps() ?? (style.GetAllCaps() == true ? false : default(bool?)));
    private static readonly Action<TextStyle, bool> boldSetter = (style, value) => style.SetShadow(value);
    private static readonly Action<TextStyle, bool> italicSetter = (style, value) => style.SetContour(value);
    private static readonly Action<TextStyle, bool> underlineSetter = (style, value) => style.SetHidden(value);
    private static readonly Action<TextStyle, bool> strikeSetter = (style, value) => style.SetBold(value);
    private static readonly Action<TextStyle, bool> capsSetter = (style, value) => style.SetAllCaps(value);
    private static readonly Action<TextStyle, bool> smallCapsSetter = (style, value) => style.SetSmallCaps(value);

    public static void ResetDocumentCharacterFormats(DocumentModel document)
    {
        if (document == null)
        {
            return;
        }

        // Passing true asks for all descendants, not only direct children; element types not
        // listed here are skipped.
        foreach (var element in document.GetChildElements(true))
        {
            switch (element.ElementType)
            {
                case ElementType.Paragraph:

                    ResetCharacterFormat(((Paragraph)element).CharacterFormatForParagraphMark);

                    break;

                case ElementType.Run:

                    ResetCharacterFormat(((Run)element).CharacterFormat);

                    break;

                case ElementType.SpecialCharacter:

                    ResetCharacterFormat(((SpecialCharacter)element).CharacterFormat);

                    break;

                case ElementType.AlignmentTab:

                    ResetCharacterFormat(((AlignmentTab)element).CharacterFormat);

                    break;

                case ElementType.Field:

                    ResetCharacterFormat(((Field)element).CharacterFormat);

                    break;
            }
        }
    }

    private static void ResetCharacterFormat(CharacterFormat format)
    {
        if (format == null)
        {
            return;
        }

        ApplyToggle(format, boldSelector, boldSetter);
        ApplyToggle(format, italicSelector, italicSetter);
        ApplyToggle(format, underlineSelector, underlineSetter);
        ApplyToggle(format, strikeSelector, strikeSetter);

        // Both caps states are resolved before either is written, because each selector also reads
        // the other property; resolving after the first write would see the changed value.
        var caps = format.ResolveToggle(capsSelector);
        var smallCaps = format.ResolveToggle(smallCapsSelector);

        ApplyState(format, capsSetter, caps);
        ApplyState(format, smallCapsSetter, smallCaps);
    }

    private static void ApplyToggle(CharacterFormat format, Func<TextStyle, ToggleState?> selector, Action<TextStyle, bool> setter)
    {
        ApplyState(format, setter, format.ResolveToggle(selector));
    }

    private static void ApplyState(CharacterFormat format, Action<TextStyle, bool> setter, ToggleState? state)
    {
        // A null state, or one that is not toggled, leaves the format unchanged.
        if (state.HasValue && state.Value.IsToggled())
        {
            format.ApplySetter(setter, state.Value.GetValue());
        }
    }
}
