/*
 * Declares a shared lookup from style template type to style template.
 */
using System.Collections.Generic;

using GemBox.Document;

static partial class StyleResolver
{
	/// <summary>
	/// Readonly fixes only the reference; entries can still be added or replaced.
	/// </summary>
	static readonly Dictionary<StyleTemplateType, StyleTemplate> styleTemplates;
}
