/*
 * Value key for rendering one page. It captures the content host, text options, an optional
 * content catalog, the media box, an optional override box, rotation and scale. Equality and
 * hashing cover all seven, so keys built from the same arguments are equal and can serve as
 * dictionary keys. GetContent and GetBox query the host using the captured settings.
 */
using System;

internal sealed  class PageRenderKey : IEquatable<PageRenderKey>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IContentHost host;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PdfCatalog catalog;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GemBox.Pdf.PdfRectangle box;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly TextAppearance options;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GemBox.Pdf.PdfRectangle mediaBox;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int rotation;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly double scale;

	internal PageRenderKey(IContentHost host, TextAppearance options = null, IPageContentProvider provider = null,
				 GemBox.Pdf.PdfRectangle mediaBox = null, GemBox.Pdf.PdfRectangle box = null, int rotation = 0, double scale = 1)
	{
		this.host = host;

		// Null options become TextAppearance.Default, so GetOptions never returns null and keys
		// built with null or the default compare equal.
		this.options = options ?? TextAppearance.Default;
		// The provider's catalog is used only when the host has no content stream of its own;
		// otherwise catalog stays null.
		if (this.host.GetContentStream() == null)
		{
			catalog = provider != null ? provider.GetContentStream() : null;
		}
		// Without an explicit media box, the host supplies one when the key is built.
		this.mediaBox = mediaBox ?? this.host.__n31647548c48304b68c539195();
		this.box = box;
		this.rotation = rotation;
		this.scale = scale;
	}

	public TextAppearance GetOptions() => options;

	public GemBox.Pdf.PdfRectangle GetMediaBox() => mediaBox;

	public int GetRotation() => rotation;

	public double GetScale() => scale;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public GemBox.Pdf.Annotations.PdfAnnotationCollection Annotations => host.Annotations;

	public GemBox.Pdf.Content.PdfContent GetContent() =>
		host.__neb42ee5662b0be62e48d34f5(GetOptions(), catalog);
	/// <summary>
	/// An explicit box wins for every kind; only without one does the host choose the box for kind.
	/// </summary>
	public GemBox.Pdf.PdfRectangle GetBox(BoxKind kind) =>
		box ?? host.__n49869dbd5c12e0c737269701(kind);

	public override bool Equals(object obj) => obj is PageRenderKey other && Equals(other);
	/// <summary>
	/// box may be null, so object.Equals compares it; options are compared with ==.
	/// </summary>
	public bool Equals(PageRenderKey other) =>
		other != null && host == other.host && GetOptions() == other.GetOptions()
		&& catalog == other.catalog && GetMediaBox().Equals(other.GetMediaBox()) && object.Equals(box, other.box)
		&& GetRotation() == other.GetRotation() && GetScale() == other.GetScale();

	/// <summary>
	/// GetSafeHashCode is used for catalog and box, the two fields that can be null.
	/// </summary>
	public override int GetHashCode() => HashCode.Combine(host.GetHashCode(), GetOptions().GetHashCode(), EqualityExtensions.GetSafeHashCode<PdfCatalog>(catalog), GetMediaBox().GetHashCode(), EqualityExtensions.GetSafeHashCode<GemBox.Pdf.PdfRectangle>(box), GetRotation().GetHashCode(), GetScale().GetHashCode());
}
