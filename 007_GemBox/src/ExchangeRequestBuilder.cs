/*
 * Turns GemBox mail, attachment, folder and item operations into Exchange Web Services SOAP
 * request objects, one public builder per operation. Each builder fills a request element in
 * GemBox.Email.Exchange.Soap and hands it to Send, which wraps it in a SOAP body and header inside
 * a new EwsRequest. Message creation converts a MailMessage through ToEwsMessage and its
 * recipient, header and category helpers. Attachments go through a separate CreateAttachment
 * request that targets the existing item id passed as rootId. Folder builders share ToFolderId,
 * ToDistinguishedFolderId and ToDistinguishedFolderName to address either concrete or well-known
 * folders.
 */
using System.Linq;

internal static class ExchangeRequestBuilder {
    public static EwsRequest BuildCreateMessage(GemBox.Email.MailMessage mail, string messageDisposition, string folderId, bool isDistinguishedFolderId, bool isResource) {
        // The message counts as a draft only when messageDisposition equals the pooled string also
        // used as MessageDisposition in both BuildUpdateItem overloads, and isResource is false.
        // SavedItemFolderId starts empty so that the branch below can fill exactly one of its two
        // id kinds.
        var requestObject = new GemBox.Email.Exchange.Soap.CreateItem { MessageDisposition = messageDisposition, SavedItemFolderId = new GemBox.Email.Exchange.Soap.TargetFolderIdType(), Items = new GemBox.Email.Exchange.Soap.ArrayOfAllItemsType { Messages = new[] { ToEwsMessage(mail, messageDisposition == StringPool.GetString(-1530308572) && !isResource) } } };
        // Callers must say which kind folderId is; IsDistinguishedFolderName can decide that for a
        // plain id string.
        if (isDistinguishedFolderId) {
            requestObject.SavedItemFolderId.DistinguishedFolderId = new GemBox.Email.Exchange.Soap.DistinguishedFolderIdType {
                Id = folderId,
            };
        }
        else {
            requestObject.SavedItemFolderId.FolderId = new GemBox.Email.Exchange.Soap.FolderIdType { Id = folderId };
        }
        return Send(requestObject);
    }
    private static GemBox.Email.Exchange.Soap.MessageType ToEwsMessage(GemBox.Email.MailMessage mail, bool isDraft) {
        // Sender and From take only the first address of their collections, and empty collections
        // leave them null. An empty To, Cc, Bcc or ReplyTo gives a null list, not an empty array.
        // Priorities other than Low and High, including Normal, fall to the default pooled
        // importance string.
        var messageElement = new GemBox.Email.Exchange.Soap.MessageType {
            Sender = ToSingleRecipient(mail.Sender), From = ToSingleRecipient(mail.From), ToRecipients = ToRecipients(mail.To), BccRecipients = ToRecipients(mail.Bcc), CcRecipients = ToRecipients(mail.Cc), ReplyTo = ToRecipients(mail.ReplyTo), Subject = mail.Subject,
            InternetMessageId = mail.Id, IsDeliveryReceiptRequested = mail.RequestDeliveryReceipt, IsReadReceiptRequested = mail.RequestReadReceipt, Importance = mail.Priority switch {
                GemBox.Email.MailPriority.Low => StringPool.GetString(-1530307429),
                GemBox.Email.MailPriority.High => StringPool.GetString(-1530307411),
                _ => StringPool.GetString(-1530321376)
            },
        };
        // HTML wins when both bodies exist. The pooled attribute pair records the body format.
        // When both bodies are null, Body stays unset.
        if (mail.BodyHtml != null) {
            messageElement.Body = new GemBox.Soap.SimpleElement<string>(mail.BodyHtml) { Attributes = { { StringPool.GetString(-1530307577), StringPool.GetString(-1530307562) } } };
        }
        else if (mail.BodyText != null) {
            messageElement.Body = new GemBox.Soap.SimpleElement<string>(mail.BodyText) { Attributes = { { StringPool.GetString(-1530307577), StringPool.GetString(-1530307543) } } };
        }
        // In-Reply-To is checked first because reading the indexer for a missing header is
        // avoided.
        if (mail.MimeEntity.Headers.Contains(GemBox.Email.Mime.HeaderId.InReplyTo)) {
            messageElement.InReplyTo = mail.MimeEntity.Headers[GemBox.Email.Mime.HeaderId.InReplyTo].Body;
        }
        var extendedProperties = new System.Collections.Generic.List<GemBox.Email.Exchange.Soap.ExtendedPropertyType>();
        // Each header kept by GetExpandedHeaders becomes an extended property under one pooled
        // property set. The header name is the property name and the header body is the value.
        foreach (var header in GetExpandedHeaders(mail)) {
            extendedProperties.Add(new GemBox.Email.Exchange.Soap.ExtendedPropertyType {
                ExtendedFieldURI = new GemBox.Email.Exchange.Soap.PathToExtendedFieldType {
                    DistinguishedPropertySetId = StringPool.GetString(-1530321355),
                    PropertyName = header.Name,
                    PropertyType = StringPool.GetString(-1530321341)
                },
                Value = header.Body,
            });
        }
        // Drafts get an extra MessageFlags tag property with value "1", typed by a third pooled
        // string.
        if (isDraft) {
            extendedProperties.Add(new GemBox.Email.Exchange.Soap.ExtendedPropertyType {
                ExtendedFieldURI = new GemBox.Email.Exchange.Soap.PathToExtendedFieldType {
                    PropertyTag = PropertyTagExtensions.ToTagString(GemBox.Email.Msg.Properties.PropertyTag.MessageFlags), PropertyType = StringPool.GetString(-1530321328)
                },
                Value = 1.ToString(),
            });
        }
        // This is assigned even when nothing was added, so the message always carries an array,
        // possibly empty.
        messageElement.ExtendedProperties = extendedProperties.ToArray();
        // Categories are set only when mail.hwd is not null and its bjm call returns true with a
        // named property. The strings are decoded as UTF-16 through Encoding.Unicode.
        if (mail.hwd != null && mail.hwd.bjm(GemBox.Email.Msg.Properties.PropertyLid.Categories, out NamedMsgProperty namedProperty)) {
            messageElement.Categories = new GemBox.Email.Exchange.Soap.ArrayOfStringsType { Strings = namedProperty.GetStrings(System.Text.Encoding.Unicode).Select(x => new GemBox.Soap.SimpleElement<string>(x)).ToArray() };
        }
        return messageElement;
    }

    private static System.Collections.Generic.IEnumerable<GemBox.Email.Mime.Header> GetExpandedHeaders(GemBox.Email.MailMessage mail) {
        // The uint cast keeps only headers whose Id is 0 or 1; a negative Id such as -1 becomes
        // 4294967295 and is dropped. Headers with a null body and those matching IsSpecialHeader
        // are skipped too.
        return mail.MimeEntity.Headers.Where(x => x.Body != null && (uint)x.Id <= 1u && !IsSpecialHeader(x));
    }

    private static GemBox.Email.Exchange.Soap.SingleRecipientType ToSingleRecipient(GemBox.Email.MailAddress address) {
        // A null address yields a null recipient, so an absent Sender or From is simply not set.
        if (address == null) {
            return null;
        }
        return new GemBox.Email.Exchange.Soap.SingleRecipientType { Mailbox = ToMailboxType(address) };
    }

    private static GemBox.Email.Exchange.Soap.SingleRecipientType ToSingleRecipient(GemBox.Email.MailAddressCollection mailboxes) {
        // Every address after the first is ignored; an empty collection gives FirstOrDefault null
        // and thus a null recipient.
        return ToSingleRecipient(mailboxes.FirstOrDefault());
    }

    private static GemBox.Email.Exchange.Soap.ArrayOfRecipientsType ToRecipients(GemBox.Email.MailAddressCollection mailboxes) {
        // Returning null, not an empty array, keeps an empty list from being assigned to the
        // message property.
        if (mailboxes.Count == 0) {
            return null;
        }
        var mailboxArray = new System.Collections.Generic.List<GemBox.Email.Exchange.Soap.EmailAddressType>();
        foreach (var mailbox in mailboxes) {
            mailboxArray.Add(ToMailboxType(mailbox));
        }
        return new GemBox.Email.Exchange.Soap.ArrayOfRecipientsType { Mailboxes = mailboxArray.ToArray() };
    }

    private static GemBox.Email.Exchange.Soap.EmailAddressType ToMailboxType(GemBox.Email.MailAddress address) {
        // Only the address and display name are carried over; the display name may be null.
        return new GemBox.Email.Exchange.Soap.EmailAddressType { EmailAddress = address.Address, Name = address.DisplayName };
    }

    public static EwsRequest BuildCreateAttachments(GemBox.Email.AttachmentCollection attachments, string rootId) {
        // Attachments are added to an item that already exists on the server, named by rootId,
        // rather than inside the CreateItem request.
        return Send(new GemBox.Email.Exchange.Soap.CreateAttachment { ParentItemId = new GemBox.Email.Exchange.Soap.ItemIdType { Id = rootId }, Attachments = ToAttachments(attachments) });
    }

    private static GemBox.Email.Exchange.Soap.ArrayOfAttachmentsType ToAttachments(GemBox.Email.AttachmentCollection attachments) {
        // An empty collection returns null. If every attachment is filtered out by gqj, the result
        // is an object holding an empty array instead.
        if (attachments.Count == 0) {
            return null;
        }
        var attachmentsArray = new System.Collections.Generic.List<GemBox.Email.Exchange.Soap.FileAttachmentType>();
        // Attachments for which gqj() returns true are left out of the request.
        foreach (var attachment in attachments.Where(x => !x.gqj())) {
            attachmentsArray.Add(ToAttachmentType(attachment));
        }
        return new GemBox.Email.Exchange.Soap.ArrayOfAttachmentsType { FileAttachments = attachmentsArray.ToArray() };
    }

    private static GemBox.Email.Exchange.Soap.FileAttachmentType ToAttachmentType(GemBox.Email.Attachment attachment) {
        // The whole attachment data is copied into an array and sent inline as Base64 text.
        var attachmentType = new GemBox.Email.Exchange.Soap.FileAttachmentType { Content = System.Convert.ToBase64String(attachment.Data.ToArray()) };
        FillAttachmentType(attachment, attachmentType);
        return attachmentType;
    }

    private static void FillAttachmentType(GemBox.Email.Attachment attachment, GemBox.Email.Exchange.Soap.AttachmentType attachmentType) {
        // A missing or empty file name becomes a pooled prefix plus a random number from 0 to 49,
        // for example prefix then "37". A new Random is made on each call.
        attachmentType.Name = string.IsNullOrEmpty(attachment.FileName) ? $"{StringPool.GetString(-1530321306)}{new System.Random().Next(50)}" : attachment.FileName;
        attachmentType.ContentLocation = attachment.hvx;
        attachmentType.ContentType = attachment.MimeEntity.ContentType.ToString();
        attachmentType.ContentId = attachment.ContentId;
        // The two pooled values act as the true and false literals; the "true" one is the same
        // string BuildSendItem writes for saveCopy.
        attachmentType.IsInline = attachment.DispositionType == GemBox.Email.Mime.ContentDispositionType.Inline ? StringPool.GetString(-1530321272) : StringPool.GetString(-1530321292);
        // Size is copied only when known; otherwise the request keeps the type's default.
        if (attachment.Size.HasValue) {
            attachmentType.Size = attachment.Size.Value;
        }
    }

    public static EwsRequest BuildSendItem(string id, string changeKey, bool saveCopy) {
        // The change key is sent with the id so the server acts on the expected version of the
        // item.
        var request = new GemBox.Email.Exchange.Soap.SendItem { ItemIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseItemIdsType { ItemIds = new[] { new GemBox.Email.Exchange.Soap.ItemIdType { Id = id, ChangeKey = changeKey } } } };
        // When saveCopy is false the attribute is not written at all, rather than set to the false
        // value.
        if (saveCopy) {
            request.Attributes[StringPool.GetString(-1530321277)] = StringPool.GetString(-1530321272);
        }
        return Send(request);
    }

    public static EwsRequest BuildCreateFolder(string displayName, string parentId) {
        // A null or empty parentId creates the folder under the distinguished folder whose name is
        // the same pooled string that ToDistinguishedFolderName returns for Root.
        return Send(new GemBox.Email.Exchange.Soap.CreateFolder { ParentFolderId = string.IsNullOrEmpty(parentId) ? ToDistinguishedFolderId(StringPool.GetString(-1530321238)) : ToFolderId(parentId), Folders = ToFolders(new[] { displayName }) });
    }

    public static EwsRequest BuildCreateFolder(string displayName, GemBox.Email.Exchange.DefaultFolders defaultFolder) {
        // The parent is always addressed by distinguished name; any enum value not in the mapping
        // falls back to Root.
        return Send(new GemBox.Email.Exchange.Soap.CreateFolder { ParentFolderId = ToDistinguishedFolderId(ToDistinguishedFolderName(defaultFolder)), Folders = ToFolders(new[] { displayName }) });
    }

    private static GemBox.Email.Exchange.Soap.TargetFolderIdType ToFolderId(string id) {
        return new GemBox.Email.Exchange.Soap.TargetFolderIdType { FolderId = new GemBox.Email.Exchange.Soap.FolderIdType { Id = id } };
    }

    private static GemBox.Email.Exchange.Soap.TargetFolderIdType ToDistinguishedFolderId(string id) {
        return new GemBox.Email.Exchange.Soap.TargetFolderIdType { DistinguishedFolderId = new GemBox.Email.Exchange.Soap.DistinguishedFolderIdType { Id = id } };
    }

    private static string ToDistinguishedFolderName(GemBox.Email.Exchange.DefaultFolders defaultFolder) {
        // Each enum value maps to its own pooled distinguished name. Unknown values get Root's
        // name, so a bad value never throws here.
        return defaultFolder switch {
            GemBox.Email.Exchange.DefaultFolders.Root => StringPool.GetString(-1530321238),
            GemBox.Email.Exchange.DefaultFolders.Calendar => StringPool.GetString(-1530321226),
            GemBox.Email.Exchange.DefaultFolders.Contacts => StringPool.GetString(-1530321211),
            GemBox.Email.Exchange.DefaultFolders.Deleted => StringPool.GetString(-1530321196),
            GemBox.Email.Exchange.DefaultFolders.Drafts => StringPool.GetString(-1530308549),
            GemBox.Email.Exchange.DefaultFolders.Inbox => StringPool.GetString(-1530321177),
            GemBox.Email.Exchange.DefaultFolders.Journal => StringPool.GetString(-1530321157),
            GemBox.Email.Exchange.DefaultFolders.Notes => StringPool.GetString(-1530321143),
            GemBox.Email.Exchange.DefaultFolders.Outbox => StringPool.GetString(-1530321123),
            GemBox.Email.Exchange.DefaultFolders.Sent => StringPool.GetString(-1530308588),
            GemBox.Email.Exchange.DefaultFolders.Tasks => StringPool.GetString(-1530321134),
            GemBox.Email.Exchange.DefaultFolders.Junk => StringPool.GetString(-1530321114),
            GemBox.Email.Exchange.DefaultFolders.Favorites => StringPool.GetString(-1530321098),
            _ => StringPool.GetString(-1530321238)
        };
    }

    public static bool IsDistinguishedFolderName(string id) {
        // Checks the same 13 pooled names that ToDistinguishedFolderName can return. String == is
        // an exact, case-sensitive comparison, and a null id gives false.
        return id == StringPool.GetString(-1530321238)
            || id == StringPool.GetString(-1530321226)
            || id == StringPool.GetString(-1530321211)
            || id == StringPool.GetString(-1530321196)
            || id == StringPool.GetString(-1530308549)
            || id == StringPool.GetString(-1530321177)
            || id == StringPool.GetString(-1530321157)
            || id == StringPool.GetString(-1530321143)
            || id == StringPool.GetString(-1530321123)
            || id == StringPool.GetString(-1530308588)
            || id == StringPool.GetString(-1530321134)
            || id == StringPool.GetString(-1530321114)
            || id == StringPool.GetString(-1530321098);
    }

    private static GemBox.Email.Exchange.Soap.ArrayOfFoldersType ToFolders(string[] displayNames) {
        // One FolderType is made per name and given only a display name; callers here always pass
        // a single name.
        return new GemBox.Email.Exchange.Soap.ArrayOfFoldersType { Folders = displayNames.Select(x => new GemBox.Email.Exchange.Soap.FolderType { DisplayName = x }).ToArray() };
    }

    public static EwsRequest BuildDeleteFolder(string id, bool permanentDelete) {
        // The pooled delete-type pair is the same one BuildDeleteItems uses, so both keep the same
        // permanent and non-permanent meaning.
        return Send(new GemBox.Email.Exchange.Soap.DeleteFolder { DeleteType = permanentDelete ? StringPool.GetString(-1530321065) : StringPool.GetString(-1530321082), FolderIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseFolderIdsType { FolderIds = new[] { new GemBox.Email.Exchange.Soap.FolderIdType { Id = id } } } });
    }

    public static EwsRequest BuildFindRootFolders() {
        // Builds the same request as BuildFindFolders(DefaultFolders.Root, false): shallow
        // traversal from the Root distinguished folder. The shape adds one extra field beyond the
        // default shape.
        return Send(new GemBox.Email.Exchange.Soap.FindFolder { Traversal = StringPool.GetString(-1530321032), ParentFolderId = ToDistinguishedFolderId(StringPool.GetString(-1530321238)), FolderShape = new GemBox.Email.Exchange.Soap.FolderResponseShapeType { DefaultShapeNamesType = StringPool.GetString(-1530321037), AdditionalProperties = new GemBox.Email.Exchange.Soap.AdditionalProperties { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530321023) } } } });
    }

    public static EwsRequest BuildFindFolders(GemBox.Email.Exchange.DefaultFolders defaultFolder, bool deep) {
        // deep picks the pooled traversal also used by BuildFindItems; otherwise it uses the
        // shallow value shared by the other folder lookups.
        return Send(new GemBox.Email.Exchange.Soap.FindFolder { Traversal = deep ? StringPool.GetString(-1530320987) : StringPool.GetString(-1530321032), ParentFolderId = ToDistinguishedFolderId(ToDistinguishedFolderName(defaultFolder)), FolderShape = new GemBox.Email.Exchange.Soap.FolderResponseShapeType { DefaultShapeNamesType = StringPool.GetString(-1530321037), AdditionalProperties = new GemBox.Email.Exchange.Soap.AdditionalProperties { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530321023) } } } });
    }

    public static EwsRequest BuildFindFolders(string parentId, bool deep) {
        // parentId is always sent as a concrete folder id, with no root fallback for empty input,
        // unlike BuildCreateFolder.
        return Send(new GemBox.Email.Exchange.Soap.FindFolder { Traversal = deep ? StringPool.GetString(-1530320987) : StringPool.GetString(-1530321032), ParentFolderId = ToFolderId(parentId), FolderShape = new GemBox.Email.Exchange.Soap.FolderResponseShapeType { DefaultShapeNamesType = StringPool.GetString(-1530321037), AdditionalProperties = new GemBox.Email.Exchange.Soap.AdditionalProperties { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530321023) } } } });
    }

    public static EwsRequest BuildFindFolders(string displayName, string parentId) {
        // Searches only the direct children of the parent, or of Root when parentId is empty. It
        // keeps those whose field matches displayName exactly; BuildUpdateFolder writes
        // displayName to that same field.
        return Send(new GemBox.Email.Exchange.Soap.FindFolder { Traversal = StringPool.GetString(-1530321032), ParentFolderId = string.IsNullOrEmpty(parentId) ? ToDistinguishedFolderId(StringPool.GetString(-1530321238)) : ToFolderId(parentId), FolderShape = new GemBox.Email.Exchange.Soap.FolderResponseShapeType { DefaultShapeNamesType = StringPool.GetString(-1530321037), AdditionalProperties = new GemBox.Email.Exchange.Soap.AdditionalProperties { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530321023) } } }, Restriction = new GemBox.Email.Exchange.Soap.RestrictionType { IsEqualTo = CreateIsEqualTo(StringPool.GetString(-1530320965), displayName) } });
    }

    public static EwsRequest BuildGetFolder(string id) {
        // Uses the same shape and extra field as the FindFolder builders, so a fetched folder has
        // the same fields as found ones.
        return Send(new GemBox.Email.Exchange.Soap.GetFolder { Traversal = StringPool.GetString(-1530321032), FolderShape = new GemBox.Email.Exchange.Soap.FolderResponseShapeType { DefaultShapeNamesType = StringPool.GetString(-1530321037), AdditionalProperties = new GemBox.Email.Exchange.Soap.AdditionalProperties { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530321023) } } }, FolderIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseFolderIdsType { FolderIds = new[] { new GemBox.Email.Exchange.Soap.FolderIdType { Id = id } } } });
    }

    private static GemBox.Email.Exchange.Soap.IsEqualTo CreateIsEqualTo(string fieldUri, string value) {
        // Builds a restriction that compares one field with a constant string value.
        return new GemBox.Email.Exchange.Soap.IsEqualTo { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = fieldUri }, FieldUriOrConstant = new GemBox.Email.Exchange.Soap.FieldURIOrConstant { Constant = new GemBox.Email.Exchange.Soap.Constant { Value = value } } };
    }

    public static EwsRequest BuildUpdateFolder(string id, string displayName) {
        // Changes a single field, the display name, and sends no change key, so it is not tied to
        // a folder version.
        return Send(new GemBox.Email.Exchange.Soap.UpdateFolder { FolderChanges = new GemBox.Email.Exchange.Soap.ArrayOfFolderChangesType { FolderChanges = new[] { new GemBox.Email.Exchange.Soap.FolderChangeType { FolderId = new GemBox.Email.Exchange.Soap.FolderIdType { Id = id }, Updates = new GemBox.Email.Exchange.Soap.ArrayOfFolderChangeDescriptionsType { SetFolderFields = new[] { new GemBox.Email.Exchange.Soap.SetFolderFieldType { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530320965) }, Folder = new GemBox.Email.Exchange.Soap.FolderType { DisplayName = displayName } } } } } } } });
    }

    public static EwsRequest BuildFindItems(string parentId, int offset, int maxEntriesReturned, string queryString) {
        GemBox.Email.Exchange.Soap.FindItem requestObject;
        // requestObject and returnValue refer to the same FindItem; the paging and query below
        // change that one object before it is sent. Traversal uses the pooled value that is the
        // deep option in the folder builders.
        var returnValue = requestObject = new GemBox.Email.Exchange.Soap.FindItem { Traversal = StringPool.GetString(-1530320987), ItemShape = new GemBox.Email.Exchange.Soap.ItemResponseShapeType { DefaultShapeNamesType = StringPool.GetString(-1530321037) }, ParentFolderIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseFolderIdsType { FolderIds = new[] { new GemBox.Email.Exchange.Soap.FolderIdType { Id = parentId } } } };
        // int.MaxValue means no limit. Offset 0 with int.MaxValue adds no view. Offset 20 with
        // int.MaxValue adds a view with Offset 20 and no maximum. Offset 0 with 50 adds a view of
        // at most 50 entries.
        if (offset != 0 || maxEntriesReturned != int.MaxValue) {
            var requestedView = new GemBox.Email.Exchange.Soap.IndexedPageViewType { BasePoint = StringPool.GetString(-1530320932), Offset = offset };
            if (maxEntriesReturned != int.MaxValue) {
                requestedView.MaxEntriesReturned = maxEntriesReturned;
            }
            requestObject.IndexedPageItemView = requestedView;
        }
        // A null or empty query leaves QueryString unset, so no search filter is sent.
        if (!string.IsNullOrEmpty(queryString)) {
            requestObject.QueryString = (GemBox.Soap.SimpleElement<string>)queryString;
        }
        return Send(returnValue);
    }

    public static EwsRequest BuildGetItem(string id) {
        // Uses a different default shape from the find requests and asks for MIME content, so the
        // returned item can be read as a full message.
        return Send(new GemBox.Email.Exchange.Soap.GetItem {
            ItemShape = new GemBox.Email.Exchange.Soap.ItemResponseShapeType {
                DefaultShapeNamesType = StringPool.GetString(-1530320916),
                IncludeMimeContent = true
            }, ItemIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseItemIdsType { ItemIds = new[] { new GemBox.Email.Exchange.Soap.ItemIdType { Id = id } } }
        });
    }

    public static EwsRequest BuildGetAttachments(System.Collections.Generic.IEnumerable<string> attachmentIds) {
        // The ids are enumerated once, here, into one request attachment id each.
        return Send(new GemBox.Email.Exchange.Soap.GetAttachment { AttachmentIds = new GemBox.Email.Exchange.Soap.ArrayOfRequestAttachmentIdsType { AttributeIds = attachmentIds.Select(id => new GemBox.Email.Exchange.Soap.RequestAttachmentIdType { Id = id }).ToArray() } });
    }

    public static EwsRequest BuildDeleteItems(bool permanentDelete, string[] ids) {
        // Every id in the array becomes an item id without a change key; a null array throws from
        // Select.
        return Send(new GemBox.Email.Exchange.Soap.DeleteItem { DeleteType = permanentDelete ? StringPool.GetString(-1530321065) : StringPool.GetString(-1530321082), ItemIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseItemIdsType { ItemIds = ids.Select(id => new GemBox.Email.Exchange.Soap.ItemIdType { Id = id }).ToArray() } });
    }

    public static EwsRequest BuildMarkAllAsRead(string parentId) {
        // Marks every item in the folder as read while suppressing read receipts, so senders are
        // not notified.
        return Send(new GemBox.Email.Exchange.Soap.MarkAllItemsAsRead { ReadFlag = true, SuppressReadReceipts = true, FolderIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseFolderIdsType { FolderIds = new[] { new GemBox.Email.Exchange.Soap.FolderIdType { Id = parentId } } } });
    }

    public static EwsRequest BuildUpdateItem(string id, string changeKey, bool isRead) {
        // Updates one field, the read state, guarded by the change key. It uses the same conflict
        // resolution and disposition strings as the other UpdateItem builder.
        return Send(new GemBox.Email.Exchange.Soap.UpdateItem { ConflictResolutionType = StringPool.GetString(-1530320904), MessageDisposition = StringPool.GetString(-1530308572), ItemChanges = new GemBox.Email.Exchange.Soap.ArrayOfItemChangesType { ItemChanges = new[] { new GemBox.Email.Exchange.Soap.ItemChangeType { ItemId = new GemBox.Email.Exchange.Soap.ItemIdType { Id = id, ChangeKey = changeKey }, Updates = new GemBox.Email.Exchange.Soap.ArrayOfItemChangeDescriptionsType { SetItemFields = new[] { new GemBox.Email.Exchange.Soap.SetItemFieldType { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530321910) }, Message = new GemBox.Email.Exchange.Soap.MessageType { IsRead = isRead } } } } } } } });
    }

    public static EwsRequest BuildUpdateItem(GemBox.Email.MailMessage message) {
        // The item id and change key must already be MIME headers on the message, under two pooled
        // names. If either is missing, the request cannot be built and this throws; the || skips
        // the second lookup after the first fails.
        if (!message.MimeEntity.Headers.TryGetHeader(StringPool.GetString(-1530307495), out var itemId) || !message.MimeEntity.Headers.TryGetHeader(StringPool.GetString(-1530307483), out var changeKey)) {
            throw new System.InvalidOperationException(StringPool.GetString(-1530321897));
        }
        var setItemFields = new System.Collections.Generic.List<GemBox.Email.Exchange.Soap.SetItemFieldType>();
        // A missing Categories property, or one not stored as string[], becomes an empty array, so
        // the update then sends an empty category list.
        var categories = message.GetNamedProperty(GemBox.Email.Msg.Properties.PropertyLid.Categories) as string[] ?? System.Array.Empty<string>();
        setItemFields.Add(new GemBox.Email.Exchange.Soap.SetItemFieldType { FieldUri = new GemBox.Email.Exchange.Soap.FieldURI { FieldUri = StringPool.GetString(-1530321788) }, Message = new GemBox.Email.Exchange.Soap.MessageType { Categories = new GemBox.Email.Exchange.Soap.ArrayOfStringsType { Strings = categories.Select(x => new GemBox.Soap.SimpleElement<string>(x)).ToArray() } } });
        // Only the categories field is changed; other edits made to the message are not included
        // in this request.
        return Send(new GemBox.Email.Exchange.Soap.UpdateItem {
            ConflictResolutionType = StringPool.GetString(-1530320904), MessageDisposition = StringPool.GetString(-1530308572), ItemChanges = new GemBox.Email.Exchange.Soap.ArrayOfItemChangesType { ItemChanges = new[] { new GemBox.Email.Exchange.Soap.ItemChangeType { ItemId = new GemBox.Email.Exchange.Soap.ItemIdType { Id = itemId.Body, ChangeKey = changeKey.Body }, Updates = new GemBox.Email.Exchange.Soap.ArrayOfItemChangeDescriptionsType { SetItemFields = setItemFields.ToArray() }
            } }
        }
        });
    }

    public static EwsRequest BuildMoveItem(string id, string parentId) {
        var request = new GemBox.Email.Exchange.Soap.MoveItem();
        // Move and copy share one setup through their common base type.
        PrepareMoveCopy(request, id, parentId);
        return Send(request);
    }

    public static EwsRequest BuildCopyItem(string id, string parentId) {
        var request = new GemBox.Email.Exchange.Soap.CopyItem();
        PrepareMoveCopy(request, id, parentId);
        return Send(request);
    }

    private static void PrepareMoveCopy(GemBox.Email.Exchange.Soap.BaseMoveCopyItemType request, string id, string parentId) {
        // The target is always a concrete folder id; a distinguished name passed here is not
        // treated as one.
        request.ToFolderId = new GemBox.Email.Exchange.Soap.TargetFolderIdType { FolderId = new GemBox.Email.Exchange.Soap.FolderIdType { Id = parentId } };
        request.ItemIds = new GemBox.Email.Exchange.Soap.ArrayOfBaseItemIdsType { ItemIds = new[] { new GemBox.Email.Exchange.Soap.ItemIdType { Id = id } } };
    }

    /// <summary>
    /// Every builder ends here. The request element is passed to deq inside an EwsSoapBody, and a
    /// new, empty EwsSoapHeader is passed to des.
    /// </summary>
    private static EwsRequest Send(GemBox.Soap.ComplexElement requestObject) {
        var request = new EwsRequest();
        request.deq(new GemBox.Email.Exchange.Soap.EwsSoapBody { Element = requestObject });
        request.des(new GemBox.Email.Exchange.Soap.EwsSoapHeader());
        return request;
    }

    internal static bool IsSpecialHeader(GemBox.Email.Mime.Header header) {
        // Only this one pooled header name counts as special, and the match is case-sensitive;
        // GetExpandedHeaders uses it to keep that header out of the extended properties.
        if (header.Name == StringPool.GetString(-1530321774)) {
            return true;
        }
        return false;
    }
}
