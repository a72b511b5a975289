/*
 * Text holder that clones itself, inserts a fly value, and exposes its TextRange content.
 */
#nullable disable

using GemBox.Presentation;

interface ITextContainer
{
	ITextContainer Clone();

	void Insert(fly p0);

	TextRange TextContent { get; }
}
