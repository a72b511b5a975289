/*
 * Holds a MIME header value as separate items in the inherited ItemList: a media type plus
 * optional charset, name, content ID and content location. Getters read the matching item and
 * return null when an optional one is absent. Setters pass UpdateItem a parameter name from the
 * string pool, an optional formatter, the value and the field by reference. The Assign methods
 * attach items built elsewhere and add them to ItemList, so the order of those calls sets the
 * order of the list.
 */
using System;
using System.Buffers;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Schema;
using GemBox.Email;
using GemBox.Email.Mime;
using GemBox.Email.Security;
using GemBox.Email.Smtp;
using Microsoft.Win32;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Net.Pkcs11Interop.HighLevelAPI.MechanismParams;
using Net.Pkcs11Interop.LowLevelAPI41;

internal sealed class ContentTypeHeader : HeaderEditor
{
	/// <summary>
	/// A header built this way sets no item fields, and GetMediaType and SetMediaType both read
	/// mediaTypeItem, so AssignMediaType must run before either is called.
	/// </summary>
	public ContentTypeHeader(Header header) : base(true, header)
	{
	}

	/// <summary>
	/// The media type item is created and added here, before any optional parameter can be added
	/// later.
	/// </summary>
	public ContentTypeHeader(MediaType contentType) : base(true, null)
	{
		this.mediaTypeItem = new SizedNode<MediaType>(contentType);
		this.ItemList.Add(this.mediaTypeItem);
	}

	public MediaType GetMediaType()
	{
		return this.mediaTypeItem.GetItem();
	}

	public void SetMediaType(MediaType value)
	{
		this.ReplaceItem<MediaType>(this.mediaTypeItem, value);
	}

	public Encoding GetCharset()
	{
		if (this.charsetItem != null)
		{
			return this.charsetItem.GetItem();
		}
		return null;
	}

	/// <summary>
	/// Unlike SetName, an empty value is not mapped to null here; RandomText.GetBodyName is the
	/// formatter passed for the encoding.
	/// </summary>
	public void SetCharset([AllowNull] Encoding value)
	{
		string name = StringPool.GetString(-1530323290);
		Func<Encoding, string> func;
		// The formatter delegate is built on first use and kept in DelegateCache, so later calls
		// reuse it instead of allocating a new one.
		if ((func = ContentTypeHeader.DelegateCache.EncodingNameFunc) == null)
		{
			func = (ContentTypeHeader.DelegateCache.EncodingNameFunc = new Func<Encoding, string>(RandomText.GetBodyName));
		}
		this.UpdateItem<Encoding>(name, func, value, ref this.charsetItem);
	}

	public string GetName()
	{
		if (this.nameItem != null)
		{
			return this.nameItem.GetItem();
		}
		return null;
	}

	public void SetName(string value)
	{
		string name = StringPool.GetString(-1530331509);
		Func<string, string> func;
		if ((func = ContentTypeHeader.DelegateCache.AtomEncodeFunc) == null)
		{
			func = (ContentTypeHeader.DelegateCache.AtomEncodeFunc = new Func<string, string>(ContentTypeHeader.EncodeAtom));
		}
		// An empty string is mapped to null, so empty and missing names reach UpdateItem alike.
		this.UpdateItem<string>(name, func, string.IsNullOrEmpty(value) ? null : value, ref this.nameItem);
	}

	public string ContentId
	{
		get
		{
			if (this.contentIdItem != null)
			{
				return this.contentIdItem.GetItem();
			}
			return null;
		}
		set
		{
			// Content ID and content location pass no formatter, unlike name and charset.
			this.UpdateItem<string>(StringPool.GetString(-1530310237), null, string.IsNullOrEmpty(value) ? null : value, ref this.contentIdItem);
		}
	}

	public string ContentLocation
	{
		get
		{
			if (this.contentLocationItem != null)
			{
				return this.contentLocationItem.GetItem();
			}
			return null;
		}
		set
		{
			this.UpdateItem<string>(StringPool.GetString(-1530331494), null, string.IsNullOrEmpty(value) ? null : value, ref this.contentLocationItem);
		}
	}

	private static string EncodeAtom(string x)
	{
		return MimeTokens.EncodeToken(x, TokenKind.Atom, true);
	}

	public void AssignMediaType(SizedNode<MediaType> value)
	{
		this.mediaTypeItem = value;
		// Unlike the other Assign methods, which call Add, the media type goes through
		// ItemList.ayi with the value of ItemList.ayd().
		this.ItemList.ayi(this.ItemList.ayd(), value);
	}

	public void AssignCharset(OptionalValue2<Encoding> value)
	{
		this.charsetItem = value;
		this.ItemList.Add(value);
	}

	public void AssignName(OptionalValue2<string> value)
	{
		this.nameItem = value;
		this.ItemList.Add(value);
	}

	public void AssignContentId(OptionalValue2<string> value)
	{
		this.contentIdItem = value;
		this.ItemList.Add(value);
	}

	public void AssignContentLocation(OptionalValue2<string> value)
	{
		this.contentLocationItem = value;
		this.ItemList.Add(value);
	}

	private SizedNode<MediaType> mediaTypeItem;

	private OptionalValue2<Encoding> charsetItem;

	private OptionalValue2<string> nameItem;

	private OptionalValue2<string> contentIdItem;

	private OptionalValue2<string> contentLocationItem;

	private static class DelegateCache
	{
		public static Func<Encoding, string> EncodingNameFunc;

		public static Func<string, string> AtomEncodeFunc;
	}
}
