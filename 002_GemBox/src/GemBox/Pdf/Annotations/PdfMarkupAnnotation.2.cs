/*
 * Adds the markup entries of an annotation's dictionary: author, subject, popup link, rich
 * contents, reply target, reply type and intent. Each entry is read and written through a static
 * entry descriptor. Setting the base text value also clears the rich contents. Copying from
 * another markup annotation carries over author, subject, intent and a copy of the rich contents.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Annotations;

public abstract class PdfMarkupAnnotation : PdfAnnotation
{
	/// <summary>
	/// Each descriptor pairs an entry key with its object kind, the PDF version given and a flag
	/// marking the entry optional.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp authorEntry = new ewp(cep.vog(977119683), fwx.String, 399, PdfVersion.PDF_1_1, bvd.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp popupEntry = new ewp(cep.vog(977153908), fwx.Dictionary, 399, PdfVersion.PDF_1_3, bvd.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp richContentsEntry = new ewp(cep.vog(977152211), fwx.StringBinary, 400, PdfVersion.PDF_1_5, bvd.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp inReplyToEntry = new ewp(cep.vog(977153912), fwx.Dictionary, 400, PdfVersion.PDF_1_5, bvd.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp subjectEntry = new ewp(cep.vog(977162370), fwx.String, 400, PdfVersion.PDF_1_5, bvd.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp replyTypeEntry = new ewp(cep.vog(977162389), fwx.Name, 400, PdfVersion.PDF_1_6, bvd.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp intentEntry = new ewp(cep.vog(977162398), fwx.Name, 400, PdfVersion.PDF_1_6, bvd.Optional, null);

	private protected sealed override string? __n95de1287d883e4b6a2a79aa6()
	{
		return base.__n95de1287d883e4b6a2a79aa6();
	}

	/// <summary>
	/// Passing null to the string overload of apxs drops the rich contents, so old rich contents
	/// never remain beside the new value.
	/// </summary>
	private protected sealed override void __na9c845687793f3bb0ebb6421(string? value)
	{
		base.__na9c845687793f3bb0ebb6421(value);
		apxs((string)null);
	}

	public string? Author
	{
		get
		{
			return apsj.asuo(authorEntry)?.ToString();
		}
		set
		{
			apsj.asuo(authorEntry, PdfString.ataz(value));
		}
	}

	/// <summary>
	/// A null popup stores null under the popup entry; otherwise the popup's own object is stored.
	/// </summary>
	internal void apxs(PdfAnnotation? popup)
	{
		apsj.asuo(popupEntry, (popup != null) ? popup.__n2384c7f37da8120dde579bc3() : null);
	}

	private PdfBasicObject? GetRichContentsObject()
	{
		return eva.ajhs(apsj, richContentsEntry);
	}

	private void SetRichContentsObject(PdfBasicObject? value)
	{
		apsj.asuo(richContentsEntry, value);
	}

	internal string? apxs()
	{
		return rw.jqa(GetRichContentsObject());
	}

	/// <summary>
	/// Null stores null under the rich contents entry; other text is converted by rw.jqa, with no
	/// encoding and 256, before it is stored.
	/// </summary>
	internal void apxs(string? value)
	{
		SetRichContentsObject((value != null) ? rw.jqa(value, (PdfEncoding)null, 256) : null);
	}

	public PdfMarkupAnnotation? InReplyTo
	{
		get
		{
			if (!(apsj.asuo(inReplyToEntry) is PdfDictionary dictionary))
			{
				return null;
			}
			return (PdfMarkupAnnotation?)PdfAnnotation.apsl(dictionary);
		}
		// Throws ArgumentException only when both annotations have pages and those pages differ; a
		// missing page on either side is accepted.
		set
		{
			apsj.asuo(inReplyToEntry, (value == null) ? null : ((!object.ReferenceEquals(value.Page, Page) && value.Page != null && Page != null) ? throw new ArgumentException(cep.vog(977162407), cep.vog(977162269)) : value.apsj.asrd()));
		}
	}

	public PdfReplyType ReplyType
	{
		set
		{
			// Reply is stored as null, so only the other reply types put a name in the dictionary.
			apsj.asuo(replyTypeEntry, (value == PdfReplyType.Reply) ? null : dya.aewt(value));
		}
	}

	public string? Subject
	{
		get
		{
			return apsj.asuo(subjectEntry)?.ToString();
		}
		set
		{
			apsj.asuo(subjectEntry, PdfString.ataz(value));
		}
	}

	internal void apxs(PdfMarkupAnnotationIntent intent)
	{
		// Subclasses can reject intents through the hook below; the base version accepts every
		// intent.
		if (!__n111ae92aafd906986752031f(intent))
		{
			throw new ArgumentException(aae.kzb(intent, typeof(PdfMarkupAnnotationIntent).Name), cep.vog(977162272));
		}
		PdfName pdfName = dya.aewt(intent);
		// When the intent's name equals the name under astz, or under asua if astz holds none,
		// null is stored instead.
		if (pdfName.Equals((PdfName)apsj.asuo(PdfDictionary.astz) ?? (PdfName)apsj.asuo(PdfDictionary.asua)))
		{
			pdfName = null;
		}
		apsj.asuo(intentEntry, pdfName);
	}

	private protected virtual bool __n111ae92aafd906986752031f(PdfMarkupAnnotationIntent intent)
	{
		return true;
	}

	internal override void __nec21002424bbcb1bf33a4390(PdfAnnotation source)
	{
		base.__nec21002424bbcb1bf33a4390(source);
		CopyMarkupFrom((PdfMarkupAnnotation)source);
	}

	private void CopyMarkupFrom(PdfMarkupAnnotation source)
	{
		Author = source.Author;
		Subject = source.Subject;
		apsj.asuo(intentEntry, source.apsj.asuo(intentEntry));
		SetRichContentsObject(rw.jqb(source.GetRichContentsObject()));
	}

	private protected PdfMarkupAnnotation(PdfDictionary dictionary)
		: base(dictionary)
	{
	}
}
