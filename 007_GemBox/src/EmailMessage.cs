/// <summary>
/// Converts a GemBox MailMessage into a model shaped for JSON, whose output names come from the
/// JsonPropertyName attributes. FromMailMessage is the entry point. It maps priority to an
/// importance string, turns address collections into EmailAddressModel lists, picks one body part
/// and filters the attachments, using the private helpers below. Empty inputs become null rather
/// than empty lists throughout. ExtractInReplyToHeaders is a separate step that gathers chosen MIME
/// headers into the list type that InternetMessageHeaders holds; FromMailMessage never fills that
/// property.
/// </summary>
internal sealed class EmailMessage
{
	private string subject;

	private EmailAddressModel from;

	private EmailAddressModel sender;

	private ContentPart body;

	private System.Collections.Generic.List<EmailAddressModel> toRecipients;

	private System.Collections.Generic.List<EmailAddressModel> ccRecipients;

	private System.Collections.Generic.List<EmailAddressModel> bccRecipients;

	private System.Collections.Generic.List<EmailAddressModel> replyTo;

	private string internetMessageId;

	private System.Collections.Generic.List<NameValuePair2> internetMessageHeaders;

	private System.Collections.Generic.List<AttachmentInfo> attachments;

	private bool isDeliveryReceiptRequested;

	private bool isReadReceiptRequested;

	private string importance;

	private IdValuePair[] singleValueExtendedProperties;

	/// <summary>
	/// Each property only wraps its field. Serialised output uses the JSON name, so ToRecipients2
	/// is written as "toRecipients".
	/// </summary>
	[System.Text.Json.Serialization.JsonPropertyName("subject")]
	public string Subject
	{
		get
		{
			return subject;
		}
		set
		{
			subject = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("from")]
	public EmailAddressModel From
	{
		get
		{
			return from;
		}
		set
		{
			from = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("sender")]
	public EmailAddressModel Sender
	{
		get
		{
			return sender;
		}
		set
		{
			sender = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("body")]
	public ContentPart Body
	{
		get
		{
			return body;
		}
		set
		{
			body = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("toRecipients")]
	public System.Collections.Generic.List<EmailAddressModel> ToRecipients2
	{
		get
		{
			return toRecipients;
		}
		set
		{
			toRecipients = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("ccRecipients")]
	public System.Collections.Generic.List<EmailAddressModel> CcRecipients
	{
		get
		{
			return ccRecipients;
		}
		set
		{
			ccRecipients = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("bccRecipients")]
	public System.Collections.Generic.List<EmailAddressModel> BccRecipients
	{
		get
		{
			return bccRecipients;
		}
		set
		{
			bccRecipients = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("replyTo")]
	public System.Collections.Generic.List<EmailAddressModel> ReplyTo
	{
		get
		{
			return replyTo;
		}
		set
		{
			replyTo = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("internetMessageId")]
	public string InternetMessageId
	{
		get
		{
			return internetMessageId;
		}
		set
		{
			internetMessageId = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("internetMessageHeaders")]
	public System.Collections.Generic.List<NameValuePair2> InternetMessageHeaders
	{
		get
		{
			return internetMessageHeaders;
		}
		set
		{
			internetMessageHeaders = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("attachments")]
	public System.Collections.Generic.List<AttachmentInfo> Attachments
	{
		get
		{
			return attachments;
		}
		set
		{
			attachments = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("isDeliveryReceiptRequested")]
	public bool IsDeliveryReceiptRequested
	{
		get
		{
			return isDeliveryReceiptRequested;
		}
		set
		{
			isDeliveryReceiptRequested = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("isReadReceiptRequested")]
	public bool IsReadReceiptRequested
	{
		get
		{
			return isReadReceiptRequested;
		}
		set
		{
			isReadReceiptRequested = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("importance")]
	public string Importance
	{
		get
		{
			return importance;
		}
		set
		{
			importance = value;
		}
	}

	[System.Text.Json.Serialization.JsonPropertyName("singleValueExtendedProperties")]
	public IdValuePair[] SingleValueExtendedProperties
	{
		get
		{
			return singleValueExtendedProperties;
		}
		set
		{
			singleValueExtendedProperties = value;
		}
	}

	public static EmailMessage FromMailMessage(GemBox.Email.MailMessage message, IdValuePair[] extendedProperties)
	{
		// Only Low and High get their own strings; every other priority value takes the default
		// string.
		string importance;
		switch (message.Priority)
		{
		case GemBox.Email.MailPriority.Low:
			importance = StringPool.GetString(-1530319096);
			break;
		case GemBox.Email.MailPriority.High:
			importance = StringPool.GetString(-1530319102);
			break;
		default:
			importance = StringPool.GetString(-1530319053);
			break;
		}
		// From keeps only the first address of the From collection, or null when that collection
		// is empty. extendedProperties must not be null, and an empty array is stored as null.
		return new EmailMessage
		{
			Subject = message.Subject,
			From = ToEmailAddressModel(System.Linq.Enumerable.FirstOrDefault(message.From)),
			Sender = ToEmailAddressModel(message.Sender),
			ToRecipients2 = ToEmailAddressModels(message.To),
			CcRecipients = ToEmailAddressModels(message.Cc),
			BccRecipients = ToEmailAddressModels(message.Bcc),
			ReplyTo = ToEmailAddressModels(message.ReplyTo),
			InternetMessageId = message.Id,
			Body = CreateBody(message),
			IsDeliveryReceiptRequested = message.RequestDeliveryReceipt,
			IsReadReceiptRequested = message.RequestReadReceipt,
			Importance = importance,
			Attachments = CreateAttachments(message),
			SingleValueExtendedProperties = ((extendedProperties.Length != 0) ? extendedProperties : null)
		};
	}

	/// <summary>
	/// Builds the list in two passes, In-Reply-To first and then the other qualifying headers. It
	/// returns null instead of an empty list.
	/// </summary>
	public static System.Collections.Generic.List<NameValuePair2> ExtractInReplyToHeaders(GemBox.Email.MailMessage message)
	{
		System.Collections.Generic.List<NameValuePair2> list = new System.Collections.Generic.List<NameValuePair2>();
		if (message.MimeEntity.Headers.Contains(GemBox.Email.Mime.HeaderId.InReplyTo))
		{
			GemBox.Email.Mime.Header header = message.MimeEntity.Headers[GemBox.Email.Mime.HeaderId.InReplyTo];
			list.Add(new NameValuePair2
			{
				Name = header.Name,
				Value = header.Body
			});
		}
		// Keeps headers that have a body and whose Id, cast to uint, is 0 or 1. The cast turns any
		// negative Id into a large number, which excludes it. Headers carrying the marker name are
		// dropped.
		list.AddRange(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(message.MimeEntity.Headers, (GemBox.Email.Mime.Header item) => item.Body != null && (uint)item.Id <= 1u && !IsMarkerHeader(item)), (GemBox.Email.Mime.Header item) => new NameValuePair2
		{
			Name = item.Name,
			Value = item.Body
		}));
		if (list.Count <= 0)
		{
			return null;
		}
		return list;
	}

	/// <summary>
	/// Exact, case-sensitive comparison of the name with one pooled string, so a name that differs
	/// only in case is not a marker.
	/// </summary>
	private static bool IsMarkerHeader(GemBox.Email.Mime.Header header)
	{
		if (header.Name == StringPool.GetString(-1530321774))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A null address gives null rather than an empty model.
	/// </summary>
	private static EmailAddressModel ToEmailAddressModel(GemBox.Email.MailAddress address)
	{
		if (address == null)
		{
			return null;
		}
		return new EmailAddressModel
		{
			EmailAddress = new AddressRecord
			{
				Address = address.Address,
				Name = address.DisplayName
			}
		};
	}

	/// <summary>
	/// Null or empty collections give null; otherwise there is one model per address, in collection
	/// order.
	/// </summary>
	private static System.Collections.Generic.List<EmailAddressModel> ToEmailAddressModels(GemBox.Email.MailAddressCollection addresses)
	{
		if (addresses == null || addresses.Count == 0)
		{
			return null;
		}
		return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(addresses, (GemBox.Email.MailAddress address) => ToEmailAddressModel(address)));
	}

	/// <summary>
	/// HTML wins whenever BodyHtml is non-null, even if it is empty. Otherwise BodyText is used
	/// with the other content type, even when it is null, so Body itself is never null.
	/// </summary>
	private static ContentPart CreateBody(GemBox.Email.MailMessage message)
	{
		if (message.BodyHtml != null)
		{
			return new ContentPart
			{
				Content = message.BodyHtml,
				ContentType = StringPool.GetString(-1530319048)
			};
		}
		return new ContentPart
		{
			Content = message.BodyText,
			ContentType = StringPool.GetString(-1530292932)
		};
	}

	private static System.Collections.Generic.List<AttachmentInfo> CreateAttachments(GemBox.Email.MailMessage message)
	{
		if (message.Attachments == null || message.Attachments.Count == 0)
		{
			return null;
		}
		System.Collections.Generic.List<AttachmentInfo> list = null;
		foreach (GemBox.Email.Attachment attachment in message.Attachments)
		{
			// An attachment is skipped only when it is inline and its MIME entity is the body
			// entity itself, so other inline parts are kept. The list is created on first use, so
			// a message whose attachments are all skipped yields null.
			if (attachment.DispositionType != GemBox.Email.Mime.ContentDispositionType.Inline || attachment.MimeEntity != message.GetBodyEntity())
			{
				if (list == null)
				{
					list = new System.Collections.Generic.List<AttachmentInfo>();
				}
				list.Add(AttachmentInfo.Create(attachment));
			}
		}
		return list;
	}
}
