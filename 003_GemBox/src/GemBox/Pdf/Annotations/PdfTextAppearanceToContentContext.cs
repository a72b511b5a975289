/*
 * Writes recorded text formatting and a text matrix out as operations on another content context.
 * The constructor loads the existing graphics state resources into a cache keyed by a state
 * comparer, so equal states written later can be matched to those entries. Write first emits all
 * format types and then a Tm, skipping the Tm when the matrix is the identity.
 */
using System.Collections.Generic;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Annotations
{
	internal sealed class PdfTextAppearanceToContentContext : PdfContentFormatDataProvider
	{
		private readonly IPdfContentContext context;
		private readonly bool preferOperators;
		
		/// <summary>
		/// Keyed by PdfGraphicsStateComparer, so a state equal to one already present maps to the
		/// cached instance.
		/// </summary>
		private readonly IDictionary<PdfGraphicsState, PdfGraphicsState> graphicsStateCache =
			new Dictionary<PdfGraphicsState, PdfGraphicsState>(
				PdfGraphicsStateComparer.Instance);
		
		
		internal PdfTextAppearanceToContentContext(IPdfContentContext context,
			bool preferOperators, PdfGraphicsStateResourceDictionary graphicsStateResources,
			PdfDocument document)
			: base(document, null)
		{
			this.context = context;
			this.preferOperators = preferOperators;
			
			// When no resource dictionary is given, the cache starts empty.
			if (graphicsStateResources != null)
				foreach (PdfGraphicsState state in graphicsStateResources)
					PdfFormatHelper.GetOrAddCachedGraphicsState(graphicsStateCache, state);
		}
		
		
		public void Write(ref PdfContentFormatData elementFormatData, ref PdfMatrix textMatrix)
		{
			// The format data is passed by ref, so the helper may update it while writing.
			PdfFormatHelper.WriteContentFormat(this, PdfContentFormatTypes.All,
				ref elementFormatData, context, preferOperators, graphicsStateCache);
			
			// An identity matrix produces no Tm. For example, (1, 0, 0, 1, 0, 0) writes nothing,
			// while (1, 0, 0, 1, 5, 10) writes "1 0 0 1 5 10 Tm".
			if (!textMatrix.IsIdentity)
				context.SetTextTransform(
					textMatrix.m11, textMatrix.m12, textMatrix.m21, textMatrix.m22,
					textMatrix.offsetX, textMatrix.offsetY);
		}
	}
}
