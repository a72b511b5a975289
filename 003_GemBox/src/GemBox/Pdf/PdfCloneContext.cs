/*
 * Clones PDF objects from a source document into a destination document. It maps each source
 * indirect object to its copy, so a shared reference is copied once and every later use gets that
 * copy. GetOrClone checks the map first and clones on a miss. A container inside an indirect
 * object resolves to the value of that object's clone rather than being copied alone. BeginClone
 * makes this context the destination's current one, ending any other. EndClone, Dispose and the
 * source's Disposed event undo that.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents context for cloning PDF objects from source to destination <see cref="PdfDocument"/>.
	/// </summary>
	internal sealed class PdfCloneContext : IDisposable
	{
		/// <summary>
		/// Gets the source document of the current <see cref="PdfCloneContext"/>.
		/// </summary>
		/// <returns>Source document of the current <see cref="PdfCloneContext"/>.</returns>
		public PdfDocument SourceDocument { get; }
		
		/// <summary>
		/// Gets the destination document of the current <see cref="PdfCloneContext"/>.
		/// </summary>
		/// <returns>Destination document of the current <see cref="PdfCloneContext"/>.</returns>
		public PdfDocument DestinationDocument { get; }
		
		/// <summary>
		/// Keys are source indirect objects and values are their copies in the destination. The map
		/// lives as long as the context, so repeated calls reuse earlier copies.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<PdfIndirectObject, PdfIndirectObject> indirectObjectMap = new Dictionary<PdfIndirectObject, PdfIndirectObject>();
		
		internal PdfCloneContext(PdfDocument sourceDocument, PdfDocument destinationDocument)
		{
			this.SourceDocument = sourceDocument;
			this.DestinationDocument = destinationDocument;
		}
		
		internal void Set(PdfBasicCollection source, PdfBasicCollection destination)
		{
			// Pairs the indirect parents of two existing collections, so later lookups of the
			// source's parent return the destination's parent without cloning.
			this.indirectObjectMap[source.IndirectParent] = destination.IndirectParent;
		}
		
		internal PdfBasicCollection GetOrClone(PdfBasicCollection source)
		{
			return (PdfBasicCollection) this.GetOrClone((PdfBasicContainer) source);
		}
		
		internal PdfBasicContainer GetOrClone(PdfBasicContainer source)
		{
			var parent = source.Parent;
			
			// A container with no parent has no indirect object to share, so a fresh clone is
			// returned on every call.
			if (parent == null)
				return source.Clone(this.GetOrClone);
			
			// With an indirect parent, the whole parent is cloned or found, and its value is
			// returned. Cloning the same container twice therefore gives the same copy.
			return parent.IsIndirect
				? (PdfBasicContainer) this.GetOrClone((PdfIndirectObject) parent).Value
				: source.Clone(this.GetOrClone);
		}
		
		internal PdfIndirectObject GetOrClone(PdfIndirectObject source)
		{
			return this.GetClone(source) ?? this.Clone(source);
		}
		
		internal PdfIndirectObject GetClone(PdfIndirectObject source)
		{
			PdfIndirectObject destination;
			
			return this.indirectObjectMap.TryGetValue(source, out destination)
				? destination
				: null;
		}
		
		internal void SetClone(PdfIndirectObject source, PdfIndirectObject destination)
		{
			this.indirectObjectMap[source] = destination;
		}
		
		private PdfIndirectObject Clone(PdfIndirectObject source)
		{
			var destination = new PdfIndirectObject();
			// The copy is registered before its value is cloned, so a reference cycle back to the
			// source finds the copy instead of recursing without end.
			this.indirectObjectMap[source] = destination;
			
			destination.CloneValue(source, this.GetOrClone);
			return destination;
		}
		
		public void BeginClone()
		{
			// Calling BeginClone again on the current context does nothing, so the Disposed
			// handler is subscribed only once.
			if (!ReferenceEquals(this.DestinationDocument.cloneContext, this))
			{
				// Any other active context is ended first, which removes its handler from its own
				// source document.
				this.DestinationDocument.cloneContext?.EndClone();
				
				this.DestinationDocument.cloneContext = this;
				this.SourceDocument.Disposed += this.OnSourceDocumentDisposed;
			}
		}
		
		public void EndClone()
		{
			if (ReferenceEquals(this.DestinationDocument.cloneContext, this))
			{
				// EndClone acts only if this context is still current, so it is safe to call from
				// Dispose and from the Disposed event in any order.
				this.SourceDocument.Disposed -= this.OnSourceDocumentDisposed;
				this.DestinationDocument.cloneContext = null;
			}
		}
		
		public void Dispose()
		{
			this.EndClone();
		}
		
		private void OnSourceDocumentDisposed(object sender, EventArgs e)
		{
			this.EndClone();
		}
	}
}
