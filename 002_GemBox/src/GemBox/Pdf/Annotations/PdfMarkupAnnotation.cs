/*
 * Base class for markup annotations, which keeps author, popup, rich text, reply-to, subject,
 * reply type and intent as optional dictionary entries. Setting the plain contents also removes
 * the rich text. A reply-to link is stored as an indirect reference, and a target on a different
 * page is rejected when both pages are known. Copying runs the base copy first, then copies
 * author, subject, intent and the recompressed rich text.
 */
namespace GemBox.Pdf.Annotations
{
	using GemBox.Pdf.Objects;
	using System;

	/// <summary>
	/// Defines the base operations for PDF markup annotations.
	/// </summary>
	public abstract class PdfMarkupAnnotation : PdfAnnotation
	{
		/// <summary>
		/// Internal so that other annotation types in the assembly can read and write the same
		/// entries.
		/// </summary>
		internal static readonly PdfPropertyInfo authorKey;
		internal static readonly PdfPropertyInfo popupKey;
		internal static readonly PdfPropertyInfo richTextKey;
		internal static readonly PdfPropertyInfo inReplyToKey;
		internal static readonly PdfPropertyInfo subjectKey;
		internal static readonly PdfPropertyInfo replyTypeKey;
		internal static readonly PdfPropertyInfo intentKey;

		private protected PdfMarkupAnnotation(PdfDictionary dict)
			: base(dict)
		{
		}
		static PdfMarkupAnnotation()
		{
			authorKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898417257), PdfObjectType.String, 399, PdfVersion.PDF_1_1, PdfEntryRequirement.Optional, null);
			popupKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168282), PdfObjectType.Dictionary, 399, PdfVersion.PDF_1_3, PdfEntryRequirement.Optional, null);
			richTextKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898153046), PdfObjectType.String | PdfObjectType.Stream, 400, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);
			inReplyToKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168270), PdfObjectType.Dictionary, 400, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);
			subjectKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168256), PdfObjectType.String, 400, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);
			replyTypeKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168315), PdfObjectType.Name, 400, PdfVersion.PDF_1_6, PdfEntryRequirement.Optional, null);
			intentKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898168300), PdfObjectType.Name, 400, PdfVersion.PDF_1_6, PdfEntryRequirement.Optional, null);
		}
		private protected sealed override string GetContents()
		{
			return base.GetContents();
		}
		private protected sealed override void __n77a54e0ae62393edacf53bee(string value)
		{
			base.__n77a54e0ae62393edacf53bee(value);
			// Removing the rich text stops it from differing from the plain contents just written.
			SetRichText(null);
		}
		/// <summary>
		/// Gets or sets the author of the annotation.
		/// </summary>
		public string Author
		{
			get { return bkip.GetEntry(authorKey)?.ToString(); }
			set { bkip.SetEntry(authorKey, PdfString.bowh(value)); }
		}
		internal void SetPopup(PdfAnnotation a)
		{
			// The other annotation's dictionary is stored directly; null removes the popup entry.
			bkip.SetEntry(popupKey, a != null ? a.GetDictionary() : null);
		}
		private PdfBasicObject GetRichTextObject()
		{
			// The entry may be a string or a stream, and ToText converts either form.
			return PdfObjectExtensions3.GetDictionaryEntry(bkip, richTextKey);
		}
		private void SetRichTextObject(PdfBasicObject value)
		{
			bkip.SetEntry(richTextKey, value);
		}
		internal string GetRichText()
		{
			return PdfExtensions.ToText(GetRichTextObject());
		}
		internal void SetRichText(string value)
		{
			// A null value removes the entry.
			SetRichTextObject(value != null ? PdfExtensions.ToPdfObject(value, null, 256) : null);
		}
		/// <summary>
		/// Gets or sets the annotation to which this annotation is a reply.
		/// </summary>
		public PdfMarkupAnnotation InReplyTo
		{
			// Only a dictionary entry is wrapped; the cast throws if the wrapped annotation is not
			// a markup annotation.
			get { return bkip.GetEntry(inReplyToKey) is PdfDictionary d ? (PdfMarkupAnnotation) PdfAnnotation.bkis(d) : null; }
			set
			{
				PdfIndirectObject reference = null;
				if (value != null)
				{
					// The check only applies when both annotations have a page; if either page is
					// null, the reply is accepted.
					if (value.Page != Page && value.Page != null && Page != null)
						throw new ArgumentException(PdfResourceStrings.ResolveString(1898168293), PdfResourceStrings.ResolveString(1898167411));
					reference = value.bkip.GetIndirect();
				}
				bkip.SetEntry(inReplyToKey, reference);
			}
		}
		/// <summary>
		/// Sets the reply type of the annotation.
		/// </summary>
		public PdfReplyType ReplyType
		{
			// Reply is stored as no entry, and the property can only be written.
			set { bkip.SetEntry(replyTypeKey, value == PdfReplyType.Reply ? null : EnumHelper.ayvo(value)); }
		}
		/// <summary>
		/// Gets or sets the subject of the annotation.
		/// </summary>
		public string Subject
		{
			get { return bkip.GetEntry(subjectKey)?.ToString(); }
			set { bkip.SetEntry(subjectKey, PdfString.bowh(value)); }
		}
		internal void SetIntent(PdfMarkupAnnotationIntent x)
		{
			// Subclasses can narrow the allowed intents by overriding IsIntentSupported; the
			// default accepts every value.
			if (!IsIntentSupported(x))
				throw new ArgumentException(PdfExceptionMessages.FormatRange2(x, typeof(PdfMarkupAnnotationIntent).Name), PdfResourceStrings.ResolveString(1898167398));
			var value = EnumHelper.ayvo(x);
			// An intent whose name equals the subtype, or the alternate name when there is no
			// subtype, is stored as no entry.
			if (value.Equals((PdfName) bkip.GetEntry(PdfDictionary.SubtypeRule) ?? (PdfName) bkip.GetEntry(PdfDictionary.AltNameRule)))
				value = null;
			bkip.SetEntry(intentKey, value);
		}
		private protected virtual bool IsIntentSupported(PdfMarkupAnnotationIntent x) => true;
		internal override void __ncaf6871856fb0d02e2b1ec52(PdfAnnotation a)
		{
			base.__ncaf6871856fb0d02e2b1ec52(a);
			__ncaf6871856fb0d02e2b1ec52((PdfMarkupAnnotation) a);
		}

		private void __ncaf6871856fb0d02e2b1ec52(PdfMarkupAnnotation a)
		{
			this.Author = a.Author;
			this.Subject = a.Subject;
			// The intent object is copied as is, without the IsIntentSupported check.
			this.bkip.SetEntry(intentKey, a.bkip.GetEntry(intentKey));
			this.SetRichTextObject(PdfExtensions.Recompress(a.GetRichTextObject()));
		}
	}
}
