/*
 * Holds the root of a content element tree read from a provider's content stream and tracks edits
 * with two counters: version rises on every change through OnChanged, and basicVersion records the
 * version last read or written. BeginEdit, EndEdit and CancelEdit bracket an edit. EndEdit writes
 * the elements back when the counters differ or force is set, and CancelEdit rereads them,
 * dropping the changes. In implicit mode the first change on a page ends any other page's open
 * edit and makes this page the document's editing page. Two caches, one for marked-content ids and
 * one for extracted text, rebuild themselves when their stored version no longer matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Binary;
using GemBox.Pdf.Content.Text.Formatting;
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfContent : PdfContentGroup, IPdfContentResourcesProvider
	{
		#region Internal properties

		internal override bool IsRoot => true;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal string StreamText
		{
			get => PdfContentProviderHelper.GetContentStreamAsString(provider);
			set
			{
				BeginEdit();

				PdfContentProviderHelper.SetContentStreamAsString(provider, value, 256);

				// If an edit is open, the forced cancel rereads Elements from the stream just
				// written, so the tree follows the new text instead of the old elements being
				// written back.
				CancelEdit(force: true);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentResources Resources => provider.Resources;

		#endregion Internal properties

		#region Internal methods

		/// <summary>
		/// The cache is a mutable struct held in a non-readonly field, so Get updates it in place
		/// and the built dictionary persists between calls.
		/// </summary>
		internal PdfContentMark GetContentMark(int id) => markedContentIds.Get(id, this);

		#endregion Internal methods

		#region Internal fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly ByteArrayRefBuilder stringBuffer = new ByteArrayRefBuilder();

		#endregion Internal fields

		#region Private properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfTextContentBuilder TextBuilder => textBuilder ?? (textBuilder = new PdfTextContentBuilder(this));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int BasicVersion => basicVersion;

		#endregion Private properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool IsEdited => basicVersion != version;

		#region Constructors

		internal PdfContent(
			IPdfContentProvider provider,
			PdfContentFormatData initialFormatData = null)
			: base(parent: null, PdfContentFormatData.Initial)
		{
			this.provider = provider;
			this.document = provider.Document;

			// isEditing stays true while the reader fills Elements, so OnChanged skips its
			// edit-mode checks if it is reached. Setting basicVersion afterwards makes the freshly
			// read tree count as unedited.
			isEditing = true;
			PdfContentProviderHelper.ReadContentElements(this.provider, this.Elements, stringBuffer, initialFormatData);
			isEditing = false;

			this.basicVersion = version;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Reads the same way as the constructor but leaves basicVersion as it is.
		/// </summary>
		private void ReadElements(PdfContentFormatData initialFormatData = null)
		{
			this.isEditing = true;
			PdfContentProviderHelper.ReadContentElements(provider, this.Elements, stringBuffer, initialFormatData);
			this.isEditing = false;
		}

		public void BeginEdit()
		{
			// An edit that is already open, or form content, returns without doing anything. Only
			// a provider whose EditMode is None throws.
			if (isEditing || provider.AsFormContent is not null)
				return;

			if (provider.EditMode == PdfContentEditMode.None)
				throw new InvalidOperationException("The content is not editable. To edit " + nameof(PdfForm) + "'s content, use " + nameof(PdfForm) + ".Content property.");

			this.isEditing = true;
		}

		public void EndEdit(bool force = false)
		{
			if (!isEditing)
				return;

			// The flag is cleared before AcceptChanges, so any later change goes back through
			// OnChanged's checks.
			this.isEditing = false;
			this.AcceptChanges(force);

			if (provider.EditMode == PdfContentEditMode.Implicit && provider == document.EditingPage)
				document.SetEditingPage(null);
		}

		internal void AcceptChanges(bool force = false)
		{
			// Writes only when version moved past basicVersion or force is set. The text builder
			// is dropped after its font face changes are accepted, and form content is not written
			// here.
			if (IsEdited | force)
			{
				AcceptFontFaceChanges();
				textBuilder = null;

				if (provider.AsFormContent is null)
					PdfContentProviderHelper.WriteContentElements(provider, this.Elements);

				basicVersion = version;
			}
		}

		public void CancelEdit() => CancelEdit(force: false);

		internal void CancelEdit(bool force)
		{
			if (!isEditing)
				return;

			// Even an unedited cancel ends the implicit page registration below.
			this.RejectChanges(force);

			if (provider.EditMode == PdfContentEditMode.Implicit && provider == document.EditingPage)
				document.SetEditingPage(null);
		}

		internal void RejectChanges(bool force = false)
		{
			// Element objects are rebuilt and version is restored to basicVersion. Both caches are
			// reset to default because their version check could match again and point at
			// discarded marks.
			if (IsEdited | force)
			{
				this.textBuilder = null;
				this.isEditing = true;
				this.Elements.Clear();
				var formContent = provider.AsFormContent;
				PdfContentProviderHelper.ReadContentElements(
					provider, this.Elements, stringBuffer, formContent != null
						? PdfFormatHelper.GetCachedFormatData(formContent, ref formContent.formatData)
						: null);
				this.isEditing = false;
				this.version = this.basicVersion;
				this.markedContentIds = default;
				this.text = default;
			}
			else
			{
				// Nothing changed, so the current elements are kept and only the edit flag is
				// closed.
				this.isEditing = false;
			}
		}

		internal void AcceptFontFaceChanges()
		{
			this.textBuilder?.AcceptFontFaceChanges();
		}

		internal void OnChanged()
		{
			// Checks run only on the first change from a clean state. Example: after a read,
			// version = basicVersion = 5. The first implicit page change ends the other page's
			// edit and registers this page, then version becomes 6. Later changes skip the checks
			// because 6 != 5.
			if (basicVersion == version && !isEditing)
			{
				switch (provider.EditMode)
				{
					case PdfContentEditMode.None:
						throw new InvalidOperationException("The content is not editable. To edit " + nameof(PdfForm) + "'s content, use " + nameof(PdfForm) + ".Content property.");
					case PdfContentEditMode.Explicit:
						throw new InvalidOperationException("The content is editable only between calls to " + nameof(PdfContent) + ".BeginEdit and " + nameof(PdfContent) + ".EndEdit or " + nameof(PdfContent) + ".CancelEdit methods.");
					case PdfContentEditMode.Implicit:
						var page = provider.AsPage;
						if (page is not null)
						{
							document.EditingPage?.Content.EndEdit();

							// Only a page gets isEditing set here. Other implicit providers fall
							// through and just count the change.
							this.isEditing = true;
							document.SetEditingPage(page);
						}
						break;
				}

				provider.AsFormContent?.OnContentChanged();
			}

			version++;
		}

		internal void BeforeFormContentWrite() => isEditing = true;

		internal void AfterFormContentWrite()
		{
			isEditing = false;
			// Restoring version makes changes made while writing form content count as unedited.
			version = basicVersion;
		}

		public override string ToString() => text.GetText(this);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfContentResources IPdfContentResourcesProvider.Resources => Resources;

		#endregion Methods

		#region Private fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfContentProvider provider;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfDocument document;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfTextContentBuilder textBuilder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isEditing;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int version;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int basicVersion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TextCache text;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MarkedContentIdCache markedContentIds;

		#endregion Private fields

		#region MarkedContentIdCache structure

		/// <summary>
		/// Maps marked-content ids to their opening marks, skipping End marks. When several marks
		/// share an id, the first in element order wins. Get returns null for an unknown id.
		/// </summary>
		private struct MarkedContentIdCache
		{
			#region Internal methods

			public PdfContentMark Get(int id, PdfContent content)
			{
				if (dictionary is null || version != content.version)
				{
					this.version = content.version;

					if (dictionary is null)
						this.dictionary = new Dictionary<int, PdfContentMark>();
					else
						this.dictionary.Clear();

					foreach (PdfContentElement element in content.Elements)
					{
						if (element.ElementType == PdfContentElementType.Mark)
						{
							var mark = (PdfContentMark) element;

							if (mark.MarkType != PdfContentMarkType.End)
							{
								var properties = mark.properties;

								if (properties is not null)
								{
									// Dictionary sources of indexed marks are made shallow
									// read-only as a side effect of building the map.
									if (properties.source.ObjectType == PdfBasicObjectType.Dictionary)
										properties.source.SetShallowReadOnlyDirect();

									if (properties.MarkedContentId is int markedContentId)
									{
										if (!this.dictionary.ContainsKey(markedContentId))
										{
											this.dictionary.Add(markedContentId, mark);
										}
									}
								}
							}
						}
					}
				}

				return this.dictionary.TryGetValue(id, out var value) ? value : null;
			}

			#endregion Internal methods

			#region Private fields

			private int version;
			private Dictionary<int, PdfContentMark> dictionary;

			#endregion Private fields
		}

		#endregion MarkedContentIdCache structure

		#region TextCache structure

		/// <summary>
		/// Holds the extracted text. If the content held any Form element when the text was last
		/// extracted, every call extracts it again, so the text is reused only for content without
		/// forms.
		/// </summary>
		private struct TextCache
		{
			#region Internal properties

			public string GetText(PdfContent content)
			{
				if (this.text is null || version != content.version || hasAnyForm)
				{
					version = content.version;
					hasAnyForm = false;

					foreach (var element in content.Elements)
					{
						if (element.ElementType == PdfContentElementType.Form)
						{
							hasAnyForm = true;
							break;
						}
					}

					// Extracts across the whole element range using the content's transform and
					// default text options.
					this.text = new PdfText(content.Elements.First, content.Elements.Last, content.Transform, PdfTextOptions.Default).ToString();
				}

				return this.text;
			}

			#endregion Internal properties

			#region Private fields

			private int version;
			private bool hasAnyForm;
			private string text;

			#endregion Private fields
		}

		#endregion TextCache structure
	}
}
