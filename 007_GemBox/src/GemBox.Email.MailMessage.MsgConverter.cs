/*
 * Converts a storage tree of property streams into a GemBox MailMessage. ConvertToMailMessage
 * drives the work: it detects text encodings, loads the named-property mapping, checks the message
 * class and reads the top-level properties. It then builds the message either from transport
 * headers or from sender and recipient properties. Finally it applies subject, dates, ids, body
 * and attachments, or swaps the whole message for one built from a single attachment. A
 * ContentParseState carries the encoding, candidate encodings, mapping, a counter and flags
 * through every helper, so DetectEncodings and ReadNamedPropertyMapping must run before any
 * ReadProperties call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Holds no mutable state of its own; everything for one conversion lives in the ContentParseState
/// passed in, and the static arrays are only read.
/// </summary>
internal static class MsgConverter
{
	/// <summary>
	/// Stripped from both ends of an id before it is rewrapped, so " &lt;abc&gt; " and "abc" end up
	/// in the same wrapped form.
	/// </summary>
	private static readonly char[] TrimChars = new char[]
	{
		' ',
		'\t',
		'\r',
		'\n',
		'<',
		'>'
	};

	/// <summary>
	/// Tried in this order by ResolveSender; the first tag whose string parses as a MailAddress
	/// wins, so a sender tag beats the sent-representing tag of the same kind.
	/// </summary>
	private static readonly GemBox.Email.Msg.Properties.PropertyTag[] SenderAddressTags = new GemBox.Email.Msg.Properties.PropertyTag[]
	{
		GemBox.Email.Msg.Properties.PropertyTag.SenderEmailAddress,
		GemBox.Email.Msg.Properties.PropertyTag.SentRepresentingEmailAddress,
		GemBox.Email.Msg.Properties.PropertyTag.SenderSmtpAddress,
		GemBox.Email.Msg.Properties.PropertyTag.SentRepresentingSmtpAddress,
		GemBox.Email.Msg.Properties.PropertyTag.SenderSmtpAddressAlternate
	};

	/// <summary>
	/// Named-property fallback, tried only after every tag-based address lookup has failed, in both
	/// ResolveSender and GetSenderAddress.
	/// </summary>
	private static readonly GemBox.Email.Msg.Properties.PropertyLid[] SenderAddressLids = new GemBox.Email.Msg.Properties.PropertyLid[]
	{
		GemBox.Email.Msg.Properties.PropertyLid.InternetAccountName
	};

	/// <summary>
	/// ResolveSender takes the first non-empty value, so SenderName beats SentRepresentingName.
	/// </summary>
	private static readonly GemBox.Email.Msg.Properties.PropertyTag[] SenderNameTags = new GemBox.Email.Msg.Properties.PropertyTag[]
	{
		GemBox.Email.Msg.Properties.PropertyTag.SenderName,
		GemBox.Email.Msg.Properties.PropertyTag.SentRepresentingName
	};

	/// <summary>
	/// Preference order for a recipient's address in GetRecipientAddress.
	/// </summary>
	private static readonly GemBox.Email.Msg.Properties.PropertyTag[] RecipientAddressTags = new GemBox.Email.Msg.Properties.PropertyTag[]
	{
		GemBox.Email.Msg.Properties.PropertyTag.EmailAddress,
		GemBox.Email.Msg.Properties.PropertyTag.SmtpAddress
	};

	/// <summary>
	/// Only source of a recipient's display name; with no name and no parseable address,
	/// CreatePlaceholderAddress returns null and AddRecipients skips the recipient.
	/// </summary>
	private static readonly GemBox.Email.Msg.Properties.PropertyTag[] RecipientNameTags = new GemBox.Email.Msg.Properties.PropertyTag[]
	{
		GemBox.Email.Msg.Properties.PropertyTag.DisplayName
	};

	/// <summary>
	/// Trims whitespace and angle brackets, then wraps a non-empty result between two fixed pool
	/// strings; an id that trims to empty comes back empty rather than as an empty wrapper. Used
	/// for Message-ID, In-Reply-To, Content-ID and each References entry.
	/// </summary>
	private static string FormatMessageId(string value)
	{
		value = value.Trim(MsgConverter.TrimChars);
		bool flag = !string.IsNullOrEmpty(value);
		string result;
		if (flag)
		{
			result = StringPool.GetString(-1530327221) + value + StringPool.GetString(-1530327229);
		}
		else
		{
			result = value;
		}
		return result;
	}

	/// <summary>
	/// Splits on single spaces only. Two adjacent spaces therefore yield an empty piece, which
	/// FormatMessageId keeps empty, leaving an empty slot in the joined result. Tabs and line
	/// breaks are not split points; they are only trimmed from the ends of each piece.
	/// </summary>
	private static string FormatReferences(string value)
	{
		string[] ids = value.Split(new char[]
		{
			' '
		});
		for (int index = 0; index < ids.Length; index++)
		{
			ids[index] = MsgConverter.FormatMessageId(ids[index]);
		}
		return string.Join(StringPool.GetString(-1530272190), ids);
	}

	/// <summary>
	/// Lazily yields direct child directories whose dgc() value starts with prefix (ordinal,
	/// case-sensitive); streams and deeper levels are skipped. Each enumeration walks storage again
	/// from the start.
	/// </summary>
	private static IEnumerable<StorageDirectory> GetStorages(StorageDirectory storage, string prefix)
	{
		foreach (ContentPartBase part in storage)
		{
			bool flag = (object)part is StorageDirectory && part.dgc().StartsWith(prefix, StringComparison.Ordinal);
			if (flag)
			{
				yield return (StorageDirectory)(object)part;
			}
		}
	}

	/// <summary>
	/// Returns the length of the fixed header that precedes the 16-byte property entries. The zero
	/// mode gives 24 only when the rest is a whole number of entries, else 32; every other mode
	/// gives 24. Example in the zero mode: 56 bytes gives 56-24=32, divisible by 16, so 24; 64
	/// bytes gives 40, remainder 8, so 32.
	/// </summary>
	private static int GetHeaderSize(byte[] data, ConversionMode mode)
	{
		bool flag = mode == default(ConversionMode) && data.Length >= 24 && (data.Length - 24) % 16 == 0;
		if (flag)
		{
			return 24;
		}
		bool flag2 = mode != default(ConversionMode);
		int result;
		if (flag2)
		{
			result = 24;
		}
		else
		{
			result = 32;
		}
		return result;
	}

	/// <summary>
	/// Scans the parent's property entries for three tags and records encoding hints in state: a
	/// flag bit that forces UTF-16, an explicit code page, and a locale id whose ANSI code page
	/// becomes a candidate. Candidates are kept in stream order.
	/// </summary>
	private static void DetectEncodings(ContentParseState state, ConversionMode mode)
	{
		byte[] data = ((MimePartBase)(object)state.GetParent()[StringPool.GetString(-1530327205)]).GetData();
		for (int offset = MsgConverter.GetHeaderSize(data, mode); offset < data.Length; offset += 16)
		{
			// Each entry is 16 bytes: a 4-byte tag, 4 bytes of flags, then an 8-byte value whose
			// first 4 bytes are read at offset + 8.
			int tag = BitConverter.ToInt32(data, offset);
			switch (tag)
			{
				case 873267203:
					// A set 262144 bit selects Encoding.Unicode, and the fallback after the loop
					// is then skipped.
					if ((BitConverter.ToUInt32(data, offset + 8) & 262144u) != 0u)
					{
						state.SetEncoding(Encoding.Unicode);
					}
					break;
				case 1073545219:
					int codePage = BitConverter.ToInt32(data, offset + 8);
					state.GetEncodings().Add(Encoding.GetEncoding(codePage));
					break;
				case 1072758787:
					// FindByLcid returning null for an unknown locale id adds no candidate.
					CultureInfo cultureInfo = CultureLookup.FindByLcid(BitConverter.ToInt32(data, offset + 8));
					if (cultureInfo != null)
					{
						state.GetEncodings().Add(Encoding.GetEncoding(cultureInfo.TextInfo.ANSICodePage));
					}
					break;
			}
		}
		// Without the UTF-16 bit the first candidate becomes the encoding. With no hints at all,
		// Encoding.Default is used and the state is marked inactive, which later keeps
		// header-derived subject and sender objects over property values.
		bool flag = state.GetEncoding() == null;
		if (flag)
		{
			bool flag2 = state.GetEncodings().Count > 0;
			if (flag2)
			{
				state.SetEncoding(state.GetEncodings()[0]);
			}
			else
			{
				state.SetEncoding(Encoding.Default);
				state.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Finds the first entry whose property id (top 16 bits of the tag) is 26 and tests its string
	/// against a fixed pool string. It tries the current encoding first, then each candidate in
	/// order. A match stores the string as the state content type, and a matching candidate also
	/// becomes the state encoding. Only that first id-26 entry is examined; no match, no such entry
	/// or any exception all give false.
	/// </summary>
	private static bool TryReadMessageClass(StorageDirectory storage, ContentParseState state, ConversionMode mode)
	{
		try
		{
			byte[] data = ((MimePartBase)(object)storage[StringPool.GetString(-1530327205)]).GetData();
			int offset = MsgConverter.GetHeaderSize(data, mode);
			while (offset < data.Length)
			{
				bool flag = BitConverter.ToInt32(data, offset) >> 16 == 26;
				if (flag)
				{
					TnefProperty property = MsgConverter.ReadProperty(data, offset, storage, state);
					string value = property.GetString(state.GetEncoding());
					bool flag2 = value.Contains(StringPool.GetString(-1530327175));
					if (flag2)
					{
						state.SetContentType(value);
						return true;
					}
					// Lets a class string that only decodes correctly under a hinted code page
					// still match, replacing the encoding picked by DetectEncodings.
					foreach (Encoding encoding in state.GetEncodings())
					{
						value = property.GetString(encoding);
						bool flag3 = value.Contains(StringPool.GetString(-1530327175));
						if (flag3)
						{
							state.SetContentType(value);
							state.SetEncoding(encoding);
							return true;
						}
					}
					return false;
				}
				offset += 16;
			}
		}
		catch
		{
		}
		return false;
	}

	/// <summary>
	/// Decodes one 8-byte mapping entry: a 4-byte code, then an info word split into its high 16
	/// bits, bits 1 to 15, and bit 0. For info 0x00050003 that gives 5, 1 and true. A non-leaf node
	/// read with a storage gets children from the stream named by BuildHeaderString(); children are
	/// read with a null storage, so recursion stops one level down.
	/// </summary>
	private static DictionaryNode ReadDictionaryNode(byte[] data, int offset, StorageDirectory storage)
	{
		int code = BitConverter.ToInt32(data, offset);
		int info = BitConverter.ToInt32(data, offset + 4);
		DictionaryNode node = new DictionaryNode(code, (ushort)(info >> 16), (ushort)((info & 65534) >> 1), (info & 1) != 0);
		bool flag = storage == null || node.IsLeaf();
		if (flag)
		{
			return node;
		}
		// Set before the stream lookup, so such a node always has a non-null, possibly empty,
		// children dictionary, which ReadProperty indexes without a null check.
		node.SetChildren(new Dictionary<int, DictionaryNode>());
		byte[] childData = ((MimePartBase)(object)storage[node.BuildHeaderString()])?.GetData();
		bool flag2 = childData != null;
		if (flag2)
		{
			int childOffset = 0;
			while (childOffset < childData.Length)
			{
				DictionaryNode child = MsgConverter.ReadDictionaryNode(childData, childOffset, null);
				// Children are keyed by code; a repeated code keeps the later entry.
				node.GetChildren()[child.GetCode()] = child;
				childOffset += 8;
			}
		}
		return node;
	}

	/// <summary>
	/// Loads the named-property mapping from a child directory of the parent into state. It builds
	/// a GUID list seeded with two fixed set ids followed by the GUID stream in 16-byte steps. It
	/// also reads the 8-byte mapping entries, whose position equals property id minus 32768, and
	/// the raw string stream that leaf entries point into. If the directory is missing, only the
	/// GUID list is set here.
	/// </summary>
	private static void ReadNamedPropertyMapping(ContentParseState state)
	{
		state.SetContentIds(new List<Guid>
		{
			PropertySetIds.dcg,
			PropertySetIds.dch
		});
		StorageDirectory storage = (StorageDirectory)(object)state.GetParent()[StringPool.GetString(-1530327160)];
		bool flag = storage == null;
		if (!flag)
		{
			byte[] data = ((MimePartBase)(object)storage[StringPool.GetString(-1530327150)]).GetData();
			int num = 0;
			byte[] array = new byte[16];
			while (num < data.Length)
			{
				Buffer.BlockCopy(data, num, array, 0, 16);
				state.GetContentIds().Add(new Guid(array));
				num += 16;
			}
			data = ((MimePartBase)(object)storage[StringPool.GetString(-1530327115)]).GetData();
			state.SetHeaders(new List<DictionaryNode>());
			int i = 0;
			while (i < data.Length)
			{
				// Entry i, at byte 8*i, answers property id 32768 + i in ReadProperty, so the
				// order must be kept.
				state.GetHeaders().Add(MsgConverter.ReadDictionaryNode(data, i, storage));
				i += 8;
			}
			state.SetData(((MimePartBase)(object)storage[StringPool.GetString(-1530327080)]).GetData());
		}
	}

	/// <summary>
	/// Serialises an attachment sub-storage to bytes. When the sub-storage holds a message, its
	/// property header is first widened from 24 to 32 bytes. The parent's mapping streams are then
	/// copied into it so the bytes can be read as a standalone message. The state is flagged
	/// complete, which GetAttachmentData reads to type the attachment as Outlook content.
	/// </summary>
	private static byte[] GetEmbeddedMessageData(StorageDirectory storage, ContentParseState state)
	{
		// Uses the outer state, so a match also overwrites the state content type and may switch
		// its encoding.
		bool flag = MsgConverter.TryReadMessageClass(storage, state, ConversionMode.EmbeddedMessage);
		if (flag)
		{
			MimePartBase propertiesStream = (MimePartBase)(object)storage[StringPool.GetString(-1530327205)];
			byte[] array = propertiesStream.GetData();
			// Example: a 56-byte stream becomes 64 bytes. Bytes 0-23 are kept, 24-31 stay zero,
			// and the 32 entry bytes move to 32-63. In the zero mode GetHeaderSize then returns
			// 32, since 64-24 leaves remainder 8.
			byte[] array2 = new byte[array.Length + 8];
			Buffer.BlockCopy(array, 0, array2, 0, 24);
			Buffer.BlockCopy(array, 24, array2, 32, array.Length - 24);
			propertiesStream.SetData(array2);
			StorageDirectory mapping = storage.AddDirectory(StringPool.GetString(-1530327160));
			// Only streams of the parent's mapping directory are copied, under their own names;
			// subdirectories are skipped.
			foreach (object obj in (StorageDirectory)(object)state.GetParent()[StringPool.GetString(-1530327160)])
			{
				MimePartBase part = obj as MimePartBase;
				bool flag2 = part != null;
				if (flag2)
				{
					mapping.AddStream(part.dgc(), part.GetData());
				}
			}
			state.SetComplete(true);
		}
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// Runs whether or not the class matched, so non-message sub-storages still produce
			// bytes.
			storage.SaveToStream(memoryStream);
			result = memoryStream.ToArray();
		}
		return result;
	}

	/// <summary>
	/// Fixed-size types take their 8 value bytes inline; the offset passed in already points past
	/// tag and flags. Every other type is read from the child named streamName. A stream gives its
	/// bytes, a directory is serialised through GetEmbeddedMessageData, and a missing child leaves
	/// the value null.
	/// </summary>
	private static void LoadPropertyValue(TnefProperty property, byte[] data, int offset, StorageDirectory storage, string streamName, ContentParseState state)
	{
		bool condition = property.HasFixedSize();
		if (condition)
		{
			property.SetBytes(CommonUtilities.SubArray(data, offset, 8));
			return;
		}
		ContentPartBase part = storage[streamName];
		byte[] array;
		if (part != null)
		{
			MimePartBase stream = (object)part as MimePartBase;
			array = (stream != null) ? stream.GetData() : MsgConverter.GetEmbeddedMessageData((StorageDirectory)(object)part, state);
		}
		else
		{
			array = null;
		}
		property.SetBytes(array);
	}

	/// <summary>
	/// Builds one property from the 16-byte entry at offset; the tag's high 16 bits are the id and
	/// its low 16 bits the data type. Ids below 32768 are plain tags whose value stream name comes
	/// from the full tag. Higher ids are resolved through the mapping in state: a non-leaf node
	/// gives a numeric named property, a leaf gives a string-named one.
	/// </summary>
	private static TnefProperty ReadProperty(byte[] data, int offset, StorageDirectory storage, ContentParseState state)
	{
		int tag = BitConverter.ToInt32(data, offset);
		ushort id = (ushort)(tag >> 16);
		PropertyDataType type = (PropertyDataType)((ushort)tag);
		PropertyFlags flags = (PropertyFlags)BitConverter.ToInt32(data, offset + 4);
		TnefProperty property = null;
		string streamName = null;
		// Example: tag 0x0042001E gives id 0x0042 and type 0x001E, a plain tag.
		bool flag = id < 32768;
		if (flag)
		{
			property = new PropertyTagValue((GemBox.Email.Msg.Properties.PropertyTag)((int)id), type, flags);
			streamName = CommonUtilities.AppendNumber(StringPool.GetString(-1530327069), tag);
		}
		else
		{
			bool flag2 = state.GetHeaders() != null;
			if (!flag2)
			{
				// Without mapping entries a named id cannot be resolved and null is returned;
				// ReadProperties drops nulls.
				return property;
			}
			// Example: id 0x8003 selects mapping entry 3.
			DictionaryNode node = state.GetHeaders()[(int)(id - 32768)];
			bool flag3 = !node.IsLeaf();
			if (flag3)
			{
				property = new NamedMsgProperty((GemBox.Email.Msg.Properties.PropertyLid)(uint)node.GetCode(), type, flags);
				bool flag4 = node.GetChildren().ContainsKey(node.GetCode());
				if (flag4)
				{
					// The stream name uses the child's start plus 32768 as the high 16 bits and
					// the value type as the low 16 bits. If no child shares the node's code,
					// streamName stays null.
					streamName = CommonUtilities.AppendNumber(StringPool.GetString(-1530327069), (node.GetChildren()[node.GetCode()].GetStart() + 32768) << 16 | (int)(ushort)property.GetValueType());
				}
			}
			else
			{
				// Here the code is a byte offset into the string stream: a 4-byte byte count, then
				// that many bytes of UTF-16 name. With code 16, the count is read from bytes 16-19
				// and the name starts at byte 20.
				int length = BitConverter.ToInt32(state.GetData(), node.GetCode());
				string name = Encoding.Unicode.GetString(state.GetData(), node.GetCode() + 4, length);
				property = new NamedValue(id, type, flags, name);
				streamName = CommonUtilities.AppendNumber(StringPool.GetString(-1530327069), tag);
			}
		}
		MsgConverter.LoadPropertyValue(property, data, offset + 8, storage, streamName, state);
		return property;
	}

	/// <summary>
	/// Reads every 16-byte entry of a storage's property stream. Recipient and attachment storages
	/// have an 8-byte header and get a plain collection. Other modes get a Margins filled from the
	/// four ints at bytes 8 to 23, and a header size from GetHeaderSize. A storage without a
	/// property stream yields an empty plain collection.
	/// </summary>
	private static PropertyCollection ReadProperties(StorageDirectory storage, ContentParseState state, ConversionMode mode)
	{
		byte[] data = ((MimePartBase)(object)storage[StringPool.GetString(-1530327205)])?.GetData();
		bool flag = data == null;
		if (flag)
		{
			return new PropertyCollection();
		}
		int offset;
		PropertyCollection properties;
		bool flag2 = mode == ConversionMode.RecipientOrAttachment;
		if (flag2)
		{
			properties = new PropertyCollection();
			offset = 8;
		}
		else
		{
			Margins header = new Margins();
			header.SetLeft(BitConverter.ToInt32(data, 8));
			header.SetTop(BitConverter.ToInt32(data, 12));
			header.SetRight(BitConverter.ToInt32(data, 16));
			header.SetBottom(BitConverter.ToInt32(data, 20));
			properties = header;
			offset = MsgConverter.GetHeaderSize(data, mode);
		}
		// Entries are read in stream order. Stream-held values, including embedded messages, are
		// loaded during the read, which can change state through GetEmbeddedMessageData.
		while (offset < data.Length)
		{
			TnefProperty property = MsgConverter.ReadProperty(data, offset, storage, state);
			bool flag3 = property != null;
			if (flag3)
			{
				properties.Add(property);
			}
			offset += 16;
		}
		return properties;
	}

	/// <summary>
	/// Returns the first value, in tag order, that TryInvoke reports it could turn into a
	/// MailAddress; missing or unparseable values fall through to the next tag. address is null on
	/// failure.
	/// </summary>
	private static bool TryGetAddress(PropertyCollection properties, IEnumerable<GemBox.Email.Msg.Properties.PropertyTag> tags, ContentParseState state, out GemBox.Email.MailAddress address)
	{
		foreach (GemBox.Email.Msg.Properties.PropertyTag tag in tags)
		{
			string value;
			bool flag = properties.TryGetString(tag, state.GetEncoding(), out value);
			if (flag)
			{
				bool flag2 = CommonUtilities.TryInvoke<GemBox.Email.MailAddress>(() => new GemBox.Email.MailAddress(value), out address);
				if (flag2)
				{
					return true;
				}
			}
		}
		address = null;
		return false;
	}

	/// <summary>
	/// Same search as the tag overload, over named-property lids.
	/// </summary>
	private static bool TryGetAddress(PropertyCollection properties, IEnumerable<GemBox.Email.Msg.Properties.PropertyLid> lids, ContentParseState state, out GemBox.Email.MailAddress address)
	{
		foreach (GemBox.Email.Msg.Properties.PropertyLid lid in lids)
		{
			string value;
			bool flag = properties.TryGetString(lid, state.GetEncoding(), out value);
			if (flag)
			{
				bool flag2 = CommonUtilities.TryInvoke<GemBox.Email.MailAddress>(() => new GemBox.Email.MailAddress(value), out address);
				if (flag2)
				{
					return true;
				}
			}
		}
		address = null;
		return false;
	}

	/// <summary>
	/// Returns the first non-empty string in tag order, or null, so an empty earlier value does not
	/// hide a later one.
	/// </summary>
	private static string GetFirstString(PropertyCollection properties, IEnumerable<GemBox.Email.Msg.Properties.PropertyTag> tags, ContentParseState state)
	{
		foreach (GemBox.Email.Msg.Properties.PropertyTag tag in tags)
		{
			string value;
			bool flag = properties.TryGetString(tag, state.GetEncoding(), out value);
			if (flag && !string.IsNullOrEmpty(value))
			{
				return value;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a generated address for a name that has no parseable address. Each call with a
	/// non-empty name increments the state depth counter and formats it into a fixed pool format
	/// using the invariant culture. If the counter is 0, the first call uses 1 and the next uses 2,
	/// keeping addresses distinct within one state. An empty name returns null and leaves the
	/// counter unchanged.
	/// </summary>
	private static GemBox.Email.MailAddress CreatePlaceholderAddress(ContentParseState state, string displayName)
	{
		bool flag = string.IsNullOrEmpty(displayName);
		GemBox.Email.MailAddress result;
		if (flag)
		{
			result = null;
		}
		else
		{
			CultureInfo invariantCulture = CultureInfo.InvariantCulture;
			string format = StringPool.GetString(-1530328050);
			int depth = state.GetDepth() + 1;
			state.SetDepth(depth);
			result = new GemBox.Email.MailAddress(string.Format(invariantCulture, format, depth), displayName);
		}
		return result;
	}

	/// <summary>
	/// Yields no generated address, only null, so in ConvertToMailMessage From falls back to the
	/// sender lookup.
	/// </summary>
	private static GemBox.Email.MailAddress GetSentRepresentingAddress(PropertyCollection properties, ContentParseState state)
	{
		string text = MsgConverter.GetFirstString(properties, new GemBox.Email.Msg.Properties.PropertyTag[]
		{
			GemBox.Email.Msg.Properties.PropertyTag.SentRepresentingName
		}, state);
		GemBox.Email.MailAddress mailAddress;
		bool flag = MsgConverter.TryGetAddress(properties, new GemBox.Email.Msg.Properties.PropertyTag[]
		{
			GemBox.Email.Msg.Properties.PropertyTag.SentRepresentingEmailAddress,
			GemBox.Email.Msg.Properties.PropertyTag.SentRepresentingSmtpAddress
		}, state, out mailAddress);
		GemBox.Email.MailAddress result;
		if (flag)
		{
			// The name replaces any display name parsed from the address string, even when the
			// name is null.
			mailAddress.DisplayName = text;
			result = mailAddress;
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Tries the sender email and SMTP tags, then the InternetAccountName lid. Only after both fail
	/// does it use a generated address from SenderName, which is null when the name is empty.
	/// </summary>
	private static GemBox.Email.MailAddress GetSenderAddress(PropertyCollection properties, ContentParseState state)
	{
		string text = MsgConverter.GetFirstString(properties, new GemBox.Email.Msg.Properties.PropertyTag[]
		{
			GemBox.Email.Msg.Properties.PropertyTag.SenderName
		}, state);
		GemBox.Email.MailAddress mailAddress;
		bool flag = MsgConverter.TryGetAddress(properties, new GemBox.Email.Msg.Properties.PropertyTag[]
		{
			GemBox.Email.Msg.Properties.PropertyTag.SenderEmailAddress,
			GemBox.Email.Msg.Properties.PropertyTag.SenderSmtpAddress,
			GemBox.Email.Msg.Properties.PropertyTag.SenderSmtpAddressAlternate
		}, state, out mailAddress);
		bool flag2 = !flag && !MsgConverter.TryGetAddress(properties, MsgConverter.SenderAddressLids, state, out mailAddress);
		GemBox.Email.MailAddress result;
		if (flag2)
		{
			result = MsgConverter.CreatePlaceholderAddress(state, text);
		}
		else
		{
			mailAddress.DisplayName = text;
			result = mailAddress;
		}
		return result;
	}

	/// <summary>
	/// Chooses Sender for a message built from transport headers, preferring a parseable property
	/// address. If the state is inactive and that address equals the header Sender or first From,
	/// the existing header object is returned so its display name is kept. Without a property
	/// address it falls back to the header Sender, then the first From, then a generated address.
	/// </summary>
	private static GemBox.Email.MailAddress ResolveSender(GemBox.Email.MailMessage message, PropertyCollection properties, ContentParseState state)
	{
		string text = MsgConverter.GetFirstString(properties, MsgConverter.SenderNameTags, state);
		GemBox.Email.MailAddress mailAddress;
		bool flag = MsgConverter.TryGetAddress(properties, MsgConverter.SenderAddressTags, state, out mailAddress) || MsgConverter.TryGetAddress(properties, MsgConverter.SenderAddressLids, state, out mailAddress);
		GemBox.Email.MailAddress result;
		if (flag)
		{
			mailAddress.DisplayName = text;
			bool flag2 = !state.IsActive();
			if (flag2)
			{
				bool flag3 = message?.Sender?.Address == mailAddress.Address;
				if (flag3)
				{
					return message.Sender;
				}
				bool flag4 = message?.From.Count > 0;
				if (flag4)
				{
					bool flag5 = message?.From[0].Address == mailAddress.Address;
					if (flag5)
					{
						return message.From[0];
					}
				}
			}
			result = mailAddress;
		}
		else
		{
			// The lifted comparison on From.Count is false for a null message, which then goes to
			// the generated address.
			bool flag6 = message?.Sender != null || message?.From.Count > 0;
			if (flag6)
			{
				result = message.Sender ?? message.From[0];
			}
			else
			{
				result = MsgConverter.CreatePlaceholderAddress(state, text);
			}
		}
		return result;
	}

	private static GemBox.Email.MailAddress GetRecipientAddress(PropertyCollection properties, ContentParseState state)
	{
		string text = MsgConverter.GetFirstString(properties, MsgConverter.RecipientNameTags, state);
		GemBox.Email.MailAddress mailAddress;
		bool flag = MsgConverter.TryGetAddress(properties, MsgConverter.RecipientAddressTags, state, out mailAddress);
		GemBox.Email.MailAddress result;
		if (flag)
		{
			mailAddress.DisplayName = text;
			result = mailAddress;
		}
		else
		{
			result = MsgConverter.CreatePlaceholderAddress(state, text);
		}
		return result;
	}

	/// <summary>
	/// Reads each recipient sub-storage and files its address by RecipientType: Cc and Bcc go to
	/// their lists, and any other value or a missing type goes to To. With skipExisting, an address
	/// the target list already Contains is not added again; the transport-header path passes true
	/// because the parsed headers may already hold recipients.
	/// </summary>
	private static void AddRecipients(GemBox.Email.MailMessage message, ContentParseState state, bool skipExisting)
	{
		foreach (StorageDirectory storage in MsgConverter.GetStorages(state.GetParent(), StringPool.GetString(-1530328018)))
		{
			PropertyCollection properties = MsgConverter.ReadProperties(storage, state, ConversionMode.RecipientOrAttachment);
			GemBox.Email.MailAddress mailAddress = MsgConverter.GetRecipientAddress(properties, state);
			bool flag = mailAddress != null;
			if (flag)
			{
				PropertyTagValue recipientType;
				bool flag2 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.RecipientType, out recipientType);
				if (flag2)
				{
					switch ((RecipientKind)(int)recipientType.GetInt64())
					{
						case RecipientKind.Cc:
							if (!skipExisting || !message.Cc.Contains(mailAddress))
							{
								message.Cc.Add(new GemBox.Email.MailAddress[]
								{
									mailAddress
								});
							}
							break;
						case RecipientKind.Bcc:
							if (!skipExisting || !message.Bcc.Contains(mailAddress))
							{
								message.Bcc.Add(new GemBox.Email.MailAddress[]
								{
									mailAddress
								});
							}
							break;
						default:
							if (!skipExisting || !message.To.Contains(mailAddress))
							{
								message.To.Add(new GemBox.Email.MailAddress[]
								{
									mailAddress
								});
							}
							break;
					}
				}
				else
				{
					bool flag3 = !skipExisting || !message.To.Contains(mailAddress);
					if (flag3)
					{
						message.To.Add(new GemBox.Email.MailAddress[]
						{
							mailAddress
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Drops the first 45 characters when the text starts with a fixed pool prefix, compared
	/// case-insensitively, then parses the headers. Any Content-Type whose top-level type equals
	/// that of multipart/alternative makes the root a MultipartEntity. That covers every multipart
	/// subtype. Otherwise the root is a ContentEntity with no body bytes.
	/// </summary>
	private static GemBox.Email.MailMessage CreateFromTransportHeaders(string headers)
	{
		bool flag = headers.StartsWith(StringPool.GetString(-1530328015), StringComparison.OrdinalIgnoreCase);
		if (flag)
		{
			headers = headers.Substring(45);
		}
		GemBox.Email.Mime.HeaderCollection headerCollection;
		using (DisposableBase reader = new StringCharReader(headers))
		{
			headerCollection = MimeHelper.ReadHeaders(reader, true);
		}
		bool isAlternative = false;
		foreach (GemBox.Email.Mime.Header header in headerCollection)
		{
			bool flag2 = header.Id == GemBox.Email.Mime.HeaderId.ContentType;
			if (flag2)
			{
				bool flag3 = ((ContentTypeHeader)(object)header.hmu()).GetMediaType().TopLevelType == GemBox.Email.Mime.MediaTypes.MultipartAlternative.TopLevelType;
				if (flag3)
				{
					isAlternative = true;
				}
			}
		}
		GemBox.Email.Mime.Entity entity;
		if (!isAlternative)
		{
			entity = new GemBox.Email.Mime.ContentEntity((IList<GemBox.Email.Mime.Header>)headerCollection, (byte[])null);
		}
		else
		{
			entity = new GemBox.Email.Mime.MultipartEntity((IList<GemBox.Email.Mime.Header>)headerCollection);
		}
		return new GemBox.Email.MailMessage(entity);
	}

	private static void ApplyMessageProperties(GemBox.Email.MailMessage message, PropertyCollection properties, ContentParseState state)
	{
		PropertyTagValue value;
		// Subject is replaced only when the state is active or the current subject is empty.
		// Subject is used first; otherwise NormalizedSubject is used, with SubjectPrefix in front
		// when present.
		bool flag = state.IsActive() || string.IsNullOrEmpty(message.Subject);
		if (flag)
		{
			bool flag2 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.Subject, out value);
			if (flag2)
			{
				message.Subject = value.GetString(state.GetEncoding());
			}
			else
			{
				bool flag3 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.NormalizedSubject, out value);
				if (flag3)
				{
					string text = value.GetString(state.GetEncoding());
					bool flag4 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.SubjectPrefix, out value);
					if (flag4)
					{
						text = value.GetString(state.GetEncoding()) + text;
					}
					message.Subject = text;
				}
			}
		}
		// Date is filled only while it is still the default value, trying delivery time, then
		// submit time, then creation time.
		bool flag5 = message.Date == default(DateTime);
		if (flag5)
		{
			bool flag6 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.MessageDeliveryTime, out value);
			if (flag6)
			{
				message.Date = value.GetDateTime();
			}
			else
			{
				bool flag7 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.ClientSubmitTime, out value);
				if (flag7)
				{
					message.Date = value.GetDateTime();
				}
				else
				{
					bool flag8 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.CreationTime, out value);
					if (flag8)
					{
						message.Date = value.GetDateTime();
					}
				}
			}
		}
		// Message ids are normalised by FormatMessageId and References entry by entry by
		// FormatReferences before hne sets them.
		bool flag9 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.InternetMessageId, out value);
		if (flag9)
		{
			message.MimeEntity.Headers.hne(GemBox.Email.Mime.HeaderId.MessageId, MsgConverter.FormatMessageId(value.GetString(state.GetEncoding())));
		}
		bool flag10 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.InReplyToId, out value);
		if (flag10)
		{
			message.MimeEntity.Headers.hne(GemBox.Email.Mime.HeaderId.InReplyTo, MsgConverter.FormatMessageId(value.GetString(state.GetEncoding())));
		}
		bool flag11 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.InternetReferences, out value);
		if (flag11)
		{
			message.MimeEntity.Headers.hne(GemBox.Email.Mime.HeaderId.References, MsgConverter.FormatReferences(value.GetString(state.GetEncoding())));
		}
		bool flag12 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.ConversationIndex, out value);
		if (flag12)
		{
			// ConversationIndex bytes are parsed and handed to hhh.
			message.hhh(CommonUtilities.ParseConversationIndex(value.GetBytes()));
		}
	}

	/// <summary>
	/// HTML and RTF decoding use InternetCodepage when present, else the state encoding; the plain
	/// Body always uses the state encoding.
	/// </summary>
	private static void ApplyBody(GemBox.Email.MailMessage message, PropertyCollection properties, ContentParseState state)
	{
		PropertyTagValue value;
		Encoding encoding;
		bool flag = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.InternetCodepage, out value);
		if (flag)
		{
			encoding = Encoding.GetEncoding((int)value.GetInt64());
		}
		else
		{
			encoding = state.GetEncoding();
		}
		bool flag2 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.Body, out value);
		if (flag2)
		{
			message.BodyText = value.GetString(state.GetEncoding());
		}
		bool flag3 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.Html, out value);
		if (flag3)
		{
			// Binary HTML is decoded from raw bytes with that encoding; other types go through
			// GetString with it.
			bool flag4 = value.GetValueType() == PropertyDataType.Binary;
			if (flag4)
			{
				message.BodyHtml = encoding.GetString(value.GetBytes());
			}
			else
			{
				message.BodyHtml = value.GetString(encoding);
			}
			// Records in state the entity found for text/html; the cast gives null if Find returns
			// a non-content entity.
			state.SetEntity(message.MimeEntity.Find(GemBox.Email.Mime.MediaTypes.TextHtml) as GemBox.Email.Mime.ContentEntity);
		}
		else
		{
			// Compressed RTF is consulted only when there is no Html property.
			bool flag5 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.RtfCompressed, out value);
			if (flag5)
			{
				byte[] array = RtfDecoder.DecompressLzfu(value.GetBytes());
				string text;
				bool flag6 = RtfDecoder.TryExtractText(array, encoding, out text);
				if (flag6)
				{
					// Extracted text becomes the HTML body unless it equals BodyText once all
					// matches of the pool pattern are removed from both. RTF that only repeats the
					// plain body therefore adds nothing.
					bool flag7 = message.BodyText == null || Regex.Replace(message.BodyText, StringPool.GetString(-1530327939), string.Empty) != Regex.Replace(text, StringPool.GetString(-1530327939), string.Empty);
					if (flag7)
					{
						message.BodyHtml = text;
						state.SetEntity(message.MimeEntity.Find(GemBox.Email.Mime.MediaTypes.TextHtml) as GemBox.Email.Mime.ContentEntity);
					}
				}
				else
				{
					// RTF that yields no text is kept as an application/rtf attachment with a
					// fixed file name, after the bqo pass on its entity.
					GemBox.Email.Attachment item = new GemBox.Email.Attachment(GemBox.Email.Mime.MediaTypes.ApplicationRtf, array);
					AttachmentFilter.bqo(item.MimeEntity);
					item.FileName = StringPool.GetString(-1530327952);
					message.Attachments.Add(item);
				}
			}
		}
		// hwe gets the HTML body when non-empty, else the plain text, which may be null.
		message.hwe = ((!string.IsNullOrEmpty(message.BodyHtml)) ? message.BodyHtml : message.BodyText);
	}

	/// <summary>
	/// Returns AttachDataBinary bytes, or null, and works out the media type and file name. The
	/// type is Outlook content when the state is complete, since the read produced an embedded
	/// message. Otherwise it is a parseable AttachMimeTag, then a type derived from the file name
	/// by hnx, then application/octet-stream, so mediaType always has a value on return.
	/// </summary>
	private static byte[] GetAttachmentData(PropertyCollection properties, ContentParseState state, out GemBox.Email.Mime.MediaType? mediaType, out string fileName)
	{
		mediaType = null;
		fileName = null;
		PropertyTagValue value;
		bool flag = state.IsComplete();
		if (flag)
		{
			mediaType = new GemBox.Email.Mime.MediaType?(GemBox.Email.Mime.MediaTypes.ApplicationOutlook);
		}
		else
		{
			bool flag2 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachMimeTag, out value);
			if (flag2)
			{
				try
				{
					mediaType = new GemBox.Email.Mime.MediaType?(new GemBox.Email.Mime.MediaType(value.GetString(state.GetEncoding())));
				}
				catch (ArgumentException)
				{
					mediaType = null;
				}
			}
		}
		// The first present of long filename, long path, short filename, short path and extension
		// wins, and GetFileName is applied to it.
		bool flag3 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachLongFilename, out value) || properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachLongPathname, out value) || properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachFilename, out value) || properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachPathname, out value) || properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachExtension, out value);
		if (flag3)
		{
			fileName = CommonUtilities.GetFileName(value.GetString(state.GetEncoding()));
			bool flag4 = !mediaType.HasValue;
			if (flag4)
			{
				mediaType = new GemBox.Email.Mime.MediaType?(GemBox.Email.Mime.MediaTypes.hnx(fileName));
			}
		}
		bool flag5 = !mediaType.HasValue;
		if (flag5)
		{
			mediaType = new GemBox.Email.Mime.MediaType?(GemBox.Email.Mime.MediaTypes.ApplicationOctetStream);
		}
		byte[] result;
		bool flag6 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachDataBinary, out value);
		if (flag6)
		{
			result = value.GetBytes();
		}
		else
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Adds one attachment storage to the message. A PKCS#7 signature part is dropped. A
	/// multipart/signed part replaces the message's MIME content with its bytes instead of becoming
	/// an attachment. mediaType.Value is read unchecked since GetAttachmentData always assigns it.
	/// </summary>
	private static void AddAttachment(PropertyCollection properties, ContentParseState state, GemBox.Email.MailMessage message)
	{
		GemBox.Email.Mime.MediaType? mediaType;
		string fileName;
		byte[] array = MsgConverter.GetAttachmentData(properties, state, out mediaType, out fileName);
		bool flag = mediaType.Value == GemBox.Email.Mime.MediaTypes.ApplicationPKCS7Signature;
		if (flag)
		{
			return;
		}
		flag = mediaType.Value == GemBox.Email.Mime.MediaTypes.MultipartSigned;
		if (flag)
		{
			CommonUtilities.ReplaceMimeContent(message, array);
			return;
		}
		GemBox.Email.Attachment attachment;
		bool flag2 = array != null;
		if (flag2)
		{
			attachment = new GemBox.Email.Attachment(mediaType.Value, array);
			// With bytes, their length is passed to gqi; with null bytes, the attachment wraps a
			// ContentEntity built with null content.
			attachment.gqi(new int?(array.Length));
		}
		else
		{
			attachment = new GemBox.Email.Attachment(new GemBox.Email.Mime.ContentEntity(mediaType.Value, array));
		}
		bool flag3 = fileName != null;
		if (flag3)
		{
			attachment.FileName = fileName;
		}
		PropertyTagValue value;
		bool flag4 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.CreationTime, out value);
		if (flag4)
		{
			attachment.MimeEntity.hku().SetCreationDate(new DateTime?(value.GetDateTime()));
		}
		bool flag5 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.LastModificationTime, out value);
		if (flag5)
		{
			attachment.MimeEntity.hku().SetModificationDate(new DateTime?(value.GetDateTime()));
		}
		bool flag6 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachContentId, out value);
		if (flag6)
		{
			attachment.MimeEntity.Headers.hne(GemBox.Email.Mime.HeaderId.ContentId, MsgConverter.FormatMessageId(value.GetString(state.GetEncoding())));
		}
		bool flag7 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachContentLocation, out value);
		if (flag7)
		{
			attachment.MimeEntity.Headers.hne(GemBox.Email.Mime.HeaderId.ContentLocation, value.GetString(state.GetEncoding()));
		}
		// Bit value 4 of AttachFlags selects Inline; a missing property or a clear bit gives
		// Attachment.
		bool flag8 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachFlags, out value) && ((int)value.GetInt64() & 4) != 0;
		if (flag8)
		{
			attachment.gqf(GemBox.Email.Mime.ContentDispositionType.Inline);
		}
		else
		{
			attachment.gqf(GemBox.Email.Mime.ContentDispositionType.Attachment);
		}
		message.Attachments.grh(attachment, attachment.DispositionType);
		// After grh adds it, the instance the collection holds is found by reference on
		// MimeEntity, and the remaining settings go to that instance.
		attachment = message.Attachments.First((GemBox.Email.Attachment item) => (object)item.MimeEntity == (object)attachment.MimeEntity);
		// Keeps the raw properties and the state encoding on the attachment; a true
		// AttachmentHidden is also added to the gpz() list.
		attachment.hvw = properties;
		attachment.gqe(state.GetEncoding());
		bool flag9 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.AttachmentHidden, out value) && value.GetBoolean();
		if (flag9)
		{
			attachment.gpz().Add((TnefProperty)value);
		}
		// When properties gave no name, the name from gql is used if gql returns true.
		bool flag10 = fileName == null;
		if (flag10)
		{
			string name;
			bool flag11 = attachment.gql(out name);
			if (flag11)
			{
				attachment.FileName = name;
			}
		}
	}

	/// <summary>
	/// Encodings must be known before any string is read, and the mapping must be loaded before
	/// ReadProperties meets ids of 32768 and above. A storage whose class string does not match
	/// raises NotSupportedException.
	/// </summary>
	public static GemBox.Email.MailMessage ConvertToMailMessage(ContentParseState state, ConversionMode mode)
	{
		MsgConverter.DetectEncodings(state, mode);
		MsgConverter.ReadNamedPropertyMapping(state);
		bool flag = !MsgConverter.TryReadMessageClass(state.GetParent(), state, mode);
		if (flag)
		{
			throw new NotSupportedException(StringPool.GetString(-1530327929));
		}
		// TryReadMessageClass has just read the property stream, so it exists here.
		Margins properties = (Margins)(object)MsgConverter.ReadProperties(state.GetParent(), state, mode);
		GemBox.Email.MailMessage mailMessage;
		PropertyTagValue value;
		// With transport headers, the message starts from the parsed headers and properties only
		// fill gaps; without them, it is built from sender and recipient properties.
		bool flag2 = properties.TryGetProperty(GemBox.Email.Msg.Properties.PropertyTag.TransportMessageHeaders, out value);
		if (flag2)
		{
			mailMessage = MsgConverter.CreateFromTransportHeaders(value.GetString(state.GetEncoding()));
			mailMessage.Sender = MsgConverter.ResolveSender(mailMessage, properties, state);
			MsgConverter.AddRecipients(mailMessage, state, true);
		}
		else
		{
			GemBox.Email.MailAddress mailAddress = MsgConverter.GetSentRepresentingAddress(properties, state);
			GemBox.Email.MailAddress mailAddress2 = MsgConverter.GetSenderAddress(properties, state);
			// From prefers the sent-representing address and falls back to the sender; Sender
			// always takes the sender lookup result, possibly null.
			if (mailAddress == null)
			{
				mailAddress = mailAddress2;
			}
			GemBox.Email.MailAddress mailAddress3 = mailAddress;
			mailMessage = new GemBox.Email.MailMessage(new GemBox.Email.Mime.ContentEntity(GemBox.Email.Mime.MediaTypes.TextPlain));
			if (mailAddress3 != null)
			{
				mailMessage.From.Add(new GemBox.Email.MailAddress[]
				{
					mailAddress3
				});
			}
			mailMessage.Sender = mailAddress2;
			// ApplyMessageProperties later sets Date from properties only while Date still has its
			// default value.
			mailMessage.MimeEntity.Headers.Remove(GemBox.Email.Mime.HeaderId.Date);
			MsgConverter.AddRecipients(mailMessage, state, false);
		}
		MsgConverter.ApplyMessageProperties(mailMessage, properties, state);
		// Attachment storages are picked by a pool prefix; this lazy sequence is walked again on
		// each use below.
		IEnumerable<StorageDirectory> enumerable = MsgConverter.GetStorages(state.GetParent(), StringPool.GetString(-1530327883));
		GemBox.Email.MailMessage mailMessage2;
		// For composite content with exactly one attachment, TryConvertSecureMessage may replace
		// the whole message, and body and attachments are then not applied.
		bool flag3 = state.IsCompositeContent() && MsgConverter.TryConvertSecureMessage(state, mailMessage, enumerable, out mailMessage2);
		if (flag3)
		{
			mailMessage = mailMessage2;
		}
		else
		{
			bool flag4 = mailMessage.MimeEntity.ContentType == GemBox.Email.Mime.MediaTypes.MultipartSigned;
			if (flag4)
			{
				// A multipart/signed root from the headers is switched to multipart/mixed by hlw
				// before body and attachments are added.
				mailMessage.MimeEntity.hlw(GemBox.Email.Mime.MediaTypes.MultipartMixed);
			}
			MsgConverter.ApplyBody(mailMessage, properties, state);
			foreach (StorageDirectory storage in enumerable)
			{
				// Reset before each attachment so IsComplete reflects only whether this storage's
				// read produced an embedded message.
				state.SetComplete(false);
				MsgConverter.AddAttachment(MsgConverter.ReadProperties(storage, state, ConversionMode.RecipientOrAttachment), state, mailMessage);
			}
		}
		// Stores the top-level properties and the final encoding on the returned message.
		mailMessage.hwd = properties;
		mailMessage.hhb(state.GetEncoding());
		return mailMessage;
	}

	/// <summary>
	/// Rebuilds the message from its single attachment. For pkcs7-mime, x-pkcs7-mime, or an
	/// octet-stream with a fixed file name on a message-type state, it builds a base64
	/// ContentEntity with the message headers and raw bytes, plus a parsed inner message in hgv.
	/// Otherwise it parses the bytes as a MIME entity and appends the message headers. Any
	/// exception returns false, leaving the caller on the normal path.
	/// </summary>
	private static bool TryConvertSecureMessage(ContentParseState state, GemBox.Email.MailMessage message, IEnumerable<StorageDirectory> attachmentStorages, out GemBox.Email.MailMessage result)
	{
		bool flag = state.IsCompositeContent() && Enumerable.Count<StorageDirectory>(attachmentStorages) == 1;
		if (flag)
		{
			try
			{
				GemBox.Email.Mime.MediaType? mediaType;
				string fileName;
				byte[] array = MsgConverter.GetAttachmentData(MsgConverter.ReadProperties(Enumerable.First<StorageDirectory>(attachmentStorages), state, ConversionMode.RecipientOrAttachment), state, out mediaType, out fileName);
				bool isSecure = mediaType == GemBox.Email.Mime.MediaTypes.ApplicationPKCS7Mime
					|| mediaType == GemBox.Email.Mime.MediaTypes.ApplicationXPKCS7Mime
					|| (state.IsMessageType() && mediaType == GemBox.Email.Mime.MediaTypes.ApplicationOctetStream && string.Equals(fileName, StringPool.GetString(-1530317914), StringComparison.OrdinalIgnoreCase));
				// Carries over the headers for which hmt() is false, each passed through hmx().
				List<GemBox.Email.Mime.Header> list = Enumerable.ToList<GemBox.Email.Mime.Header>(Enumerable.Select<GemBox.Email.Mime.Header, GemBox.Email.Mime.Header>(Enumerable.Where<GemBox.Email.Mime.Header>((IEnumerable<GemBox.Email.Mime.Header>)message.MimeEntity.Headers, (GemBox.Email.Mime.Header header) => !header.hmt()), (GemBox.Email.Mime.Header header) => header.hmx()));
				if (isSecure)
				{
					// Assembles the Content-Type from the media type and fixed pool parts, using
					// the lowercased file name, or a fixed default name when it is null.
					string contentType = mediaType
						+ StringPool.GetString(-1530317882)
						+ StringPool.GetString(-1530317869)
						+ StringPool.GetString(-1530317827)
						+ (fileName?.ToLowerInvariant() ?? StringPool.GetString(-1530317914))
						+ StringPool.GetString(-1530293488);
					list.Add(new GemBox.Email.Mime.Header(GemBox.Email.Mime.HeaderId.ContentType, contentType));
					list.Add(new GemBox.Email.Mime.Header(GemBox.Email.Mime.HeaderId.ContentDisposition, (HeaderEditor)new ContentDisposition2(StringPool.GetString(-1530317931))));
					GemBox.Email.Mime.ContentEntity contentEntity = new GemBox.Email.Mime.ContentEntity((IList<GemBox.Email.Mime.Header>)list, array);
					contentEntity.hky(GemBox.Email.Mime.TransferEncodingType.Base64, true);
					contentEntity.hku().FileName = StringPool.GetString(-1530317914);
					contentEntity.hlv(true);
					contentEntity.hlt(array);
					result = new GemBox.Email.MailMessage(contentEntity);
					// Parsing a clone leaves contentEntity untouched, while result.hgv receives
					// the parsed inner entity.
					GemBox.Email.Mime.Entity embeddedEntity = MimeHelper.ParseEmbeddedEntity(contentEntity.Clone() as GemBox.Email.Mime.ContentEntity, false);
					embeddedEntity.hlv(true);
					result.hgv = new GemBox.Email.MailMessage(embeddedEntity);
					return true;
				}
				using (DisposableBase reader = new ListRangeEnumerator((IList<byte>)array))
				{
					GemBox.Email.Mime.Entity entity = MimeHelper.ParseEntity(reader, true);
					// The outer message's headers go after those parsed from the attachment bytes.
					CollectionExtensions2.AddRange<GemBox.Email.Mime.Header>(entity.Headers, list);
					result = new GemBox.Email.MailMessage(entity);
					return true;
				}
			}
			catch
			{
			}
		}
		result = null;
		return false;
	}
}
