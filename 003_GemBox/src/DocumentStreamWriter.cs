using External.NPOI.HPSF;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Creates document parts, links their relationships and caches one part per content object;
/// disposing also disposes the document.
/// </summary>
internal abstract class DocumentStreamWriter : IDisposable {

	private Dictionary<PartContent, ContentWriter>? streams;
	private readonly ReportSourceBase document;

	#region Constructor, Getters and Setters

	public abstract void WriteParts();

	/// <summary>
	/// Initializes a new instance of the <see cref="DocumentStreamWriter" /> class.
	/// </summary>
	internal DocumentStreamWriter(ReportSourceBase glyphTable) {
		this.document = glyphTable;
	}

	/// <summary>
	/// Gets the document that is associated with this writer.
	/// </summary>
	/// <returns>A <see cref="ReportSourceBase" /> value, representing the document.</returns>
	public ReportSourceBase GetDocument() => document;
	#endregion

	#region Helper methods

	/// <summary>
	/// Creates a part of a particular content type and relationship type.
	/// </summary>
	/// <param name="contenttype">The content type of the part.</param>
	/// <param name="partType">The relationship type of the part.</param>
	/// <param name="copyInStream">The action that writes data into the stream of the part that has just been created.</param>
	/// <param name="forceNewPart">Whether to create a new part even when a matching part already exists.</param>
	/// <returns>A <see cref="ContentWriter" /> value, representing the part.</returns>
	public ContentWriter CreateStream(string contenttype, string partType, System.Action<System.IO.Stream>? copyInStream, bool forceNewPart)
		=> this.CreateStream(contenttype, partType, null, null, copyInStream, forceNewPart);

	/// <summary>
	/// Creates a part of a particular content type and relationship type.
	/// </summary>
	/// <param name="contenttype">The content type of the part.</param>
	/// <param name="partType">The relationship type of the part.</param>
	/// <param name="partName">The name under which the part is linked to the document.</param>
	/// <param name="relationshipName">The relationship name under which the part is linked to the document.</param>
	/// <param name="copyInStream">The action that writes data into the stream of the part that has just been created.</param>
	/// <param name="forceNewPart">Whether to create a new part even when a matching part already exists.</param>
	/// <returns>A <see cref="ContentWriter" /> value, representing the part.</returns>
	public ContentWriter CreateStream(string contenttype, string partType, string? partName, string? relationshipName, System.Action<System.IO.Stream>? copyInStream, bool forceNewPart) {
		// The part is registered in the node tree before data is written or any relationship is
		// added.
		ContentWriter rsrcPart = this.GetDocument().CreateSection(contenttype, partType, forceNewPart);
		this.GetDocument().GetNodeTree().tne(rsrcPart);

		if (copyInStream != null) {
			rsrcPart.aioj(copyInStream);
		}

		// A relationship is added only when both the part name and relationship name are
		// non-empty; otherwise the part stays unlinked.
		if (!string.IsNullOrEmpty(partName) && !string.IsNullOrEmpty(relationshipName)) {
			this.GetDocument().bdzd().azqa(relationshipName, partName, rsrcPart);
		}
		return rsrcPart;
	}

	/// <summary>
	/// Adds the default relationship to the document unless one already exists.
	/// </summary>
	public void EnsureDefaultFolder() {
		// The default relationship is added only if none of its type exists, so repeated calls add
		// it once.
		if (!this.GetDocument().bdzd().Any(rel => rel.bsyb() == ContentTypeNames.anmd.cari()))
			this.GetDocument().bdzd().azqa(null, ContentTypeNames.anmd.cari(), StringTable.GetLabel(-535462357), false);
	}

	/// <summary>
	/// Determines whether a part already exists that matches the specified entry.
	/// </summary>
	/// <param name="part">The entry to check against existing parts.</param>
	/// <param name="partName">The intended name of the part.</param>
	/// <param name="better">Further parts to check against. May be <c>null</c>.</param>
	/// <returns><c>true</c> if a match was found; otherwise <c>false</c>.</returns>
	public bool IsNameTaken(ArchiveEntry part, string partName, IEnumerable<PartContent>? better) {
		// An entry whose first check is true counts as taken without looking at names.
		if (part.bsye())
			return true;
		partName = partName.Replace(StringTable.GetLabel(-535460710), string.Empty);

		var compare = ekh.avrm(partName, part.bsyc());
		if (this.GetDocument().GetNodeTree().Contains(compare))
			return true;
		// Besides the node tree, the optional extra parts are checked by comparing their names.
		return better != null && better.Any(othPart => othPart.avvl() == compare);
	}

	/// <summary>
	/// Returns the part object that represents the specified content, creating it and its relationships on first use.
	/// </summary>
	/// <param name="part">The content of the part.</param>
	/// <returns>A <see cref="ContentWriter" /> value, or <c>null</c> if <paramref name="part" /> is <c>null</c>.</returns>
	public ContentWriter? GetOrCreateStream(PartContent part) {
		// The cache is created lazily, before the null check, so a null part still allocates it.
		if (this.streams == null) {
			this.streams = new Dictionary<PartContent, ContentWriter>();
		}
		if (part == null)
			return null;
		ContentWriter? modelPart;
		if (!this.streams.TryGetValue(part, out modelPart)) {
			// The part is cached before its relationships are walked, so a cycle back to this
			// content returns the cached part instead of recursing forever.
			this.streams.Add(part, modelPart = this.GetDocument().GetNodeTree().aofr(part.avvl(),
				part.avvn(), part.avvp(), true, this.ShouldSkipStream(part)));

			if (part.avvs() != null) {
				foreach (var rel in part.avvs()) {
					if (rel.IsStringValue())
						modelPart.bdzd().azqa(rel.GetNamespaceUri(), rel.GetLocalName(), rel.GetStringValue());
					else modelPart.bdzd().azqa(rel.GetNamespaceUri(), rel.GetLocalName(), this.GetOrCreateStream(rel.GetObjectValue()));
				}
			}
		}
		return modelPart;
	}

	/// <summary>
	/// Each cached part is written with its content; calling it twice writes twice.
	/// </summary>
	protected void FlushStreams() {
		if (this.streams != null) {
			foreach (var parts in this.streams)
				new ddy(parts.Value, parts.Key).vyq();
		}
	}

	internal virtual bool ShouldSkipStream(PartContent part) => false;
	#endregion

	#region IDisposable Support

	/// <summary>
	/// Releases the resources held by this instance, whether it's disposing or finalizing.
	/// </summary>
	/// <param name="queueFinalization">If true, indicates the method is called from <see cref="Dispose" />. If false, indicates the method is called from the destructor/finalize method.</param>
	protected virtual void __nddda35425d93136445f748a1(bool queueFinalization) {
		// The document is disposed only on the explicit dispose path.
		if (queueFinalization)
			this.GetDocument().Dispose();
	}

	/// <summary>
	/// Releases all the resources held by this instance, both managed and unmanaged.
	/// </summary>
	public void Dispose() => this.__nddda35425d93136445f748a1(true);
	#endregion
}
