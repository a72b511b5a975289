/*
 * Holds two character formats, one paragraph format and one page setup as four separate slots,
 * each read and written through its own getter and setter pair. Setters store the given value
 * unchanged and check nothing, so a slot is null until it is set.
 */
using GemBox.Document;
internal sealed class FormatSnapshot
{
	private CharacterFormat characterFormat;

	private ParagraphFormat paragraphFormat;

	private CharacterFormat secondaryCharacterFormat;

	private PageSetup pageSetup;

	public CharacterFormat GetCharacterFormat()
	{
		return characterFormat;
	}

	public void SetCharacterFormat(CharacterFormat value)
	{
		characterFormat = value;
	}

	public ParagraphFormat GetParagraphFormat()
	{
		return paragraphFormat;
	}

	public void SetParagraphFormat(ParagraphFormat value)
	{
		paragraphFormat = value;
	}

	public CharacterFormat GetSecondaryCharacterFormat()
	{
		return secondaryCharacterFormat;
	}

	public void SetSecondaryCharacterFormat(CharacterFormat value)
	{
		secondaryCharacterFormat = value;
	}

	public PageSetup GetPageSetup()
	{
		return pageSetup;
	}

	public void SetPageSetup(PageSetup value)
	{
		pageSetup = value;
	}
}
