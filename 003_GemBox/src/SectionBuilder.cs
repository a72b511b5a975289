/*
 * Builds a section container whose alignment follows the compact setting and adds a spacer derived
 * from the element's level, then stores it as the result.
 */
using System.Runtime.CompilerServices;

internal sealed class SectionBuilder : ElementBase<Source, Container, Context>
{
	public SectionBuilder()
	{
	}

	[SpecialName]
	public override ParserOptions CreateInitialStyle()
	{
		ParserOptions result = new ParserOptions();
		// Compact settings give Near alignment, otherwise Far; BuildSection repeats this rule.
		result.Apply(((!this.GetSettings().IsCompact()) ? Alignment.Far : Alignment.Near));
		return result;
	}

	public override void BuildSection(IElement element, Context context)
	{
		Container container = new Container(this.GetSettings());
		container.GetStyle().Apply(((!this.GetSettings().IsCompact()) ? Alignment.Far : Alignment.Near));
		// The element's level fills the first two spacer values, with None for the remaining two.
		container.GetStyle().Apply((IElement)new Spacer(element.GetLevel(), element.GetLevel(), OptionLevel.None, OptionLevel.None));
		this.SetResult(container);
	}

	/// <summary>
	/// Nothing to finish here, since BuildSection has already set the result.
	/// </summary>
	public override void Complete()
	{
	}
}
