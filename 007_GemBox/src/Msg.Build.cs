/*
 * Converts a mail message held in a MailMessageContext into MSG storage. The result is a top-level
 * property list, one property collection per recipient and per attachment, and a named-property
 * mapping, all written as streams into the directory returned by GetSignatureInfo. ConvertMessage
 * sets the order of steps: it fills the top-level properties, then recipient rows, then attachment
 * rows, records counters in the header collection's Left/Top/Right/Bottom values, inserts flag
 * properties at fixed positions, writes the named-property streams, merges preserved properties
 * and finally serializes every collection. State shared through the context includes the header
 * list and its counters, the recipient and attachment lists, the GUID list, the named-entry list,
 * the string-name index and buffer, and the next free stream id kept in Flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GemBox.Email;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;

// ReSharper disable BitwiseOperatorOnEnumWithoutFlags
// ReSharper disable UseNameofExpression

static class MapiConverter
{
	#region Helper methods

	/// <summary>
	/// Fills a new array of the requested size from the context's random source. Search keys,
	/// record keys and instance keys below all come from here, so they vary with whatever that
	/// source yields.
	/// </summary>
	static Byte[] GenerateRandomBytes(Int32 size, MailMessageContext msg)
	{
		var bytes = new Byte[size];
		msg.GetRandom().GetBytes(bytes);
		return bytes;
	}

	/// <summary>
	/// Builds the MessageFlags value. It reads the Bottom counter, which holds the attachment
	/// count, so it gives the right answer only after attachments are populated; ConvertMessage
	/// calls it after PopulateAttachments for that reason.
	/// </summary>
	static Int64 GetMessageFlags(MailMessageContext msg)
	{
		var flags = MessageFlags.Read | MessageFlags.Unmodified;

		// Add unsent flag only if message has marker header.
		if (MailMessageExtensions.HasMarkerHeader(msg.GetMessage()))
		{
			flags |= MessageFlags.Unsent;
		}

		// Add has-attachments flag only if message has attachments.
		if (msg.GetHeaders().GetBottom() > 0)
		{
			flags |= MessageFlags.HasAttach;
		}

		// Add from-me flag only if message is sent to its sender.
		var from = msg.GetMessage().GetFromAddress();
		// Sets FromMe when the address returned by GetFromAddress is also among the To recipients;
		// with no sender the flag stays off.
		if (from != null && msg.GetMessage().To.Contains(from.Address))
		{
			flags |= MessageFlags.FromMe;
		}

		return (Int32) flags;
	}

	/// <summary>
	/// Returns the position of the property-set GUID in the context's GUID list, appending it when
	/// absent, so the same GUID registered twice yields the same number.
	/// </summary>
	private static UInt16 RegisterNamedMSGPROP(Guid guid, MailMessageContext msg)
	{
		// Search for same entry.
		var pos = msg.GetAttachmentIds().IndexOf(guid);
		if (pos < 0)
		{
			pos = msg.GetAttachmentIds().Count;
			msg.GetAttachmentIds().Add(guid);
		}

		// The value is the list position plus one: a GUID found or added at position 2 returns 3.
		// PopulateProperties writes only entries from position 2 onward into the GUID stream.
		return (UInt16) (pos + 1);
	}

	/// <summary>
	/// Converts collection of MailAddresses into display string.
	/// <para>
	/// Notes:<br/>
	/// - Returns null only if addresses are null.
	/// </para>
	/// </summary>
	static String GetMailAddressesForDisplay(IEnumerable<MailAddress> addresses)
	{
		// Returns null only for a null collection; an empty collection, or one holding only null
		// entries, gives an empty string.
		if (addresses == null)
			return null;

		var isFirst = true;
		var stringBuilder = new StringBuilder();

		foreach (var address in addresses)
		{
			if (address == null) continue;

			// The separator is written before every kept entry except the first, so skipped nulls
			// never leave a doubled "; ".
			if (isFirst)
				isFirst = false;
			else
				stringBuilder.Append("; ");

			// Display name wins over address: ("Team", t@x) followed by (no name, b@x) gives
			// "Team; b@x".
			if (!String.IsNullOrEmpty(address.DisplayName))
				stringBuilder.Append(address.DisplayName);
			else
				stringBuilder.Append(address.Address);
		}

		return stringBuilder.ToString();
	}

	#endregion

	#region Property adders

	/// <summary>
	/// Resolves a numeric named property to its entry in the named-entry list and returns a
	/// property whose id is the entry index plus 0x8000. When no entry has this lid, it appends
	/// one, registers the lid's property-set GUID and, for variable-size values, reserves the next
	/// stream id from Flags. Example: with 5 entries and no match, the new entry gets index 5 and
	/// id 0x8005.
	/// </summary>
	static NamedMsgProperty FindOrCreateNamedPropertyValue(
		PropertyLid lid, PropertyFlags writeFlags, MailMessageContext msg)
	{
		var foundId = -1;
		var lidValue = (Int32) lid;

		foreach (var prop in msg.GetMimeEntities())
		{
			// Only non-leaf entries are numeric; FindOrCreateNormalProperty creates its
			// string-named entries as leaves, so they can never match a lid here.
			if (prop.IsLeaf() == false && prop.GetCode() == lidValue)
			{
				foundId = prop.GetStart();
				break;
			}
		}

		// Add new value.
		if (foundId < 0)
		{
			foundId = msg.GetMimeEntities().Count;

			// Named property ids start at 0x8000, so index 5 gives 0x8005.
			var value = new NamedMsgProperty((UInt16) (foundId + 0x8000), lid, writeFlags);
			var propertySet = RegisterNamedMSGPROP(NamedMsgProperty.GetPropertySet(lid), msg);

			// The new entry stores code = lid, start = index and end = property-set number. Its
			// single child, keyed by the lid, records the current Flags value, which is the same
			// stream id reserved just below for a variable-size value.
			var nameId = new DictionaryNode(lidValue, (UInt16) foundId, propertySet, false);
			nameId.SetChildren(new Dictionary<Int32, DictionaryNode>
			{
				{ lidValue, new DictionaryNode(lidValue, msg.GetFlags(), propertySet, false) }
			});

			msg.GetMimeEntities().Add(nameId);

			// Fixed-size values live inside the property stream itself, so only variable-size ones
			// take a stream id. Flags is bumped so the next reservation is unique: with Flags at
			// 3, the index becomes 0x8003 and Flags becomes 4.
			if (!value.HasFixedSize())
			{
				var streamId = msg.GetFlags();
				msg.SetFlags((UInt16) (streamId + 1));
				value.SetIndex(32768 | streamId);
			}

			return value;
		}
		else
		{
			// An existing entry gives the same id as when it was created, because foundId is the
			// stored start index.
			var value = new NamedMsgProperty((UInt16) (foundId + 0x8000), lid, writeFlags);
			if (value.HasFixedSize())
				return value;

			var nameId = msg.GetMimeEntities()[foundId];
			// With no child for this lid, a fresh stream id is taken from Flags and recorded in a
			// new child that copies the parent's property-set number. A child whose start is not
			// below Flags is reused, and Flags is set to that start. Any other case throws.
			if (!nameId.GetChildren().TryGetValue(lidValue, out var newNameId))
			{
				var streamId = msg.GetFlags();
				msg.SetFlags((UInt16) (streamId + 1));
				nameId.GetChildren().Add(lidValue, new DictionaryNode(lidValue, streamId, nameId.GetEnd(), false));
			}
			else if (newNameId.GetStart() >= msg.GetFlags())
			{
				value.SetIndex(32768 | newNameId.GetStart()); // Value already exists in stream map, so set index.
				msg.SetFlags(newNameId.GetStart());
			}
			else
				throw new InvalidOperationException(StringPool.GetString(-1530327805));

			return value;
		}
	}

	/// <summary>
	/// Resolves a string-named property. A name already in the header index returns its cached id
	/// at once. Otherwise the name is appended to the string buffer with a 4-byte length prefix,
	/// and a leaf entry is added. That entry records the name's buffer offset, its entry index and
	/// its property-set number. Its child carries a CRC32 of the name bytes.
	/// </summary>
	static NamedValue FindOrCreateNormalProperty(
		String value, PropertyFlags writeFlags, MailMessageContext msg)
	{
		// Check if property already exists.
		if (msg.GetHeaderIndex().TryGetValue(value, out var foundId))
			return new NamedValue((UInt16) (32768 + foundId), writeFlags, value);

		// The record holds the byte count under the context encoding, plus 4 bytes for the length,
		// plus valueCount % 4 bytes. For example, a 10-byte name allocates 10 + 4 + 2 = 16 bytes.
		var valueCount = msg.GetEncoding().GetByteCount(value);

		// Prepare the byte array, string + 4 bytes for byte count + padding.
		var data = new Byte[valueCount + 4 + (valueCount % 4)];

		// Get message props stream.
		var position = (Int32) msg.GetBuffer().Position;

		// The length prefix uses BitConverter's byte order, followed directly by the encoded name
		// at offset 4.
		Buffer.BlockCopy(BitConverter.GetBytes(valueCount), 0, data, 0, 4);
		msg.GetEncoding().GetBytes(value, 0, value.Length, data, 4);

		// Add value to dictionary.
		foundId = msg.GetMimeEntities().Count;
		// The cached id is the entry count before the add below. The entry built at the next steps
		// takes the same count as its start, so later lookups and this call agree on the id.
		msg.GetHeaderIndex().Add(value, foundId);

		// Write data to stream.
		msg.GetBuffer().Write(data, 0, data.Length);

		// The checksum covers only the name bytes: it skips the 4-byte prefix and any padding.
		var hash = new Crc32().ComputeChecksum(data, 4, valueCount);
		// The property-set GUID is parsed from the name string itself rather than from a lid.
		var propertySet = RegisterNamedMSGPROP(NamedValue.ParseTypeGuid(value), msg);

		// Keyed by the buffer offset captured before the write, so the entry points back at where
		// its name is stored.
		var nameId = new DictionaryNode(position, (UInt16) (msg.GetMimeEntities().Count), propertySet, true);
		nameId.SetChildren(new Dictionary<Int32, DictionaryNode>
		{
			{ position, new DictionaryNode(hash, nameId.GetStart(), nameId.GetEnd(), true) }
		});
		msg.GetMimeEntities().Add(nameId);

		return new NamedValue((UInt16) (32768 + foundId), writeFlags, value);
	}

	/// <summary>
	/// Builds the top-level property list. Later inserts at positions 9 and 10 (ConvertMessage and
	/// PopulateAttachments) count from the start of this list, so adding, removing or reordering
	/// the first entries here shifts where those inserted properties land.
	/// </summary>
	static void PopulateMasterProperties(MailMessageContext msg)
	{
		// Flags is the next free stream id used by FindOrCreateNamedPropertyValue; zeroing it
		// first starts stream allocation afresh for this conversion.
		msg.SetFlags(0);

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.StoreSupportMask, PropertyFlags.Readable).SetInt64(
				262144L));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.Access, PropertyFlags.Readable).SetInt64(
				3L));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.AccessLevel, PropertyFlags.Readable).SetInt64(
				1L));

		// Creation and modification time both take the single context timestamp, so they are
		// equal.
		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.CreationTime, PropertyFlags.Readable).SetDateTime(
				msg.GetTimestamp()));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.LastModificationTime, PropertyFlags.Readable).SetDateTime(
				msg.GetTimestamp()));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.ObjectType, PropertyFlags.Readable).SetInt64(
				5L));

		// Add search key.
		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.SearchKey, PropertyFlags.Readable).SetBinary(
				GenerateRandomBytes(4, msg)));

		// IPM.Note is the default. Encrypted messages become IPM.Note.SMIME, or the
		// MultipartSigned variant when signed as well as encrypted.
		var messageClass = "IPM.Note";

		if (msg.GetMessage().MimeEntity.IsEncrypted())
			messageClass = msg.GetMessage().MimeEntity.IsSignedAndEncrypted() ? "IPM.Note.SMIME.MultipartSigned" : "IPM.Note.SMIME";

		// Add message class.
		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.MessageClass, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
				messageClass, msg.GetEncoding()));

		var sender = msg.GetMessage().GetFromAddress();
		// Sender properties are written only when a from address exists. The name falls back to
		// the address when there is no display name, for the name, the search key and the entry id
		// alike.
		if (sender != null)
		{
			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.LastModifierName, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					sender.Address, msg.GetEncoding()));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SenderAddressType, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					"SMTP", msg.GetEncoding()));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SenderEmailAddress, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					sender.Address, msg.GetEncoding()));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SenderName, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					sender.DisplayName ?? sender.Address, msg.GetEncoding()));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SenderSearchKey, PropertyFlags.Readable | PropertyFlags.Writable).SetBinary(
					GenerateRandomBytes(26, msg)));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SenderEntryId, PropertyFlags.Readable | PropertyFlags.Writable).SetBinary(
					BuildEntryId(
						sender.DisplayName ?? sender.Address, sender.Address, "SMTP")));
		}

		// Set display from if display is different from sender.
		if (msg.GetMessage().Sender != null &&
		    msg.GetMessage().From.Count > 0 &&
		    msg.GetMessage().Sender.Address != msg.GetMessage().From[0].Address)
		{
			// Reached only when Sender is set and differs from the first From address. The
			// comparison is ordinal and case-sensitive, so a@x versus A@x counts as different and
			// adds the sent-representing properties.
			var displayFrom = msg.GetMessage().From[0];

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SentRepresentingAddressType, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					"SMTP", msg.GetEncoding()));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SentRepresentingEmailAddress, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					displayFrom.Address, msg.GetEncoding()));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.SentRepresentingName, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					displayFrom.DisplayName ?? displayFrom.Address, msg.GetEncoding()));
		}

		// Each display string comes from GetMailAddressesForDisplay; a null collection passes null
		// and an empty one passes an empty string.
		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.DisplayTo, PropertyFlags.Readable).SetString(
				GetMailAddressesForDisplay(msg.GetMessage().To), msg.GetEncoding()));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.DisplayCc, PropertyFlags.Readable).SetString(
				GetMailAddressesForDisplay(msg.GetMessage().Cc), msg.GetEncoding()));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.DisplayBcc, PropertyFlags.Readable).SetString(
				GetMailAddressesForDisplay(msg.GetMessage().Bcc), msg.GetEncoding()));

		// Save received date if exists.
		var receivedHeader = (TypedHeader) msg.GetMessage().MimeEntity.Headers.GetCoreHeader(HeaderId.Received);

		// Submit time is the message Date. Delivery time prefers the date read from the Received
		// header and falls back to Date when that header is absent.
		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.ClientSubmitTime, PropertyFlags.Readable | PropertyFlags.Writable).SetDateTime(
				msg.GetMessage().Date));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.MessageDeliveryTime, PropertyFlags.Readable | PropertyFlags.Writable).SetDateTime(
				receivedHeader != null
					? receivedHeader.GetDate()
					: msg.GetMessage().Date));

		// Add subject and prefix.
		var subjectSeparatorPos = msg.GetMessage().Subject?.IndexOf(": ", StringComparison.Ordinal) ?? -1;
		// The subject splits after the first ": ". "RE: Hello: world" gives the prefix "RE: " and
		// the normalized subject "Hello: world". A subject without the separator keeps a null
		// prefix, and a null subject leaves both values null.
		var subjectPrefix = subjectSeparatorPos < 0 ? null : msg.GetMessage().Subject.Substring(0, subjectSeparatorPos + 2);
		var subject = subjectSeparatorPos < 0 ? msg.GetMessage().Subject : msg.GetMessage().Subject.Substring(subjectSeparatorPos + 2);

		// Conversation topic and Subject both keep the full text, prefix included.
		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.ConversationTopic, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
				msg.GetMessage().Subject, msg.GetEncoding()));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.Subject, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
				msg.GetMessage().Subject, msg.GetEncoding()));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.SubjectPrefix, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
				subjectPrefix, msg.GetEncoding()));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.NormalizedSubject, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
				subject, msg.GetEncoding()));

		// Codepage and locale come from the context encoding and culture, not from the body
		// charset used further down.
		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.MessageCodepage, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(
				msg.GetEncoding().CodePage));

		msg.GetHeaders().Add(
			new PropertyTagValue(PropertyTag.MessageLocaleId, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(
				msg.GetCulture().LCID));

		// Add ConversationIndex
		if (msg.GetMessage().ConversationIndex != null)
		{
			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.ConversationIndex, PropertyFlags.Readable | PropertyFlags.Writable).SetBinary(
					CommonUtilities.SerializeConversationIndex(msg.GetMessage().ConversationIndex)));
		}

		// Signed-and-encrypted messages get no body properties at all; their content is carried
		// only by the attachment built in PopulateEncryptedMessageAttachment.
		if (!msg.GetMessage().MimeEntity.IsSignedAndEncrypted())
		{
			// Write body data.
			var messageEncoding = msg.GetMessage().BodyTextCharset ?? Encoding.UTF8;

			// The body charset decides the internet codepage and the HTML bytes, and UTF-8 is used
			// when no charset is set. Plain body text still uses the context encoding.
			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.InternetCodepage, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(
					messageEncoding.CodePage));

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.Body, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					msg.GetMessage().BodyText, msg.GetEncoding()));

			if (msg.GetMessage().BodyHtml != null)
			{
				msg.GetHeaders().Add(
					new PropertyTagValue(PropertyTag.Html, PropertyFlags.Readable | PropertyFlags.Writable).SetBinary(
						messageEncoding.GetBytes(msg.GetMessage().BodyHtml)));

				// The compressed RTF property is produced from the HTML body through RtfHelper.
				msg.GetHeaders().Add(
					new PropertyTagValue(PropertyTag.RtfCompressed, PropertyFlags.Readable | PropertyFlags.Writable).SetBinary(
						RtfHelper.WrapRtfAsBytes(msg.GetMessage().BodyHtml)));

				// In sync only when text exists and equals the HTML once all whitespace is
				// removed. Text "a b" and HTML "ab" match, but any tag in the HTML makes them
				// differ.
				msg.GetHeaders().Add(
					new PropertyTagValue(PropertyTag.RtfInSync, PropertyFlags.Readable | PropertyFlags.Writable).SetBoolean(
						msg.GetMessage().BodyText != null &&
						Regex.Replace(msg.GetMessage().BodyText, @"\s", String.Empty) ==
						Regex.Replace(msg.GetMessage().BodyHtml, @"\s", String.Empty)));
			}
			else if (!msg.GetMessage().HasContentRtf())
			{
				// With neither HTML nor RTF content, the compressed RTF of the original message is
				// copied when present. A null OriginalMessageProperties turns into false through
				// ?? false.
				PropertyTagValue originalRtf = default;
				if (msg.GetMessage().OriginalMessageProperties?.TryGetProperty(PropertyTag.RtfCompressed, out originalRtf) ?? false)
				{
					msg.GetHeaders().Add(
						new PropertyTagValue(PropertyTag.RtfCompressed, PropertyFlags.Readable | PropertyFlags.Writable).SetBinary(
							originalRtf.GetBytes()));
				}
			}
		}

		// Write other headers.
		var headersStream = new MemoryStream();
		try
		{
			// The top entity's headers are serialized and read back as ASCII, so any non-ASCII
			// byte becomes '?' in TransportMessageHeaders.
			MimeHelper.WriteHeaders(msg.GetMessage().MimeEntity.Headers, headersStream, false);

			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.TransportMessageHeaders, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					Encoding.ASCII.GetString(headersStream.ToArray()), msg.GetEncoding()));
		}
		finally
		{
			// The stream is released even if writing the headers or adding the property throws.
			headersStream?.Dispose();
		}

		// Content-Type is kept as a string-named property, so it goes through
		// FindOrCreateNormalProperty and lands in the named-property buffer.
		if (msg.GetMessage().MimeEntity.Headers.Contains(HeaderId.ContentType))
		{
			msg.GetHeaders().Add(
				FindOrCreateNormalProperty(StringPool.GetString(-1530319139), PropertyFlags.Readable | PropertyFlags.Writable, msg).
				SetString(msg.GetMessage().MimeEntity.Headers[HeaderId.ContentType].Body, msg.GetEncoding()));
		}

		// Message-ID and References are copied as raw header bodies, without parsing.
		if (msg.GetMessage().MimeEntity.Headers.TryGetHeader(HeaderId.MessageId, out var header))
		{
			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.InternetMessageId, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					header.Body, msg.GetEncoding()));
		}

		if (msg.GetMessage().MimeEntity.Headers.TryGetHeader(HeaderId.References, out header))
		{
			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.InternetReferences, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
					header.Body, msg.GetEncoding()));
		}

		// Save priority.
		Int32 priority;
		// Low maps to 0, High maps to 2 and every other priority maps to 1.
		switch (msg.GetMessage().Priority)
		{
			case MailPriority.Low:
				priority = 0;
				break;

			case MailPriority.High:
				priority = 2;
				break;

			default:
				priority = 1;
				break;
		}

		// Normal importance is left out; the property is written only for low or high.
		if (priority != 1)
		{
			msg.GetHeaders().Add(
				new PropertyTagValue(PropertyTag.Importance, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(priority));
		}
	}

	/// <summary>
	/// Appends one property row per address to the encoded parts list. Row ids come from the Right
	/// counter, which keeps counting across the To, Cc and Bcc calls. If Right starts at 0, two To
	/// and one Cc address get ids 0, 1 and 2. A null or empty collection adds nothing and leaves
	/// Right unchanged.
	/// </summary>
	static void PopulateRecipients(
		ICollection<MailAddress> mailAddresses, RecipientKind recipientType, MailMessageContext msg)
	{
		if (mailAddresses == null || mailAddresses.Count == 0)
			return;

		foreach (var mailAddress in mailAddresses)
		{
			var row = new PropertyCollection();

			// Recipient kind is stored as its integer value, so the RecipientKind numbering feeds
			// straight into the output.
			row.Add(new PropertyTagValue(PropertyTag.RecipientType, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64((Int32) recipientType));
			row.Add(new PropertyTagValue(PropertyTag.DisplayType, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(0L));
			row.Add(new PropertyTagValue(PropertyTag.SearchKey, PropertyFlags.Readable).SetBinary(GenerateRandomBytes(26, msg)));
			row.Add(new PropertyTagValue(PropertyTag.InstanceKey, PropertyFlags.Readable).SetBinary(GenerateRandomBytes(4, msg)));
			row.Add(new PropertyTagValue(PropertyTag.ObjectType, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(6L));
			row.Add(new PropertyTagValue(PropertyTag.AddressType, PropertyFlags.Readable | PropertyFlags.Writable).SetString("SMTP", msg.GetEncoding()));
			row.Add(new PropertyTagValue(PropertyTag.EmailAddress, PropertyFlags.Readable | PropertyFlags.Writable).SetString(mailAddress.Address, msg.GetEncoding()));
			row.Add(new PropertyTagValue(PropertyTag.SmtpAddress, PropertyFlags.Readable | PropertyFlags.Writable).SetString(mailAddress.Address, msg.GetEncoding()));
			row.Add(new PropertyTagValue(PropertyTag.DisplayName, PropertyFlags.Readable | PropertyFlags.Writable).SetString(
				mailAddress.DisplayName ?? mailAddress.Address, msg.GetEncoding()));

			// Reading and then bumping Right keeps each row id unique. ConvertMessage later copies
			// the final Right into Left for the top-level header.
			var counters = msg.GetHeaders();
			var rowId = counters.GetRight();
			counters.SetRight(rowId + 1);
			row.Add(new PropertyTagValue(PropertyTag.Rowid, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(rowId));

			row.Add(new PropertyTagValue(PropertyTag.EntryId, PropertyFlags.Readable | PropertyFlags.Writable).SetBinary(
				BuildEntryId(
					mailAddress.DisplayName ?? mailAddress.Address, mailAddress.Address, "SMTP")));

			// Rows are serialized in this order, into directories numbered by their list index.
			msg.GetEncodedParts().Add(row);
		}
	}

	/// <summary>
	/// Builds the property collection for one MIME part. The attachment number is read from Bottom
	/// and Bottom is incremented. The file name comes from the Content-Type name, or is message.eml
	/// for rfc822 parts, with the Content-Disposition filename as fallback. Dates come from
	/// Content-Type parameters, else the context timestamp. Inline parts are counted for
	/// SmartNoAttach.
	/// </summary>
	static void PopulateAttachment(ContentEntity contentEntity, MailMessageContext msg)
	{
		var properties = new PropertyCollection();

		var counters = msg.GetHeaders();
		var attachNumber = counters.GetBottom();
		counters.SetBottom(attachNumber + 1);

		properties.Add(new PropertyTagValue(PropertyTag.AttachNumber, PropertyFlags.Readable).
			SetInt64(attachNumber));
		properties.Add(new PropertyTagValue(PropertyTag.ObjectType, PropertyFlags.Readable).
			SetInt64(7L));
		properties.Add(new PropertyTagValue(PropertyTag.Access, PropertyFlags.Readable).
			SetInt64(2L));
		properties.Add(new PropertyTagValue(PropertyTag.AccessLevel, PropertyFlags.Readable).
			SetInt64(0L));
		properties.Add(new PropertyTagValue(PropertyTag.StoreSupportMask, PropertyFlags.Readable).
			SetInt64(262144L));
		properties.Add(new PropertyTagValue(PropertyTag.RecordKey, PropertyFlags.Readable).
			SetBinary(GenerateRandomBytes(4, msg)));
		properties.Add(new PropertyTagValue(PropertyTag.AttachMethod, PropertyFlags.Mandatory | PropertyFlags.Readable | PropertyFlags.Writable).
			SetInt64(1L));
		properties.Add(new PropertyTagValue(PropertyTag.RenderingPosition, PropertyFlags.Mandatory | PropertyFlags.Readable | PropertyFlags.Writable).
			SetInt64(-1L));

		var creationTime = msg.GetTimestamp();
		var modificationTime = msg.GetTimestamp();
		var fileName = (string) null;

		// Embedded messages get a fixed file name and skip the Content-Type date and name lookup
		// altogether.
		if (contentEntity.ContentType == MediaTypes.MessageRfc822)
		{
			fileName = "message.eml";
		}
		else
		{
			var headerContentType = contentEntity.GetContentTypeHeader();
			if (headerContentType != null)
			{
				var creationDate = headerContentType.GetCreationDate();
				if (creationDate.HasValue)
				{
					creationTime = creationDate.Value;
				}

				var modificationDate = headerContentType.GetModificationDate();
				if (modificationDate.HasValue)
				{
					modificationTime = modificationDate.Value;
				}

				fileName = headerContentType.Name;
			}
		}

		var contentDispositionHeader = contentEntity.GetContentDispositionHeader();
		// The disposition filename is only a fallback: a name from Content-Type, or message.eml,
		// always wins.
		if (fileName == null && contentDispositionHeader != null)
		{
			fileName = contentDispositionHeader.FileName;
		}

		// Save file date times.
		properties.Add(new PropertyTagValue(PropertyTag.CreationTime, PropertyFlags.Readable | PropertyFlags.Writable).
			SetDateTime(creationTime));

		properties.Add(new PropertyTagValue(PropertyTag.LastModificationTime, PropertyFlags.Readable | PropertyFlags.Writable).
			SetDateTime(modificationTime));

		var attachmentFlags = AttachmentFlags.None;
		// && binds tighter than ||, so a part is inline when it has no disposition but has a
		// Content-ID, or when its disposition equals the inline text in any case. "INLINE"
		// qualifies, but "attachment" with a Content-ID does not.
		if (string.IsNullOrEmpty(contentEntity.Disposition) && contentEntity.Headers.Contains(HeaderId.ContentId) ||
			string.Equals(contentEntity.Disposition, ContentDispositionParser.ToText(ContentDispositionType.Inline), StringComparison.OrdinalIgnoreCase))
		{
			attachmentFlags = AttachmentFlags.RenderedInBody;

			// The count of inline parts is later compared with Bottom to decide SmartNoAttach.
			var embeddedCount = msg.GetPartCount();
			msg.SetPartCount(embeddedCount + 1);
		}

		properties.Add(new PropertyTagValue(PropertyTag.AttachFlags, PropertyFlags.Readable | PropertyFlags.Writable).
			SetInt64((Int32) attachmentFlags));
		// DisplayName may be null when neither header supplied a file name.
		properties.Add(new PropertyTagValue(PropertyTag.DisplayName, PropertyFlags.Readable | PropertyFlags.Writable).
			SetString(fileName, msg.GetEncoding()));
		properties.Add(new PropertyTagValue(PropertyTag.AttachMimeTag, PropertyFlags.Readable | PropertyFlags.Writable).
			SetString(contentEntity.ContentType.ToString(), msg.GetEncoding()));

		// Save contentID.
		if (contentEntity.Headers.TryGetHeader(HeaderId.ContentId, out var contentId))
		{
			// Angle brackets are removed and the result is trimmed, so "<img1@x>" is stored as
			// "img1@x".
			properties.Add(new PropertyTagValue(PropertyTag.AttachContentId, PropertyFlags.Readable | PropertyFlags.Writable).
				SetString(contentId.Body.Replace("<", null).Replace(">", null).Trim(), msg.GetEncoding()));
		}

		// Save contentLocation.
		if (contentEntity.Headers.TryGetHeader(HeaderId.ContentLocation, out var contentLocation))
		{
			properties.Add(new PropertyTagValue(PropertyTag.AttachContentLocation, PropertyFlags.Readable | PropertyFlags.Writable).
				SetString(contentLocation.Body, msg.GetEncoding()));
		}

		// Long filename and extension are written only for a non-empty name. GetExtension keeps
		// the dot, so "a.pdf" gives ".pdf", and a name with no extension gives an empty string.
		if (!string.IsNullOrEmpty(fileName))
		{
			// Save filename and extension.
			properties.Add(new PropertyTagValue(PropertyTag.AttachLongFilename, PropertyFlags.Readable | PropertyFlags.Writable).
				SetString(CommonUtilities.GetFileName(fileName), msg.GetEncoding()));

			properties.Add(new PropertyTagValue(PropertyTag.AttachExtension, PropertyFlags.Readable | PropertyFlags.Writable).
				SetString(Path.GetExtension(fileName), msg.GetEncoding()));
		}

		// Save content.
		properties.Add(new PropertyTagValue(PropertyTag.AttachDataBinary, PropertyFlags.Readable | PropertyFlags.Writable).
			SetBinary(contentEntity.DecodeContent()));

		// Decoded parts are paired by index with the message's Attachments when preserved
		// properties are merged in ConvertMessage.
		msg.GetDecodedParts().Add(properties);
	}

	/// <summary>
	/// Walks the MIME tree depth-first, adding qualifying content parts in document order. Any
	/// entity that is not a ContentEntity is cast to MultipartEntity, so the tree must contain only
	/// those two kinds.
	/// </summary>
	private static void PopulateAttachmentList(Entity entity, List<ContentEntity> list)
	{
		if (entity is ContentEntity ce)
		{
			// A part qualifies when it has a disposition, or a Content-ID containing "embedded",
			// or is neither plain text nor HTML, and it is not a signature part. A plain-text body
			// part with no disposition is therefore left out.
			if ((!string.IsNullOrEmpty(ce.Disposition) ||
					ce.Headers.TryGetHeader(HeaderId.ContentId, out var header) && header.Body != null && header.Body.Contains("embedded") ||
					ce.ContentType != MediaTypes.TextPlain && ce.ContentType != MediaTypes.TextHtml
				) && !AttachmentFilter.IsSigned(ce))
			{
				list.Add(ce);
			}
		}
		else
		{
			foreach (var entityPart in (MultipartEntity) entity)
			{
				PopulateAttachmentList(entityPart, list);
			}
		}
	}

	/// <summary>
	/// Single-part messages get no attachments and no SmartNoAttach property, because the method
	/// returns first.
	/// </summary>
	static void PopulateAttachments(MailMessageContext msg)
	{
		// Save attachments only if entity is multipart.
		if (!msg.GetMessage().MimeEntity.IsMultipart)
			return;

		var attachments = new List<ContentEntity>();
		PopulateAttachmentList(msg.GetMessage().MimeEntity, attachments);

		// Add attachments.
		foreach (var attachment in attachments)
		{
			PopulateAttachment(attachment, msg);
		}

		// SmartNoAttach is true when the inline count equals the attachment count, e.g. 2 inline
		// parts out of 2. Position 10 is counted in the list from PopulateMasterProperties; the
		// MessageFlags insert at 9 later shifts this entry to 11.
		msg.GetHeaders().Insert(10,
			FindOrCreateNamedPropertyValue(PropertyLid.SmartNoAttach, PropertyFlags.Readable | PropertyFlags.Writable, msg).
				SetBoolean(
					msg.GetPartCount() == msg.GetHeaders().GetBottom()));
	}

	#endregion

	#region Compressing methods

	/// <summary>
	/// Writes one 16-byte entry at arrayHandle: a 4-byte tag, 4 bytes of flags, then 8 bytes
	/// holding either the value or the data length. Variable-size data goes to its own stream in
	/// storage.
	/// </summary>
	static void CompressPropertyTag(TnefProperty row, StorageDirectory storage, Byte[] streamBytes, Int32 arrayHandle)
	{
		// Convert data to stream data.
		var propertyTagType = row.GetId() << 16 | (UInt16) row.GetValueType();
		// The tag is id << 16 | type, so id 0x1234 with type 0x0003 gives 0x12340003.
		CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes(propertyTagType), arrayHandle);

		// Convert list flags to stream data.
		CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes((Int32) row.GetNestedObject()), arrayHandle + 4);

		// Fixed-size values are copied directly into the 8 value bytes at offset 8.
		if (row.HasFixedSize())
		{
			// Convert only value data to stream data if value has fixed size.
			CommonUtilities.CopyBytes(streamBytes, row.GetBytes(), arrayHandle + 8);
		}
		else
		{
			// Convert value byte length to stream data.
			var length = row.GetBytes() != null ? row.GetBytes().Length : 0;

			// The stored length counts the terminator: one byte for String8 and two for a UTF-16
			// String. A 10-byte Unicode value records 12, and null data records just the
			// terminator size.
			switch (row.GetValueType())
			{
				case PropertyDataType.String8:
					length += 1;
					break;

				case PropertyDataType.String:
					length += 2;
					break;
			}

			String idString;
			// Named properties build their stream name from their reserved stream index (bit 15
			// set) rather than from the property id.
			if (row.GetName() == PropertyKind.Named)
			{
				idString = CommonUtilities.AppendNumber(StringPool.GetString(-1530327069),
					((NamedMsgProperty) row).GetIndex() << 16 | (UInt16) row.GetValueType());
			}
			else
			{
				idString = CommonUtilities.AppendNumber(StringPool.GetString(-1530327069), propertyTagType);
			}

			// Only the length goes into the fixed entry; null data is stored as an empty stream so
			// the stream still exists.
			CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes(length), arrayHandle + 8);

			// Save data as stream.
			storage.AddStream(idString, row.GetBytes() ?? Array.Empty<Byte>());
		}
	}

	/// <summary>
	/// Writes the property stream of a message, recipient or attachment.
	/// </summary>
	private static void PopulateMessage(PropertyCollection props, StorageDirectory subJson, ConversionMode elemType)
	{
		// The stream starts with a header whose size depends on the mode: 8 bytes for recipient or
		// attachment, 32 for top level, 24 otherwise. One 16-byte entry per property follows, so
		// 40 top-level properties need 32 + 640 = 672 bytes. The first 8 header bytes stay zero.
		Byte[] streamBytes;
		Int32 indexOffset;

		if (elemType == ConversionMode.RecipientOrAttachment)
		{
			indexOffset = 8;
			streamBytes = new Byte[(props.Count * 16) + indexOffset];
		}
		else
		{
			// Any mode other than TopLevel and RecipientOrAttachment takes the 24-byte header.
			indexOffset = (elemType == ConversionMode.TopLevel) ? 32 : 24;
			streamBytes = new Byte[(props.Count * 16) + indexOffset];

			// Save extra headers.
			var counters = (Margins) props;
			// Needs the collection to be a Margins. Offsets 8, 12, 16 and 20 receive Left, Top,
			// Right and Bottom; ConvertMessage sets Left from Right and Top from Bottom before
			// this runs.
			CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes(counters.GetLeft()), 8);
			CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes(counters.GetTop()), 12);
			CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes(counters.GetRight()), 16);
			CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes(counters.GetBottom()), 20);
		}

		// Add values.
		foreach (TnefProperty row in props)
		{
			// Entries follow in list order, which is why the positional inserts and the merges
			// must happen before this call.
			CompressPropertyTag(row, subJson, streamBytes, indexOffset);
			indexOffset += 16;
		}

		// The stream name comes from the string pool, and the same name is used in every
		// directory.
		subJson.AddStream(StringPool.GetString(-1530327205), streamBytes);
	}
	#endregion

	#region Named properties (PropertyLid) compressing methods

	/// <summary>
	/// NamedPropertyID structure as described in [MS-OXMSG].pdf
	/// </summary>
	private static void CompressNameId(DictionaryNode row, Byte[] streamBytes, Int32 arrayHandle, StorageDirectory storage)
	{
		// Convert Id to stream data.
		CommonUtilities.CopyBytes(streamBytes, BitConverter.GetBytes(row.GetCode()), arrayHandle);

		// Convert union data to stream data.
		CommonUtilities.CopyBytes(streamBytes,
			BitConverter.GetBytes(row.GetStart() << 16 | row.GetEnd() << 1 | (row.IsLeaf() ? 0x01 : 0)),
			arrayHandle + 4);

		// Each entry written above is 8 bytes: the code, then Start << 16 | End << 1 | leaf bit.
		// Start 5, end 3 on a numeric entry gives 0x00050006. Entries without children stop here.
		// Recursive calls pass null storage, so they rely on child nodes having no children of
		// their own.
		if (row.GetChildren() == null) return;

		// Prepare index array.
		arrayHandle = 0;
		// A fresh local array holds the child entries; the caller's array already has this entry's
		// 8 bytes and is left untouched.
		streamBytes = new Byte[row.GetChildren().Count * 8];

		// Add index rows.
		foreach (var indexRow in row.GetChildren().Values)
		{
			CompressNameId(indexRow, streamBytes, arrayHandle, null);
			arrayHandle += 8;
		}

		// Several entries can produce the same stream name, so an existing stream with that name
		// is extended rather than duplicated.
		var valueIdString = row.BuildHeaderString();

		// Search for already added index streams of the same value.
		foreach (ContentPartBase subJson in storage)
		{
			// Only the first stream with a matching name is extended; its old bytes are kept first
			// and the new child entries are appended after them.
			if (subJson.GetName() != valueIdString) continue;

			var storageStream = (MimePartBase) subJson;

			// Combine arrays.
			var newArray = storageStream.GetData();
			var allBytes = new Byte[newArray.Length + streamBytes.Length];

			Buffer.BlockCopy(newArray, 0, allBytes, 0, newArray.Length);
			Buffer.BlockCopy(streamBytes, 0, allBytes, newArray.Length, streamBytes.Length);

			storageStream.SetData(allBytes);
			return;
		}

		// Add new index.
		storage.AddStream(valueIdString, streamBytes);
	}

	/// <summary>
	/// Writes the named-property directory: the GUID stream, the entry stream (CompressNameId adds
	/// the per-name child streams as it goes) and the string buffer. The GUID stream skips the
	/// first two list positions, so 5 GUIDs give (5 - 2) * 16 = 48 bytes.
	/// </summary>
	private static void PopulateProperties(MailMessageContext msg)
	{
		// Save guid list.
		var subJson = msg.GetSignatureInfo().AddDirectory(StringPool.GetString(-1530327160));
		var streamBytes = new Byte[(msg.GetAttachmentIds().Count - 2) * 16];

		for (var index = 0; index < msg.GetAttachmentIds().Count - 2; index++)
		{
			CommonUtilities.CopyBytes(streamBytes,
				msg.GetAttachmentIds()[index + 2].ToByteArray(), index * 16);
		}

		subJson.AddStream(StringPool.GetString(-1530327150), streamBytes);

		// Save name entry id list.
		streamBytes = new Byte[msg.GetMimeEntities().Count * 8];

		for (var index = 0; index < msg.GetMimeEntities().Count; index++)
		{
			CompressNameId(msg.GetMimeEntities()[index], streamBytes, index * 8, subJson);
		}

		subJson.AddStream(StringPool.GetString(-1530327115), streamBytes);
		// The whole string buffer is stored, including the length prefixes and padding written by
		// FindOrCreateNormalProperty.
		subJson.AddStream(StringPool.GetString(-1530327080), msg.GetBuffer().ToArray());
	}
	#endregion

	/// <summary>
	/// Saves message.
	/// </summary>
	public static void ConvertMessage(MailMessageContext msg)
	{
		// Runs before any property is built, so everything below reads the message as prepared
		// here.
		msg.GetMessage().PrepareToSend();

		// Add required properties.
		PopulateMasterProperties(msg);

		// Populate recipients.
		PopulateRecipients(msg.GetMessage().To, RecipientKind.Primary, msg);
		PopulateRecipients(msg.GetMessage().Cc, RecipientKind.Cc, msg);
		PopulateRecipients(msg.GetMessage().Bcc, RecipientKind.Bcc, msg);

		// Left records the next row id after all recipients; PopulateMessage writes it at header
		// offset 8.
		msg.GetHeaders().SetLeft(msg.GetHeaders().GetRight());

		// Add attachments.
		if (msg.GetMessage().MimeEntity.IsEncrypted())
		{
			// An encrypted message becomes a single attachment made from its whole entity, instead
			// of a walk over its parts.
			PopulateEncryptedMessageAttachment(msg);
		}
		else
		{
			PopulateAttachments(msg);
		}

		// Top mirrors Bottom, the final attachment count. MessageFlags is inserted only now, so
		// its HasAttach check sees every attachment.
		msg.GetHeaders().SetTop(msg.GetHeaders().GetBottom());
		msg.GetHeaders().Insert(9, new PropertyTagValue(
			PropertyTag.MessageFlags, PropertyFlags.Readable | PropertyFlags.Writable).SetInt64(GetMessageFlags(msg)));

		// Save named properties.
		PopulateProperties(msg);

		// Preserved properties replace same-id entries after named properties are written and
		// before serialization, so they end up in the final stream.
		MergeAndReplaceAttachmentProperties(
			msg.GetHeaders(),
			msg.GetMessage().GetPreservedProperties(),
			msg,
			msg.GetMessage().GetPreservedEncoding());

		// Compress rows.
		PopulateMessage(msg.GetHeaders(), msg.GetSignatureInfo(), ConversionMode.TopLevel);

		// Recipient rows are written into directories named with a string-pool prefix plus their
		// index.
		for (var i = 0; i < msg.GetEncodedParts().Count; i++)
		{
			PopulateMessage(
				msg.GetEncodedParts()[i],
				msg.GetSignatureInfo().AddDirectory(CommonUtilities.AppendNumber(StringPool.GetString(-1530328018), i)),
				ConversionMode.RecipientOrAttachment);
		}

		// Compress rows.
		for (var i = 0; i < msg.GetDecodedParts().Count; i++)
		{
			// Preserved attachment properties are matched by position: decoded part i merges with
			// Attachments[i], and extra decoded parts are written unmerged.
			if (msg.GetMessage().Attachments.Count > i)
			{
				MergeAndReplaceAttachmentProperties(
					msg.GetDecodedParts()[i],
					msg.GetMessage().Attachments[i].GetPreservedProperties(),
					msg,
					msg.GetMessage().Attachments[i].GetPreservedEncoding());
			}

			PopulateMessage(
				msg.GetDecodedParts()[i],
				msg.GetSignatureInfo().AddDirectory(CommonUtilities.AppendNumber(StringPool.GetString(-1530327883), i)),
				ConversionMode.RecipientOrAttachment);
		}
	}

	/// <summary>
	/// Builds one attachment from a clone of the top entity. A signed-and-encrypted content entity
	/// keeps its raw content with binary transfer encoding and a PKCS7 MIME tag. Anything else is
	/// serialized with only its Content-Type header and named smime.p7m.
	/// </summary>
	private static void PopulateEncryptedMessageAttachment(MailMessageContext msg)
	{
		var entityStream = new MemoryStream();
		try
		{
			var sourceEntity = msg.GetMessage().MimeEntity.Clone();

			var attachment = new PropertyCollection();

			var counters = msg.GetHeaders();
			var attachNumber = counters.GetBottom();
			counters.SetBottom(attachNumber + 1);

			attachment.Add(new PropertyTagValue(PropertyTag.AttachNumber, PropertyFlags.Readable).
				SetInt64(attachNumber));

			attachment.Add(new PropertyTagValue(PropertyTag.AttachMethod, PropertyFlags.Mandatory | PropertyFlags.Readable | PropertyFlags.Writable).
				SetInt64(1L));

			attachment.Add(new PropertyTagValue(PropertyTag.AttachMimeTag, PropertyFlags.Readable | PropertyFlags.Writable).
				SetString(sourceEntity.ContentType.ToString(), msg.GetEncoding()));

			// If SignedAndEncrypted save as binary
			if (sourceEntity.IsSignedAndEncrypted() && sourceEntity is ContentEntity contentEntity)
			{
				// Binary transfer encoding is set before Content is read, so the stored bytes are
				// taken under that encoding.
				contentEntity.SetContentEncoding(TransferEncodingType.Binary, true);
				attachment.Add(new PropertyTagValue(PropertyTag.AttachMimeTag, PropertyFlags.Readable | PropertyFlags.Writable).
					SetString((String) MediaTypes.ApplicationPKCS7Mime, msg.GetEncoding()));

				attachment.Add(new PropertyTagValue(PropertyTag.AttachDataBinary, PropertyFlags.Readable | PropertyFlags.Writable).
					SetBinary(contentEntity.Content));
			}
			else
			{
				// Every header except Content-Type is removed. The index steps back after each
				// removal so the following header is not skipped.
				for (var index = 0; index < sourceEntity.Headers.Count; index++)
				{
					if (sourceEntity.Headers[index].Id != HeaderId.ContentType)
					{
						sourceEntity.Headers.RemoveAt(index);
						index--;
					}
				}

				MimeHelper.WriteMessage(sourceEntity, entityStream, null, false, true);

				attachment.Add(new PropertyTagValue(PropertyTag.AttachFilename, PropertyFlags.Readable | PropertyFlags.Writable).
					SetString("smime.p7m", msg.GetEncoding()));

				attachment.Add(new PropertyTagValue(PropertyTag.AttachLongFilename, PropertyFlags.Readable | PropertyFlags.Writable).
					SetString("smime.p7m", msg.GetEncoding()));

				attachment.Add(new PropertyTagValue(PropertyTag.DisplayName, PropertyFlags.Readable | PropertyFlags.Writable).
					SetString("smime.p7m", msg.GetEncoding()));

				attachment.Add(new PropertyTagValue(PropertyTag.AttachDataBinary, PropertyFlags.Readable | PropertyFlags.Writable).
					SetBinary(entityStream.ToArray()));
			}

			msg.GetDecodedParts().Add(attachment);
		}
		finally
		{
			// Disposed in finally, so the stream is released even when cloning or writing throws.
			entityStream.Dispose();
		}
	}

	/// <summary>
	/// Builds an entry id from a fixed byte prefix followed by the UTF-16LE display name, address
	/// type and address, each ending in two zero bytes. "a@b" adds 6 bytes plus 2 for its
	/// terminator. Callers pass the address when the display name is null, because encoding a null
	/// string throws.
	/// </summary>
	public static Byte[] BuildEntryId(String displayName, String emailAddress, String addressType)
	{
		var stream = new MemoryStream();

		var buf = new Byte[]
		{
			0, 0, 0, 0, 129, 43, 31, 164, 190, 163, 16, 25, 157, 110, 0, 221, 1,
			15, 84, 2, 0, 0, 0, 128
		};

		var nullBuffer = new Byte[] { 0, 0 };

		// Convert strings to bytes.
		var displayNameBytes = Encoding.Unicode.GetBytes(displayName);
		var addressTypeBytes = Encoding.Unicode.GetBytes(addressType);
		var addressBytes = Encoding.Unicode.GetBytes(emailAddress);

		// Write type.
		stream.Write(buf, 0, buf.Length);

		// Write display name.
		stream.Write(displayNameBytes, 0, displayNameBytes.Length);
		stream.Write(nullBuffer, 0, nullBuffer.Length);

		// Write address type.
		stream.Write(addressTypeBytes, 0, addressTypeBytes.Length);
		stream.Write(nullBuffer, 0, nullBuffer.Length);

		// Write address.
		stream.Write(addressBytes, 0, addressBytes.Length);
		stream.Write(nullBuffer, 0, nullBuffer.Length);

		return stream.ToArray();
	}

	/// <summary>
	/// Replaces properties with the preserved ones, re-encoding string values when the encodings differ.
	/// </summary>
	private static void MergeAndReplaceAttachmentProperties(PropertyCollection newList, PropertyCollection oldList, MailMessageContext msg, Encoding messageEncoding)
	{
		// For each preserved property, the first existing entry with the same id is removed and
		// the preserved one is appended. Replaced properties therefore move to the end of the
		// list, and only one duplicate is removed per id.
		foreach (var newProperty in oldList)
		{
			var oldProperty = newList.FirstOrDefault(x => x.GetId() == newProperty.GetId());
			if (oldProperty != null)
			{
				newList.Remove(oldProperty);
			}

			// Encodings are compared by reference. When they differ, the string is decoded with
			// the preserved encoding and stored again under the context encoding.
			if (newProperty.GetValueType() == PropertyDataType.String && (Object) msg.GetEncoding() != (Object) messageEncoding)
			{
				newProperty.SetString(newProperty.GetString(messageEncoding), msg.GetEncoding());
			}

			newList.Add(newProperty);
		}
	}
}
