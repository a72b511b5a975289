using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Base for resources shared by content; a resource belongs to the document whose root it hangs
	/// under, unless it is a singleton.
	/// </summary>
	internal abstract class PdfContentResource : PdfObject
	{
		private protected abstract PdfContentResource CloneIfNeededCore(PdfDocument document);

		/// <summary>
		/// Specifies whether this resource must not have one document attached, but all content resource objects of this kind
		/// must be one common object.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual bool IsSingleton => false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal virtual PdfResourceKey ResourceKey { get; set; }

		/// <summary>
		/// Null for singletons and for resources not yet attached to any document.
		/// </summary>
		public PdfDocument Document => IsSingleton ? null : (PdfDocument) Source.Root?.AttachedObject;

		internal PdfContentResource CloneIfNeeded(PdfDocument document)
			=> CloneIfNeededCore(document);

		internal PdfBasicContainer MakeIndirectIfPossible()
		{
			MakeIndirectIfPossible(Source);

			return Source;
		}

		/// <summary>
		/// Returns true only when a copy was made. An unattached source is adopted by the document
		/// as it is; a source from another document is cloned through the document's clone context.
		/// </summary>
		internal static bool VerifyOrSetOrClone(PdfBasicContainer source, PdfDocument document,
			bool makeIndirect, out PdfBasicContainer destination)
		{
			// Must run before the owner lookup so the parent check sees the object in its final
			// indirect form.
			if (makeIndirect)
				MakeIndirectIfPossible(source);

			var documentSource = (PdfDocument) source.Root?.AttachedObject;
			if (ReferenceEquals(documentSource, document))
			{
				destination = source;
				return false;
			}

			if (documentSource is null)
			{
				document.Dictionary.VerifyOrSetTopmostIndirectDescendantsParent(source.Indirect ?? source);

				destination = source;
				return false;
			}

			destination = document.BeginClone(documentSource).GetOrClone(source);

			document.Dictionary.VerifyOrSetTopmostIndirectDescendantsParent(destination.Indirect ?? destination);
			return true;
		}

		private static void MakeIndirectIfPossible(PdfBasicContainer obj)
		{
			if (obj.IsIndirect)
			{
				// Nothing to do.
				return;
			}

			var parent = obj.Parent;

			if (parent is null)
			{
				// No parent, so just create new indirect object.
				PdfIndirectObject.Create(obj);
				return;
			}

			// A read-only or indirect parent is left untouched, so the object may stay direct.
			if (!parent.IsIndirect && !parent.IsReadOnly)
			{
				// We can make child object indirect as well.
				((PdfBasicCollection) parent).MakeIndirect(obj);
			}
		}
	}
}
