/*
 * Supplies a page or form with its contents container, its resources, the owning document and the
 * edit mode, plus flags for self-containment, breaking and inherited resources.
 */
using System;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	internal interface IPdfContentProvider : IPdfContentResourcesProvider
	{
		PdfBasicContainer Contents { get; set; }

		bool IsSelfContained { get; }

		bool CanBreak { get; }

		bool HasInheritedResources { get; }

		PdfDocument Document { get; }

		PdfContentEditMode EditMode { get; }

		// Convert this being IPdfContentProvider to PdfPage.
		PdfPage AsPage { get; }

		// Convert this being IPdfContentProvider to PdfFormContent.
		PdfFormContent AsFormContent { get; }

		void SetResources(PdfContentResources value);
	}

	/// <summary>
	/// A narrow interface for code that needs only the resources.
	/// </summary>
	internal interface IPdfContentResourcesProvider { PdfContentResources Resources { get; } }
}
