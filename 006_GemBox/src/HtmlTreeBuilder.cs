/*
 * Builds a node tree from markup read one character at a time from an ITextSource, accepting
 * unclosed and stray end tags. ReadNode looks at the character after '<' and hands off to the
 * readers for elements, end tags, comments, doctypes, CDATA and processing instructions, which all
 * use the single buffer as scratch space. An end tag never becomes a node. ReadNode returns null
 * and leaves the name in closingTagName, and ParseChildren applies it through CloseElement while
 * openElements tracks the elements still open. Parse drives Next at the top level, and
 * PlaceElement sorts each result into a part of a DocumentSource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal sealed class HtmlTreeBuilder
{
	/// <summary>
	/// Keys are element names. When one is the name of openElements.vwl() and the upcoming input
	/// starts with any listed string, IsClosedByPrefix ends that element before reading on. For
	/// example, with "img" current and input "src=x", the img is closed.
	/// </summary>
	private static readonly Dictionary<string, string[]> closingPrefixes = new Dictionary<string, string[]>
	{
		{
			"a",
			new string[3] { "href", "name", "title" }
		},
		{
			"b",
			new string[27]
			{
				"class", "dir", "title", "align", "bgcolor", "border", "bordercolor", "cellpadding", "cellspacing", "color",
				"face", "height", "size", "style", "valign", "width", "scope", "lang", "colspan", "rowspan",
				"compact", "nowrap", "start", "type", "value", "wrap", "rel"
			}
		},
		{
			"img",
			new string[1] { "src" }
		},
		{
			"q",
			new string[2] { "cite", "type" }
		}
	};

	private readonly bool trimWhiteSpaces;

	private ITextSource reader;

	/// <summary>
	/// Scratch space shared by every reader. TryReadTagStart sets it to null at end of input, which
	/// makes ReadText return null and so ends parsing.
	/// </summary>
	private StringBuilder buffer;

	private ElementStack openElements;

	/// <summary>
	/// A null node from ReadNode with this set means "close this name"; a null node with this null
	/// means end of input.
	/// </summary>
	private string closingTagName;

	/// <summary>
	/// Set for a second "hr". The next ReadNode call builds it from the name still held in buffer,
	/// so buffer must not be reset in between.
	/// </summary>
	private bool hasPendingElement;

	public HtmlTreeBuilder(ITextSource reader)
		: this(reader, trimWhiteSpaces: true)
	{
	}

	public HtmlTreeBuilder(ITextSource reader, bool trimWhiteSpaces)
	{
		this.trimWhiteSpaces = trimWhiteSpaces;
		this.reader = reader;
		buffer = new StringBuilder();
		openElements = new ElementStack();
	}

	/// <summary>
	/// Collects characters up to, but not including, the next '&lt;', or to end of input. Buffer is
	/// not reset here, so characters already gathered stay in the text; for example "&lt; 3" yields
	/// the text "&lt; 3".
	/// </summary>
	private TextStringObject ReadText()
	{
		if (buffer == null)
		{
			return null;
		}
		do
		{
			buffer.Append((char)reader.bglu());
		}
		while (reader.bglw() && reader.bglu() != 60);
		if (buffer.Length > 0)
		{
			return new TextStringObject(buffer.ToString());
		}
		return null;
	}

	/// <summary>
	/// Reads an element body that is not parsed as markup, up to its end tag compared without
	/// regard to case. Each character is appended before the check, so the '&gt;' just stored
	/// completes the "&lt;/name&gt;" suffix, which is then cut off. Empty content gives null, and
	/// with no end tag everything up to end of input is returned.
	/// </summary>
	private TextStringObject ReadRawText(string tagName)
	{
		tagName = "</" + tagName + ">";
		do
		{
			buffer.Append((char)reader.bglu());
			if (reader.bglu() == 62 && XmlTextHelper.EndsWithText(buffer, tagName, StringComparison.OrdinalIgnoreCase))
			{
				reader.bglw();
				if (buffer.Length - tagName.Length > 0)
				{
					return new TextStringObject(buffer.ToString(0, buffer.Length - tagName.Length));
				}
				return null;
			}
		}
		while (reader.bglw());
		if (buffer.Length > 0)
		{
			return new TextStringObject(buffer.ToString());
		}
		return null;
	}

	/// <summary>
	/// Chooses the end marker by what buffer holds on entry. In the last two forms the current
	/// character is kept only if it is whitespace, because those loops advance before reading. If
	/// input ends first, everything collected becomes the comment.
	/// </summary>
	private HtmlBogusComment ReadComment()
	{
		if (buffer != null && (XmlTextHelper.StartsWithText(buffer, "//", StringComparison.OrdinalIgnoreCase) || XmlTextHelper.StartsWithText(buffer, "/*", StringComparison.OrdinalIgnoreCase)))
		{
			buffer.Remove(0, 2);
			do
			{
				if (reader.bglu() == 62)
				{
					reader.bglw();
					return new HtmlBogusComment(buffer.ToString());
				}
				buffer.Append((char)reader.bglu());
			}
			while (reader.bglw());
		}
		if (buffer != null && buffer.Length == 2 && buffer[0] == '<' && buffer[1] == '!')
		{
			XmlTextHelper.ResetBuilder(buffer);
			char c = (char)reader.bglu();
			if (XmlTextHelper.IsSpaceCharacter(c))
			{
				buffer.Append(c);
			}
			while (reader.bglw())
			{
				if (reader.bglu() == 62)
				{
					int num = 0;
					// A '>' ends this form only after '[' (one character removed) or ']' (two
					// characters removed). Any other '>' stays in the content.
					if (XmlTextHelper.EndsWithText(buffer, "[", StringComparison.Ordinal))
					{
						num = 1;
					}
					else if (XmlTextHelper.EndsWithText(buffer, "]", StringComparison.Ordinal))
					{
						num = 2;
					}
					if (num > 0)
					{
						reader.bglw();
						return new HtmlBogusComment(buffer.ToString(0, buffer.Length - num));
					}
				}
				buffer.Append((char)reader.bglu());
			}
		}
		else
		{
			XmlTextHelper.ResetBuilder(buffer);
			char c2 = (char)reader.bglu();
			if (XmlTextHelper.IsSpaceCharacter(c2))
			{
				buffer.Append(c2);
			}
			while (reader.bglw())
			{
				// Here the comment ends only at "-->", and two characters are dropped from the end.
				if (reader.bglu() == 62 && XmlTextHelper.EndsWithText(buffer, "--", StringComparison.Ordinal))
				{
					reader.bglw();
					return new HtmlBogusComment(buffer.ToString(0, buffer.Length - 2));
				}
				buffer.Append((char)reader.bglu());
			}
		}
		return new HtmlBogusComment(buffer.ToString());
	}

	/// <summary>
	/// Skips whitespace after the keyword and keeps the rest up to '&gt;' as the name;
	/// "&lt;!DOCTYPE html&gt;" gives "html". The '&gt;' is consumed only if present.
	/// </summary>
	private DocumentName ReadDocumentType()
	{
		XmlTextHelper.SkipWhitespace(reader, true);
		XmlTextHelper.ResetBuilder(buffer);
		ReadUntilTagEnd();
		if (reader.bglu() == 62)
		{
			reader.bglw();
		}
		return new DocumentName(buffer.ToString());
	}

	/// <summary>
	/// The loop advances before its first read, which skips the '[' that DetectMarkupKind stopped
	/// on, so "&lt;![CDATA[a&lt;b]]&gt;" yields "a&lt;b".
	/// </summary>
	private TextContent ReadCData()
	{
		XmlTextHelper.ResetBuilder(buffer);
		while (reader.bglw())
		{
			if (reader.bglu() == 62 && XmlTextHelper.EndsWithText(buffer, "]]", StringComparison.Ordinal))
			{
				reader.bglw();
				return new TextContent(buffer.ToString(0, buffer.Length - 2));
			}
			buffer.Append((char)reader.bglu());
		}
		return new TextContent(buffer.ToString());
	}

	/// <summary>
	/// Entered with the reader on '?'. For &lt;?xml version="1.0"?&gt; the target is "xml" and the
	/// data is version="1.0", with the trailing '?' removed. An empty target, as in "&lt;? x?&gt;",
	/// becomes a bogus comment "&lt;?x?&gt;". End of input right after "&lt;?" throws
	/// EndOfStreamException.
	/// </summary>
	private DomNode ReadProcessingInstruction()
	{
		if (!reader.bglw())
		{
			throw new EndOfStreamException();
		}
		XmlTextHelper.ResetBuilder(buffer);
		ReadTagName();
		string name = buffer.ToString();
		XmlTextHelper.SkipWhitespace(reader, true);
		XmlTextHelper.ResetBuilder(buffer);
		ReadUntilTagEnd();
		if (reader.bglu() == 62)
		{
			reader.bglw();
		}
		string text = ((buffer.Length > 0 && buffer[buffer.Length - 1] == '?') ? buffer.ToString(0, buffer.Length - 1) : buffer.ToString());
		if (!string.IsNullOrEmpty(name))
		{
			return new HtmlProcessingInstruction(name, text);
		}
		return new HtmlBogusComment("<?" + text + "?>");
	}

	/// <summary>
	/// Reads a start tag, its attributes and then its content; it returns null only for a second
	/// "hr". A repeated attribute keeps its first value. A '/' right before '&gt;', as in
	/// "&lt;br/&gt;", or IsVoid ends the element with no children. Otherwise the body is read as
	/// raw text when ColorNames.chsm accepts the name, or else as child nodes.
	/// </summary>
	private ConfigNode ReadElement()
	{
		if (hasPendingElement)
		{
			hasPendingElement = false;
		}
		else
		{
			XmlTextHelper.ResetBuilder(buffer);
			ReadTagName();
		}
		string text = buffer.ToString();
		if (text == "hr" && openElements.vwl()?.GetName() == text)
		{
			hasPendingElement = true;
			closingTagName = text;
			return null;
		}
		ConfigNode element = new ConfigNode(text, Array.Empty<DomNode>());
		while (true)
		{
			XmlTextHelper.SkipWhitespace(reader, true);
			string name = null;
			string value = null;
			if (!XmlTextHelper.ReadAttribute(reader, buffer, out name, out value))
			{
				break;
			}
			if (!element.HasAttribute(name))
			{
				element.SetAttribute(name, value);
			}
		}
		// Holds the character seen before '>' so a self-closing slash can be recognized.
		int previous = 0;
		do
		{
			if (reader.bglu() == 62)
			{
				reader.bglw();
				if (previous != 47 && !element.IsVoid())
				{
					break;
				}
				return element;
			}
			previous = reader.bglu();
		}
		while (reader.bglw());
		if (ColorNames.chsm(element.GetName()))
		{
			ReadRawContent(element);
		}
		else
		{
			ParseChildren(element);
		}
		return element;
	}

	private void ReadRawContent(ConfigNode element)
	{
		DomNode content = ReadRawText(element.GetName());
		if (content != null)
		{
			element.GetChildren().Add(content);
		}
	}

	/// <summary>
	/// Entered with the reader on '/'. It reads the name up to '&lt;' or '&gt;' and then advances
	/// once more, past the character that stopped it. End of input right after "&lt;/" throws.
	/// </summary>
	private string ReadEndTag()
	{
		if (!reader.bglw())
		{
			throw new EndOfStreamException();
		}
		XmlTextHelper.ResetBuilder(buffer);
		ReadUntilTagEnd();
		reader.bglw();
		return buffer.ToString();
	}

	/// <summary>
	/// On '&lt;', leaves "&lt;" in buffer with the reader on the next character. Any other
	/// character clears buffer, and end of input (-1) sets buffer to null.
	/// </summary>
	private bool TryReadTagStart()
	{
		switch (reader.bglu())
		{
		default:
			XmlTextHelper.ResetBuilder(buffer);
			return false;
		case -1:
			buffer = null;
			return false;
		case 60:
			XmlTextHelper.ResetBuilder(buffer);
			buffer.Append('<');
			reader.bglw();
			return true;
		}
	}

	/// <summary>
	/// Stops on tab, LF, CR, space, '/' or '&gt;' without consuming it. End of input inside a name
	/// throws EndOfStreamException.
	/// </summary>
	private void ReadTagName()
	{
		while (true)
		{
			switch (reader.bglu())
			{
			case 9:
			case 10:
			case 13:
			case 32:
			case 47:
			case 62:
				return;
			}
			buffer.Append((char)reader.bglu());
			if (!reader.bglw())
			{
				throw new EndOfStreamException();
			}
		}
	}

	/// <summary>
	/// Classifies "&lt;!" markup by appending characters and testing the end of buffer at fixed
	/// indexes. At index 7 buffer holds eight characters, so "&lt;![CDATA" followed by '[' gives
	/// CData; at index 8, "&lt;!DOCTYPE" gives DocumentType. Whitespace without a match, or end of
	/// input, gives Text, and the collected characters stay in buffer for ReadText.
	/// </summary>
	private NodeKind DetectMarkupKind()
	{
		int position = 0;
		do
		{
			int index = position;
			position++;
			switch (index)
			{
			case 1:
				if (XmlTextHelper.IsSpaceCharacter((char)reader.bglu()) && XmlTextHelper.EndsWithText(buffer, "-", StringComparison.OrdinalIgnoreCase))
				{
					return NodeKind.Comment;
				}
				break;
			case 2:
				if (reader.bglu() == 45 || XmlTextHelper.IsSpaceCharacter((char)reader.bglu()))
				{
					if (XmlTextHelper.EndsWithText(buffer, "--", StringComparison.OrdinalIgnoreCase))
					{
						return NodeKind.Comment;
					}
				}
				break;
			case 4:
				if (XmlTextHelper.IsSpaceCharacter((char)reader.bglu()) && XmlTextHelper.EndsWithText(buffer, "--", StringComparison.OrdinalIgnoreCase))
				{
					return NodeKind.Comment;
				}
				break;
			case 7:
				if (reader.bglu() == 91 && XmlTextHelper.EndsWithText(buffer, "[CDATA", StringComparison.OrdinalIgnoreCase))
				{
					return NodeKind.CData;
				}
				break;
			case 8:
				if (XmlTextHelper.EndsWithText(buffer, "DOCTYPE", StringComparison.OrdinalIgnoreCase))
				{
					return NodeKind.DocumentType;
				}
				if (XmlTextHelper.EndsWithText(buffer, "---", StringComparison.OrdinalIgnoreCase))
				{
					return NodeKind.Comment;
				}
				break;
			}
			if (XmlTextHelper.IsSpaceCharacter((char)reader.bglu()))
			{
				return NodeKind.Text;
			}
			buffer.Append((char)reader.bglu());
		}
		while (reader.bglw());
		return NodeKind.Text;
	}

	/// <summary>
	/// Stops on '&lt;' or '&gt;' without consuming it, or at end of input. On '&gt;' a trailing '/'
	/// is removed so a self-closing slash is not part of the result.
	/// </summary>
	private void ReadUntilTagEnd()
	{
		while (true)
		{
			switch (reader.bglu())
			{
			case 60:
				break;
			case 62:
				if (buffer.Length > 0 && buffer[buffer.Length - 1] == '/')
				{
					buffer.Length--;
				}
				break;
			default:
				buffer.Append((char)reader.bglu());
				if (!reader.bglw())
				{
					return;
				}
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Clears closingTagName first, so a name left over from the previous call is never taken for a
	/// new close.
	/// </summary>
	private DomNode ReadNode()
	{
		closingTagName = null;
		if (hasPendingElement)
		{
			return ReadElement();
		}
		if (IsClosedByPrefix())
		{
			return null;
		}
		if (!TryReadTagStart())
		{
			return ReadText();
		}
		// A '<' as the last character of input throws EndOfStreamException.
		if (reader.bglu() == -1)
		{
			throw new EndOfStreamException();
		}
		char c = (char)reader.bglu();
		if (char.IsLetter(c))
		{
			return ReadElement();
		}
		switch (c)
		{
		case '!':
			switch (DetectMarkupKind())
			{
			case NodeKind.Comment:
				return ReadComment();
			case NodeKind.DocumentType:
				return ReadDocumentType();
			case NodeKind.CData:
				return ReadCData();
			default:
				return ReadText();
			}
		case '/':
			// End tags are matched by trimmed, lowercased name; "</DIV >" becomes "div".
			closingTagName = ReadEndTag().Trim().ToLowerInvariant();
			return null;
		case '?':
			return ReadProcessingInstruction();
		default:
			return ReadText();
		}
	}

	private bool IsClosedByPrefix()
	{
		ConfigNode current = openElements.vwl();
		if (current == null || !closingPrefixes.TryGetValue(current.GetName(), out var value))
		{
			return false;
		}
		// The values from reader.bglx(15) become characters that are compared ordinally, so case
		// must match.
		string s = new string(reader.bglx(15).Select((int c) => (char)c).ToArray());
		if (value.Any((string c) => s.StartsWith(c, StringComparison.Ordinal)))
		{
			closingTagName = current.GetName();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies only the name and attributes, not the children.
	/// </summary>
	private static ConfigNode CloneElement(ConfigNode source)
	{
		ConfigNode clone = new ConfigNode(source.GetName(), Array.Empty<DomNode>());
		foreach (KeyValuePair<string, string> item in source.Attributes)
		{
			clone.SetAttribute(item.Key, item.Value);
		}
		return clone;
	}

	/// <summary>
	/// Returns true when the current ParseChildren level must end. A name accepted by
	/// ColorNames.chsl is not a close; instead, an empty element of that name is added as a child.
	/// A matching name goes to openElements.vwk and is cleared. Any other name returns true only
	/// when openElements.vwm accepts it, leaving closingTagName set so each enclosing level repeats
	/// the check until the matching one consumes it.
	/// </summary>
	private bool CloseElement(ConfigNode element)
	{
		if (ColorNames.chsl(closingTagName))
		{
			element.GetChildren().Add(new ConfigNode(closingTagName, Array.Empty<DomNode>()));
			return false;
		}
		if (closingTagName == element.GetName())
		{
			openElements.vwk(element);
			closingTagName = null;
		}
		else if (!openElements.vwm(closingTagName))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads nodes into parent until an end tag closes it or input ends, recursing through
	/// ReadElement. With trimWhiteSpaces set, a head is normalized by TableNormalizer before being
	/// added. Text goes through ColorNames.chss rather than being added directly, and doctype nodes
	/// are dropped.
	/// </summary>
	public void ParseChildren(ConfigNode parent)
	{
		openElements.vwj(parent);
		DomNode node;
		while ((node = ReadNode()) != null || closingTagName != null)
		{
			if (node != null)
			{
				switch (node.GetNodeType())
				{
				case NodeKind.DocumentType:
					break;
				case NodeKind.Element:
				{
					ConfigNode element = (ConfigNode)node;
					if (trimWhiteSpaces && element.GetName() == "head")
					{
						new TableNormalizer(element, parent).Normalize();
					}
					parent.GetChildren().Add(element);
					break;
				}
				case NodeKind.Text:
					ColorNames.chss(parent, (TextStringObject)node);
					break;
				default:
					parent.GetChildren().Add(node);
					break;
				}
			}
			if (closingTagName != null && CloseElement(parent))
			{
				while (openElements.vwl()?.GetParent() == parent)
				{
					openElements.vwk();
				}
				break;
			}
			// If openElements.vwl() is no longer parent, the element that vwk returns is reopened
			// as a childless copy. A nested ParseChildren fills it, it is appended to parent, and
			// the close is then retried.
			if (openElements.vwl() != parent)
			{
				ConfigNode clone = CloneElement(openElements.vwk());
				ParseChildren(clone);
				parent.GetChildren().Add(clone);
				if (closingTagName != null && CloseElement(parent))
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// A top-level end tag becomes an empty element of that name. With wrapHead, TableNormalizer
	/// may move nodes into an "etc" wrapper. The head is returned inside that wrapper only if the
	/// wrapper received a child that is neither text nor a comment.
	/// </summary>
	public DomNode Next(bool wrapHead)
	{
		DomNode node = ReadNode();
		if (node == null && closingTagName != null)
		{
			return new ConfigNode(closingTagName, Array.Empty<DomNode>());
		}
		if (node != null && node.GetNodeType() == NodeKind.Element && ((ConfigNode)node).GetName() == "head")
		{
			ConfigNode wrapper = (wrapHead ? new ConfigNode("etc", Array.Empty<DomNode>()) : null);
			new TableNormalizer((ConfigNode)node, wrapper).Normalize();
			if (wrapHead && wrapper.GetChildren().Any((DomNode c) => c.GetNodeType() != NodeKind.Text && c.GetNodeType() != NodeKind.Comment))
			{
				wrapper.GetChildren().Add(node);
				return wrapper;
			}
		}
		return node;
	}

	/// <summary>
	/// Comments and processing instructions at this level are not kept, and text accepted by
	/// ColorNames.chsq is dropped. After each node, a pending closingTagName is consumed through
	/// openElements.vwk.
	/// </summary>
	public DocumentSource Parse(IResourceLoader2 sourceRange, string fallbackTitle)
	{
		DocumentSource document = new DocumentSource(sourceRange, fallbackTitle);
		DomNode node;
		while ((node = Next(true)) != null)
		{
			switch (node.GetNodeType())
			{
			case NodeKind.DocumentType:
				document.crom().SetName(((DocumentName)node).GetName());
				break;
			case NodeKind.Element:
				PlaceElement((ConfigNode)node, document);
				break;
			case NodeKind.Text:
				if (!ColorNames.chsq(((TextStringObject)node).GetText()))
				{
					document.crov().GetChildren().Add(node);
				}
				break;
			case NodeKind.CData:
				document.crov().GetChildren().Add(node);
				break;
			}
			if (closingTagName != null)
			{
				openElements.vwk();
				closingTagName = null;
			}
		}
		// Runs backwards so RemoveAt does not shift items still to be checked.
		for (int num = document.crou().GetChildren().Count - 1; num >= 0; num--)
		{
			DomNode child = document.crou().GetChildren()[num];
			if (child.GetNodeType() == NodeKind.Text && ColorNames.chsq(((TextStringObject)child).GetText()))
			{
				document.crou().GetChildren().RemoveAt(num);
			}
		}
		return document;
	}

	/// <summary>
	/// Walks up through ConfigNode parents and reports whether any is named "tr", ignoring case.
	/// </summary>
	private static bool HasMatchingAncestor(ConfigNode element)
	{
		while ((element = element.GetParent() as ConfigNode) != null)
		{
			if (element.GetName().Equals("tr", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Matches names exactly, with case. The "p" element, and "link" or "title" in their second
	/// branches, are not kept themselves; MoveContent spreads their children and attributes
	/// instead.
	/// </summary>
	private static void PlaceElement(ConfigNode element, DocumentSource document)
	{
		switch (element.GetName())
		{
		case "p":
			MoveContent(document, element, document.cror(), document.crov(), skipEmptyOrWhiteSpaceText: true);
			break;
		case "link":
			if (!document.cros())
			{
				document.cror().GetChildren().Insert(0, element);
			}
			else
			{
				MoveContent(document, element, document.crou(), null, skipEmptyOrWhiteSpaceText: true);
			}
			break;
		case "title":
			if (!document.crot())
			{
				document.cror().GetChildren().Add(element);
			}
			else
			{
				MoveContent(document, element, document.crov(), document.crov(), skipEmptyOrWhiteSpaceText: false);
			}
			break;
		case "head":
		case "caption":
		case "hr":
		case "etc":
			document.crou().GetChildren().Add(element);
			break;
		case "td":
			if (!HasMatchingAncestor(element))
			{
				document.crou().GetChildren().Add(element);
			}
			else
			{
				document.crov().GetChildren().Add(element);
			}
			break;
		default:
			document.crov().GetChildren().Add(element);
			break;
		}
	}

	/// <summary>
	/// Elements are placed again through PlaceElement, and other non-text nodes go to target. Text
	/// goes to textTarget, but is dropped when textTarget is null, or when
	/// skipEmptyOrWhiteSpaceText is set and ColorNames.chsq accepts it. Attributes end up on
	/// target.
	/// </summary>
	private static void MoveContent(DocumentSource document, ConfigNode source, ConfigNode target, ConfigNode textTarget, bool skipEmptyOrWhiteSpaceText)
	{
		foreach (DomNode item in source.GetChildren())
		{
			switch (item.GetNodeType())
			{
			case NodeKind.Element:
				PlaceElement((ConfigNode)item, document);
				break;
			case NodeKind.Text:
				if (textTarget != null && (!skipEmptyOrWhiteSpaceText || !ColorNames.chsq(((TextStringObject)item).GetText())))
				{
					textTarget.GetChildren().Add(item);
				}
				break;
			default:
				target.GetChildren().Add(item);
				break;
			}
		}
		foreach (KeyValuePair<string, string> item2 in source.Attributes)
		{
			target.SetAttribute(item2.Key, item2.Value);
		}
	}
}
