using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using GemBox.Email;
using GemBox.Email.Mime;
internal sealed class GraphMessage
{
    private string id;
    private string changeKey;
    private bool hasAttachments;
    private string subject;
    private EmailAddressModel sender;
    private EmailAddressModel from;
    private ContentPart body;
    private List<EmailAddressModel> toRecipients;
    private List<EmailAddressModel> ccRecipients;
    private List<EmailAddressModel> bccRecipients;
    private List<EmailAddressModel> replyTo;
    private string internetMessageId;
    private string createdDateTime;
    private string importance;
    private List<NameValuePair2> internetMessageHeaders;
    private List<AttachmentInfo> attachments;
    private IdValuePair[] singleValueExtendedProperties;

    public GraphMessage()
    {
    }

    internal static readonly string[] ReservedHeaderNames = new string[12]
    {
        StringPool.GetString(-1530307327),
        StringPool.GetString(-1530307308),
        StringPool.GetString(-1530307281),
        StringPool.GetString(-1530307268),
        StringPool.GetString(-1530307275),
        StringPool.GetString(-1530307250),
        StringPool.GetString(-1530307264),
        StringPool.GetString(-1530307229),
        StringPool.GetString(-1530319139),
        StringPool.GetString(-1530319128),
        StringPool.GetString(-1530321774),
        StringPool.GetString(-1530319105)
    };

    [JsonPropertyName("id")]
    public string Id
    {
        get { return id; }
        set { id = value; }
    }

    [JsonPropertyName("changeKey")]
    public string ChangeKey
    {
        get { return changeKey; }
        set { changeKey = value; }
    }

    [JsonPropertyName("hasAttachments")]
    public bool HasAttachments
    {
        get { return hasAttachments; }
        set { hasAttachments = value; }
    }

    [JsonPropertyName("subject")]
    public string Subject
    {
        get { return subject; }
        set { subject = value; }
    }

    [JsonPropertyName("sender")]
    public EmailAddressModel Sender
    {
        get { return sender; }
        set { sender = value; }
    }

    [JsonPropertyName("from")]
    public EmailAddressModel From
    {
        get { return from; }
        set { from = value; }
    }

    [JsonPropertyName("body")]
    public ContentPart Body
    {
        get { return body; }
        set { body = value; }
    }

    [JsonPropertyName("toRecipients")]
    public List<EmailAddressModel> ToRecipients
    {
        get { return toRecipients; }
        set { toRecipients = value; }
    }

    [JsonPropertyName("ccRecipients")]
    public List<EmailAddressModel> CcRecipients
    {
        get { return ccRecipients; }
        set { ccRecipients = value; }
    }

    [JsonPropertyName("bccRecipients")]
    public List<EmailAddressModel> BccRecipients
    {
        get { return bccRecipients; }
        set { bccRecipients = value; }
    }

    [JsonPropertyName("replyTo")]
    public List<EmailAddressModel> ReplyTo
    {
        get { return replyTo; }
        set { replyTo = value; }
    }

    [JsonPropertyName("internetMessageId")]
    public string InternetMessageId
    {
        get { return internetMessageId; }
        set { internetMessageId = value; }
    }

    [JsonPropertyName("createdDateTime")]
    public string CreatedDateTime
    {
        get { return createdDateTime; }
        set { createdDateTime = value; }
    }

    [JsonPropertyName("importance")]
    public string Importance
    {
        get { return importance; }
        set { importance = value; }
    }

    [JsonPropertyName("internetMessageHeaders")]
    public List<NameValuePair2> InternetMessageHeaders
    {
        get { return internetMessageHeaders; }
        set { internetMessageHeaders = value; }
    }

    [JsonPropertyName("attachments")]
    public List<AttachmentInfo> Attachments
    {
        get { return attachments; }
        set { attachments = value; }
    }

    [JsonPropertyName("singleValueExtendedProperties")]
    public IdValuePair[] SingleValueExtendedProperties
    {
        get { return singleValueExtendedProperties; }
        set { singleValueExtendedProperties = value; }
    }

    public MailMessage ToMailMessage()
    {
        var message = new MailMessage();
        message.Sender = Sender?.ToMailAddress();
        message.Id = InternetMessageId;
        message.Subject = Subject;
        var priority = Importance;
        message.Priority = priority == StringPool.GetString(-1530319096)
            ? MailPriority.Low
            : priority == StringPool.GetString(-1530319102) ? MailPriority.High : MailPriority.Normal;

        if (From != null)
        {
            message.From.Add(new[] { From.ToMailAddress() });
        }

        // These four lists are used without a null check, so the JSON must include all of them.
        message.To.Add(ToRecipients.Select(address => address.ToMailAddress()));
        message.Cc.Add(CcRecipients.Select(address => address.ToMailAddress()));
        message.Bcc.Add(BccRecipients.Select(address => address.ToMailAddress()));
        message.ReplyTo.Add(ReplyTo.Select(address => address.ToMailAddress()));

        if (DateTime.TryParseExact(CreatedDateTime, StringPool.GetString(-1530319083), CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal, out var date))
        {
            message.Date = date;
        }

        // Body is used without a null check; any content type other than the checked one is
        // treated as plain text.
        if (Body.ContentType == StringPool.GetString(-1530319048))
        {
            message.BodyHtml = Body.Content;
        }
        else
        {
            message.BodyText = Body.Content;
        }

        if (InternetMessageHeaders != null)
        {
            // Reserved names are skipped, ignoring case, so the values MailMessage already set are
            // not doubled.
            CollectionExtensions2.AddRange(message.MimeEntity.Headers,
                InternetMessageHeaders
                    .Where(header => !ReservedHeaderNames.Contains(header.Name, StringComparer.OrdinalIgnoreCase))
                    .Select(header => new Header(header.Name, header.Value)));
        }

        var flags = GetFlags();
        // The marker header is kept only when the flags property exists and has Unsent set.
        if (!flags.HasValue || (flags.Value & MessageFlags.Unsent) != MessageFlags.Unsent)
        {
            MailMessageExtensions.RemoveMarkerHeader(message);
        }

        Attachments?.ForEach(attachmentInfo =>
        {
            var attachment = attachmentInfo.ccb(message);
            if (attachment != null)
            {
                message.Attachments.Add(attachment);
            }
        });

        return message;
    }

    private MessageFlags? GetFlags()
    {
        var properties = SingleValueExtendedProperties;
        if (properties != null && properties.Length != 0)
        {
            // Only the first extended property is read; if the value does not parse, it gives 0,
            // which means no flags, not null.
            long.TryParse(SingleValueExtendedProperties[0].Value, out var value);
            return (MessageFlags)value;
        }

        return null;
    }
}
