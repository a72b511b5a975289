/*
 * Represents an annotation dictionary whose type has no dedicated class. The static constructor
 * registers a factory that wraps existing dictionaries in this class. Creating one from bounds
 * throws, and cloning returns null. Its type is read from the dictionary, and its appearance is
 * created lazily on first use.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations
{
	using System;
	using System.Diagnostics;
	
	internal sealed class PdfUknownAnnotation : PdfAnnotation
	{
	
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfAppearance appearance;

		static PdfUknownAnnotation()
		{
			// The factory builds instances from an existing dictionary, which is the only way this
			// class is constructed.
			PdfBasicCollection.RegisterAttachedObjectFactory(
				PdfObjectFactory.FromDictionary<PdfUknownAnnotation>(
					dictionary => new PdfUknownAnnotation(dictionary)));
		}
		
		private PdfUknownAnnotation(PdfDictionary dictionary)
			: base(dictionary)
		{
		}
		
		private protected override void Initialize(PdfRectangle bounds)
		{
			// New annotations of an unknown type cannot be created from bounds.
			throw new InvalidOperationException();
		}
		
		#region Properties
		
		public override PdfAnnotationType AnnotationType => GetAnnotationType(Dictionary);
		
		private protected override PdfAppearance AppearanceCore
			=> appearance ?? (appearance = new PdfUnknownAppearance(this));
		
		#endregion
		
		/// <summary>
		/// Returns null instead of a copy.
		/// </summary>
		internal override PdfAnnotation CreateClone(PdfRectangle bounds) => null;
	}
}
