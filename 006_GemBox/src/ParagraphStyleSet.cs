/*
 * Keeps a FrameStyle as its page settings, using a new FrameStyle when null is passed in. When
 * copying from a parent it merges the page settings of adyk()'s result into its own, if adyk()
 * returns one. It creates no style, and its reset does nothing.
 */
using GemBox.Document;

internal sealed class ParagraphStyleSet : LinkedStyle<ParagraphStyleSet>
{
	private FrameStyle pageSettings;

	public ParagraphStyleSet(FrameStyle ss)
	{
		SetPageSettings(ss ?? new FrameStyle());
	}

	public FrameStyle GetPageSettings() => pageSettings;

	public void SetPageSettings(FrameStyle value)
	{
		pageSettings = value;
	}

	public override Style CreateStyle(DocumentModel m)
	{
		return null;
	}

	public override void ResetStyle()
	{
	}

	protected override void CopyFromParent(DocumentModel m, StyleResolver2 sa)
	{
		if (adyk() != null)
		{
			GetPageSettings().MergeFrom(adyk().GetPageSettings());
		}
	}
}
