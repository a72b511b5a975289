/*
 * Base for content resources: each keeps a resource link and reports its owning document through
 * the source container's containing dictionary, or null when detached. TryAttach and
 * EnsureIndirect move a resource's container into a target document. The container is reused when
 * it already belongs to that document or to none. It is copied when another document owns it.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;
#pragma warning disable CS1591
namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Defines base PDF content resource.
	/// </summary>
	public abstract class PdfContentResource : PdfObject
	{
		private protected abstract PdfContentResource CloneForDocument(PdfDocument document);

		internal virtual bool IsDetached()
			=> false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ColorValue3 resourceLink;

		internal virtual ColorValue3 GetResourceLink()
			=> resourceLink;

		internal virtual void SetResourceLink(ColorValue3 value)
			=> resourceLink = value;

		/// <summary>
		/// Gets the container document for the current resource instance.
		/// </summary>
		public PdfDocument Document
			=> IsDetached() ? null : (PdfDocument)Source.ContainingDictionary?.State;

		#region Internal methods

		protected PdfContentResource()
		{
		}

		internal PdfContentResource CloneFor(PdfDocument document)
			=> CloneForDocument(document);

		internal PdfBasicContainer EnsureSource()
		{
			EnsureIndirect(Source);
			return Source;
		}

		/// <summary>
		/// Returns true only when a copy was made. If source already belongs to document, it is
		/// returned unchanged with false. If it has no document, it is propagated into the
		/// document's dictionary and returned with false. Otherwise the copier from
		/// document.bpbr(sourceDocument) copies it, and the copy is propagated.
		/// </summary>
		internal static bool TryAttach(PdfBasicContainer source, PdfDocument document, bool checkReadonly, out PdfBasicContainer result)
		{
			if (checkReadonly)
				EnsureIndirect(source);

			var sourceDocument = (PdfDocument)source.ContainingDictionary?.State;

			if (ReferenceEquals(sourceDocument, document))
			{
				result = source;
				return false;
			}

			if (sourceDocument is null)
			{
				document.GetDictionary().PropagateDictionary(source.Indirect ?? source);
				result = source;
				return false;
			}

			result = document.bpbr(sourceDocument).CopyContainer(source);
			document.GetDictionary().PropagateDictionary(result.Indirect ?? result);
			return true;
		}

		/// <summary>
		/// Makes the container indirect when possible. With no parent, it gets its own indirect
		/// object. If the parent is direct and writable, the parent wraps it. If the parent is
		/// indirect or read-only, it is left as is.
		/// </summary>
		private static void EnsureIndirect(PdfBasicContainer source)
		{
			if (source.IsIndirect())
				return;

			var outer = source.Parent;

			if (outer is null)
			{
				GemBox.Pdf.Objects.PdfIndirectObject.Create(source);
			}
			else if (!outer.IsIndirect() && !outer.IsReadOnly)
			{
				((PdfBasicCollection)outer).WrapInIndirectObject(source);
			}
		}

		#endregion

	} // PdfContentResource
} // GemBox.Pdf.Content
