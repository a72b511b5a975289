/*
 * Holds a paragraph style's character and paragraph property sources plus an optional outline
 * level, and turns them into a document style. ResolveStyle creates and registers a uniquely named
 * ParagraphStyle once, caching it on the paragraph source. ConvertStyleAttributes rebases tab
 * stops on the nearest left indentation found up the parent chain, then links the paragraph and
 * character styles to their parents or the document defaults.
 */
using System.Linq;

internal sealed partial class ParagraphStyleSource : FormatBase<ParagraphStyleSource>
{
	private CharacterSource characterSource;
	private ParagraphSource paragraphSource;
	private int? outlineLevel;

	public ParagraphStyleSource(ParagraphSource paragraph, CharacterSource character, int? level)
	{
		// Records whether character properties were supplied, before a null is replaced by an
		// empty source.
		_hasPropertyValues = character != null;
		CharacterSource(character ?? new CharacterSource());
		ParagraphSource(paragraph ?? new ParagraphSource());
		OutlineLevel(level);
	}

	public CharacterSource CharacterSource()
	{
		return characterSource;
	}

	public void CharacterSource(CharacterSource value)
	{
		characterSource = value;
	}

	public ParagraphSource ParagraphSource()
	{
		return paragraphSource;
	}

	public void ParagraphSource(ParagraphSource value)
	{
		paragraphSource = value;
	}

	public int? OutlineLevel()
	{
		return outlineLevel;
	}

	public void OutlineLevel(int? value)
	{
		outlineLevel = value;
	}

	public override GemBox.Document.Style ResolveStyle(GemBox.Document.DocumentModel document)
	{
		if (ParagraphSource().Style() == null)
		{
			var name = Name();
			var index = 0;

			// Appends a counter until the name is free, e.g. a taken "Body" tries "Body0", then
			// "Body1".
			while (document.Styles.Contains(name))
			{
				name = Name() + index;
				index++;
			}

			var style = new GemBox.Document.ParagraphStyle(name)
			{
				CharacterFormat = new GemBox.Document.CharacterFormat(CharacterSource()),
				ParagraphFormat = new GemBox.Document.ParagraphFormat(ParagraphSource())
			};
			document.Styles.Add(style);
			ParagraphSource().Style(style);
		}

		return ParagraphSource().Style();
	}

	public override void ClearSources()
	{
		CharacterSource().Clear();
		ParagraphSource().Clear();
	}

	protected override void ConvertStyleAttributes(GemBox.Document.DocumentModel document, StyleContext styleProperties)
	{
		var closure = new TabStopClosure();
		closure.Indentation = null;

		if (ParagraphSource().TabStops()?.Count > 0)
		{
			// Checks this style first, then each parent, stopping at the first left indentation
			// found.
			for (var source = this; source != null && !closure.Indentation.HasValue; source = source.Parent())
			{
				closure.Indentation = source.ParagraphSource().LeftIndentation();
			}

			if (closure.Indentation.HasValue)
			{
				// Replaces the tab stop list with each stop mapped through the closure's Adjust.
				ParagraphSource().TabStops(new TabStopList(ParagraphSource().TabStops().Select(closure.Adjust).ToList()));
			}
		}

		var parentParagraphStyle = (GemBox.Document.ParagraphStyle)Parent()?.StyleElement();

		if (ParagraphSource().Style() == null)
		{
			// A style without its own ParagraphStyle reuses the parent's, or the document default
			// at the root.
			ParagraphSource().Style(parentParagraphStyle ?? document.Styles.GetDefaultParagraphStyle());
		}
		else
		{
			ParagraphSource().Style().BaseStyle = parentParagraphStyle;

			// A root style with a default text box style becomes a default and takes the text box
			// properties.
			if (parentParagraphStyle == null && styleProperties.DefaultTextBoxStyle != null)
			{
				ParagraphSource().Style().SetDefault(true);

				CharacterSource().ConvertDefaultTextBoxCharacterProperties(styleProperties.DefaultTextBoxStyle.CharacterSource());
				ParagraphSource().ConvertDefaultTextBoxParagraphProperties(styleProperties.DefaultTextBoxStyle.ParagraphSource());
			}
		}

		var parentCharacterStyle = ParagraphSource().Style()?.CharacterFormat?.Style;

		if (CharacterSource().Style() == null)
		{
			// A frozen source is replaced by a clone, so the style is set on the copy.
			if (CharacterSource().IsFrozen())
			{
				CharacterSource(CharacterSource().Clone());
			}

			// Falls back to the first default character style, or null if none exists.
			CharacterSource().Style(parentCharacterStyle ?? document.Styles.OfType<GemBox.Document.CharacterStyle>().FirstOrDefault(s => s.IsDefault));
		}
		else if (CharacterSource().Style() != parentCharacterStyle)
		{
			// Skipped when already equal, so a style is never made its own base.
			CharacterSource().Style().BaseStyle = parentCharacterStyle;
		}
	}

	private sealed partial class TabStopClosure
	{
		public double? Indentation;
	}
}
