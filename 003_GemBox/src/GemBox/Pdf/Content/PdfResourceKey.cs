/*
 * Identifies a resource by its name together with an optional owning collection.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

internal readonly struct PdfResourceKey(PdfName name, PdfCollection? container)
{
	public PdfName Name { get; } = name;

	public PdfCollection? Container { get; } = container;

	internal PdfResourceKey(PdfName name)
		: this(name, container: null)
	{
	}

	/// <summary>
	/// Returns an empty string when Name is null.
	/// </summary>
	public override string ToString() => this.Name?.ToString() ?? string.Empty;
}
