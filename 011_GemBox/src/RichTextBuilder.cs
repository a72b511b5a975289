/*
 * Builds one paragraph. Text accumulates in content, while each span is recorded as a TextRun
 * holding its start, length, kind and style. Two mutable style objects are kept: format for the
 * paragraph and runStyle for runs. Their shared copies come from formatCache, are dropped whenever
 * an update reports a change, and are fetched again lazily. Runs therefore hold shared instances,
 * which lets AppendText merge adjacent text by reference comparison. Build adds the paragraph
 * separator and a closing end-of-paragraph run and links every run to the result. Reset restores
 * runStyle from the paragraph's run style and clears all content.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text;

/// <summary>
/// Builder for <see cref="ResourceDictionary2"/>.
/// </summary>
[SuppressMessage("ReSharper", "AccessToModifiedClosure")]
[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
[SuppressMessage("ReSharper", "FlagArgument")]
[SuppressMessage("ReSharper", "BitwiseOperatorOnEnumWithoutFlags")]
[SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Global")]
[SuppressMessage("ReSharper", "UnusedVariable")]
[SuppressMessage("ReSharper", "ParameterOnlyUsedForPreconditionCheck.Local")]
internal sealed class RichTextBuilder
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextFormat cachedFormat;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TextRunStyle cachedRunStyle;

	readonly FormatCache formatCache = new FormatCache();

	readonly StringBuilder content = new StringBuilder();

	readonly ByteBuffer4<TextRun> textRuns = new ByteBuffer4<TextRun>();
	readonly ByteBuffer4<int> objectPositions = new ByteBuffer4<int>();
	readonly ByteBuffer4<InlineObject> objects = new ByteBuffer4<InlineObject>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	TextFormat format = new TextFormat();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	TextRunStyle runStyle = new TextRunStyle();

	/// <summary>
	/// Determines whether the current content is empty.
	/// </summary>
	public bool IsEmpty() { return content.Length == 0; }

	/// <summary>
	/// Fetched lazily and kept until a setter sets cachedFormat to null; repeated calls return the
	/// same shared instance.
	/// </summary>
	public TextFormat GetCharacterStyle()
	{
		if (cachedFormat == null)
			cachedFormat = formatCache.GetShared(format);

		return cachedFormat;
	}

	/// <summary>
	/// Same lazy pattern for the run style. Reference identity of this instance decides whether
	/// AppendText can extend the last run.
	/// </summary>
	public TextRunStyle GetParagraphStyle()
	{
		if (cachedRunStyle == null)
			cachedRunStyle = formatCache.GetShared(runStyle);

		return cachedRunStyle;
	}

	/// <summary>
	/// Updates both style objects and drops both shared copies, since either may have changed.
	/// </summary>
	public RichTextBuilder SetFullStyle(IFormatState font, double fontSize, CultureKey culture,
		BackgroundType foreground, FontFeatureSet typography, Paint decorations, Paint effects, TextDirection3 direction,
		HorizontalAlign alignment, double spacingBefore, double spacingAfter)
	{
		format.Update(font, fontSize, culture, foreground, typography, decorations, effects, direction, alignment,
			spacingBefore, spacingAfter);
		runStyle.Update(font, fontSize, culture, foreground, typography, decorations, effects);

		cachedFormat = null;
		cachedRunStyle = null;

		return this;
	}

	public RichTextBuilder SetParagraphStyle(IFormatState font, double fontSize, CultureKey culture,
		BackgroundType foreground, FontFeatureSet typography, Paint decorations, Paint effects)
	{
		runStyle.Update(font, fontSize, culture, foreground, typography, decorations, effects);
		cachedRunStyle = null;

		return this;
	}

	public RichTextBuilder SetFontFamily(TextDirection3 value)
	{
		if (format.UpdateFontFamily(value))
			cachedFormat = null;

		return this;
	}

	public RichTextBuilder SetFontWeight(HorizontalAlign value)
	{
		if (format.UpdateFontWeight(value))
			cachedFormat = null;

		return this;
	}

	public RichTextBuilder SetFontSize(double value)
	{
		if (format.UpdateFontSize(value))
			cachedFormat = null;

		return this;
	}

	public RichTextBuilder SetLineHeight(double value)
	{
		if (format.UpdateLineHeight(value))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// The run style is updated for what follows. The paragraph's own run style changes only when
	/// the flag is set and no content exists yet, so paragraph defaults can be adjusted only before
	/// the first append. Each cache is dropped only when its update reports a change.
	/// </summary>
	public RichTextBuilder SetTextColor(IFormatState font, bool updateParagraphProperties)
	{
		if (runStyle.UpdateFont(font))
			cachedRunStyle = null;

		if (updateParagraphProperties && IsEmpty() &&
			format.GetRunStyle().UpdateFont(font))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// Follows the same two-step pattern as SetTextColor, applied to font size.
	/// </summary>
	public RichTextBuilder SetIndent(double fontSize, bool updateParagraphProperties)
	{
		if (runStyle.UpdateFontSize(fontSize))
			cachedRunStyle = null;

		if (updateParagraphProperties && IsEmpty() &&
			format.GetRunStyle().UpdateFontSize(fontSize))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// Follows the same two-step pattern, applied to culture.
	/// </summary>
	public RichTextBuilder SetAlignment(CultureKey culture, bool updateParagraphProperties)
	{
		if (runStyle.UpdateCulture(culture))
			cachedRunStyle = null;

		if (updateParagraphProperties && IsEmpty() &&
			format.GetRunStyle().UpdateCulture(culture))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// Follows the same two-step pattern, applied to the foreground.
	/// </summary>
	public RichTextBuilder SetDecoration(BackgroundType foreground, bool updateParagraphProperties)
	{
		if (runStyle.UpdateForeground(foreground))
			cachedRunStyle = null;

		if (updateParagraphProperties && IsEmpty() &&
			format.GetRunStyle().UpdateForeground(foreground))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// Follows the same two-step pattern, applied to typography.
	/// </summary>
	public RichTextBuilder SetBorder(FontFeatureSet typography, bool updateParagraphProperties)
	{
		if (runStyle.UpdateTypography(typography))
			cachedRunStyle = null;

		if (updateParagraphProperties && IsEmpty() &&
			format.GetRunStyle().UpdateTypography(typography))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// Follows the same two-step pattern, applied to decorations.
	/// </summary>
	public RichTextBuilder SetMargin(Paint decorations, bool updateParagraphProperties)
	{
		if (runStyle.UpdateDecorations(decorations))
			cachedRunStyle = null;

		if (updateParagraphProperties && IsEmpty() &&
			format.GetRunStyle().UpdateDecorations(decorations))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// Follows the same two-step pattern, applied to effects.
	/// </summary>
	public RichTextBuilder SetPadding(Paint effects, bool updateParagraphProperties)
	{
		if (runStyle.UpdateEffects(effects))
			cachedRunStyle = null;

		if (updateParagraphProperties && IsEmpty() &&
			format.GetRunStyle().UpdateEffects(effects))
			cachedFormat = null;

		return this;
	}

	/// <summary>
	/// Appends text to the current content.
	/// </summary>
	public RichTextBuilder AppendText(string text)
	{
		int lastIndex = textRuns.Count - 1;

		if (lastIndex >= 0)
		{
			TextRun lastTextRun = textRuns[lastIndex];

			// Merging needs a character run whose style is the very same shared instance. An equal
			// but distinct style object starts a new run.
			if (lastTextRun.GetKind() == TextRunKind.Characters && (object)lastTextRun.GetStyle() == GetParagraphStyle())
			{
				// Extends the last run in place. For example, a run at 0 of length 5 plus "abc"
				// becomes a run at 0 of length 8.
				textRuns[lastIndex] = new TextRun(lastTextRun.GetStartIndex(),
					lastTextRun.GetLength() + text.Length, lastTextRun.GetKind(), lastTextRun.GetStyle(),
					lastTextRun.GetParagraph());

				content.Append(text);

				return this;
			}
		}

		// The run starts at the current content length, which must be read before the text is
		// appended.
		textRuns.Add(new TextRun(content.Length, text.Length, TextRunKind.Characters,
			GetParagraphStyle(), null));
		content.Append(text);

		return this;
	}

	/// <summary>
	/// Appends an embedded object.
	/// </summary>
	public RichTextBuilder AppendObject(InlineObject embeddedObject)
	{
		// Records the object's character position alongside the object itself. The object takes
		// one U+FFFC character in the text.
		objectPositions.Add(content.Length);
		objects.Add(embeddedObject);

		textRuns.Add(new TextRun(content.Length, 1, TextRunKind.EmbeddedObject,
			GetParagraphStyle(), null));
		content.Append('\uFFFC');

		return this;
	}

	/// <summary>
	/// Appends a line break.
	/// </summary>
	public RichTextBuilder AppendLineBreak()
	{
		// A line break is its own one-character run, stored as U+2028, so the next text cannot
		// merge with earlier text.
		textRuns.Add(new TextRun(content.Length, 1, TextRunKind.EndOfLine,
			GetParagraphStyle(), null));
		content.Append('\u2028');

		return this;
	}

	/// <summary>
	/// Clears the current content.
	/// </summary>
	public RichTextBuilder Reset()
	{
		// Restores the run style from the paragraph's run style, then empties text, runs and
		// objects.
		TextRunStyle textRunProperties = format.GetRunStyle();

		SetParagraphStyle(textRunProperties.GetFont(),
			textRunProperties.GetFontSize(), textRunProperties.GetCulture(),
			textRunProperties.GetForeground(), textRunProperties.GetTypography(),
			textRunProperties.GetDecorations(), textRunProperties.GetEffects());

		content.Length = 0;

		textRuns.Clear();
		objectPositions.Clear();
		objects.Clear();

		return this;
	}

	/// <summary>
	/// Creates a paragraph from the current content.
	/// </summary>
	public ResourceDictionary2 Build()
	{
		// The separator U+2029 is appended only to produce the text string, then removed, so the
		// builder's content stays unchanged and can still be appended to.
		string text = content.Append('\u2029').ToString();
		content.Length -= 1;

		// One extra slot is reserved for the closing end-of-paragraph run.
		var runs = new TextRun[textRuns.Count + 1];
		// The result is created before the runs are filled in, because each run must reference it.
		// The array is filled after construction.
		var result = new ResourceDictionary2(text, GetCharacterStyle(), runs, objectPositions.ToArray(),
			objects.ToArray());

		for (int textRunIndex = 0; textRunIndex < textRuns.Count; textRunIndex++)
		{
			TextRun textRun = textRuns[textRunIndex];
			runs[textRunIndex] = new TextRun(textRun.GetStartIndex(), textRun.GetLength(), textRun.GetKind(),
				textRun.GetStyle(), result);
		}

		runs[textRuns.Count] = new TextRun(content.Length, 1,
			TextRunKind.EndOfParagraph, GetParagraphStyle(), result);

		return result;
	}

	/// <summary>
	/// Returns a string that represents the current content.
	/// </summary>
	/// <returns>A string that represents the current content.</returns>
	public override string ToString()
	{
		// Returns the accumulated text without the paragraph separator that Build adds.
		return content.ToString();
	}
}
