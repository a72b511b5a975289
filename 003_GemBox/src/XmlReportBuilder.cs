/*
 * Builds an XML report inside a caller-supplied XmlDocument. The constructor creates a root
 * holding an items element and a section element, puts a name-index element and a separator at the
 * top of the items, and gives the section an id. Warnings, info, errors, separators and at most
 * one notes element are appended to the items, while the Create methods only return detached
 * elements for callers to place. AssignId and NextId number ids per element name and key in a
 * shared map. WriteNameIndex copies that map as text into the name index, so it must run after the
 * ids it should list are assigned.
 */
using System.Collections.Generic;


using System.Xml;

internal sealed class XmlReportBuilder
{
    /// <summary>
    /// These elements are created once by the constructor and reused by every later call. Root
    /// holds Items and Section, and Items holds the name index, the messages and the notes.
    /// </summary>
    protected XmlElement Section;
    protected XmlDocument Document;
    protected XmlElement Items;
    /// <summary>
    /// Maps an element name to its own key-to-id table, so numbering restarts at 1 for each element
    /// name.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> idsByElement = new Dictionary<string, Dictionary<string, string>>();
    protected XmlElement Root;
    private XmlElement NameIndex;
    /// <summary>
    /// NoteElement and NoteText are either both null or both set; SetNotes changes them together.
    /// </summary>
    protected XmlElement NoteElement;
    protected XmlText NoteText;
    public XmlReportBuilder(XmlDocument document)
    {
        Document = document;
        // Appending Root makes it the document element, so the XmlDocument passed in must not
        // already have one, or AppendChild throws.
        Root = document.CreateElement(StringTable.GetLabel(-535819314));
        document.AppendChild(Root);
        Section = document.CreateElement(StringTable.GetLabel(-535819271));
        Items = document.CreateElement(StringTable.GetLabel(-535594555));
        NameIndex = document.CreateElement(StringTable.GetLabel(-535819276));
        NameIndex.SetAttribute(StringTable.GetLabel(-535819296), StringTable.GetLabel(-535819493));
        // Items is appended before Section, so it comes first under Root. The name index is the
        // first child of Items, and the separator added next follows it.
        Root.AppendChild(Items);
        Root.AppendChild(Section);
        Items.AppendChild(NameIndex);
        AddSeparator();
        // The section gets its id through AssignId, which also records it in idsByElement, so
        // WriteNameIndex will list it.
        AssignId(Section, StringTable.GetLabel(-535599654), StringTable.GetLabel(-535819510));
    }
    public void AddSeparator()
    {
        // A separator uses the same element name as AddItem's messages, but it sets two fixed
        // attributes instead of a kind and a text.
        XmlElement element = Document.CreateElement(StringTable.GetLabel(-535819487));
        element.SetAttribute(StringTable.GetLabel(-535819428), StringTable.GetLabel(-535819443));
        element.SetAttribute(StringTable.GetLabel(-535819408), StringTable.GetLabel(-535819410));
        Items.AppendChild(element);
    }
    public void AddWarning(string text)
    {
        AddItem(StringTable.GetLabel(-535819635), text);
    }
    public void AddInfo(string text)
    {
        AddItem(StringTable.GetLabel(-535819590), text);
    }
    public void AddError(string text)
    {
        AddItem(StringTable.GetLabel(-535819604), text);
    }
    public void AddItem(string kind, string text)
    {
        // Each message is a new last child of Items, so messages keep the order in which they were
        // added.
        XmlElement element = Document.CreateElement(StringTable.GetLabel(-535819487));
        element.SetAttribute(StringTable.GetLabel(-535606557), kind);
        element.SetAttribute(StringTable.GetLabel(-535819408), text);
        Items.AppendChild(element);
    }
    /// <summary>
    /// When the element already has an id attribute, the new id is appended after a separator
    /// label, so one element can carry several ids.
    /// </summary>
    public void AssignId(XmlElement element, string prefix, string key)
    {
        string existing = element.GetAttribute(StringTable.GetLabel(-535819557));
        string id = NextId(element.Name, prefix, key);
        string value = string.IsNullOrEmpty(existing) ? id : existing + StringTable.GetLabel(-535622646) + id;
        element.SetAttribute(StringTable.GetLabel(-535819557), value);
    }
    /// <summary>
    /// This and the other Create methods return detached nodes; the caller must append them
    /// wherever they belong.
    /// </summary>
    public XmlElement CreateBlock()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819561));
    }
    public XmlElement CreateNamedElement(string name)
    {
        XmlElement element = Document.CreateElement(StringTable.GetLabel(-535599710));
        element.SetAttribute(StringTable.GetLabel(-535606557), name);
        return element;
    }
    public XmlElement CreateTable()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819583));
    }
    public XmlElement CreateRow()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819526));
    }
    public XmlElement CreateTextCell(string text)
    {
        XmlElement element = Document.CreateElement(StringTable.GetLabel(-535599710));
        element.SetAttribute(StringTable.GetLabel(-535819533), text);
        return element;
    }
    public XmlElement CreateReference(string target)
    {
        XmlElement element = Document.CreateElement(StringTable.GetLabel(-535819538));
        element.SetAttribute(StringTable.GetLabel(-535819752), target);
        return element;
    }
    public XmlElement CreateList()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819758));
    }
    public XmlElement CreateListItem()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819765));
    }
    public XmlElement CreateHeading()
    {
        return Document.CreateElement(StringTable.GetLabel(-535599822));
    }
    public XmlElement CreateCode()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819772));
    }
    public XmlElement CreateQuote()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819728));
    }
    public XmlElement CreateEmphasis()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819732));
    }
    public XmlElement CreateLineBreak()
    {
        return Document.CreateElement(StringTable.GetLabel(-535732557));
    }
    public XmlElement CreateBold()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819739));
    }
    public XmlElement CreateItalic()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819692));
    }
    public XmlElement CreateUnderline()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819712));
    }
    public XmlElement CreateStrike()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819655));
    }
    public XmlText CreateText(string text)
    {
        return Document.CreateTextNode(text);
    }
    public XmlElement CreateSpan()
    {
        return Document.CreateElement(StringTable.GetLabel(-535819662));
    }
    public XmlElement GetSection()
    {
        return Section;
    }
    public XmlDocument GetDocument()
    {
        return Document;
    }
    public XmlElement GetItems()
    {
        return Items;
    }
    public string NextId(string elementName, string prefix, string key)
    {
        // With prefix p, the first key seen for an element name gets p1 and a second new key gets
        // p2. A repeated key returns its stored id and ignores the prefix.
        if (!idsByElement.ContainsKey(elementName))
        {
            idsByElement.Add(elementName, new Dictionary<string, string>(1));
        }
        Dictionary<string, string> ids = idsByElement[elementName];
        if (ids.ContainsKey(key))
        {
            return ids[key];
        }
        // ids.Count + 1 gives the next number because entries are only ever added here and never
        // removed.
        string id = prefix + (ids.Count + 1).ToString();
        ids.Add(key, id);
        return id;
    }
    public string GetNotes()
    {
        // Without a note element there is no text, so null is returned rather than an empty
        // string.
        if (NoteElement == null)
        {
            return null;
        }
        return NoteText.InnerText;
    }
    public void SetNotes(string text)
    {
        // Empty or null text removes an existing note. If there is no note yet, the method goes on
        // and creates one holding that empty text.
        if (string.IsNullOrEmpty(text) && NoteElement != null)
        {
            Items.RemoveChild(NoteElement);
            NoteElement = null;
            NoteText = null;
            return;
        }
        if (NoteElement == null)
        {
            NoteElement = Document.CreateElement(StringTable.GetLabel(-535819669));
            NoteText = Document.CreateTextNode(text);
            NoteElement.AppendChild(NoteText);
            Items.AppendChild(NoteElement);
        }
        // Setting InnerText on the text node replaces its value, so repeated calls update the
        // single note in place.
        NoteText.InnerText = text;
    }
    public void WriteNameIndex()
    {
        // The whole index is rebuilt from idsByElement on each call, so ids assigned afterwards
        // appear only after another call.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        string elementName;
        string key;
        string id;
        foreach (var element in idsByElement)
        {
            elementName = element.Key;
            foreach (var entry in element.Value)
            {
                key = entry.Key;
                id = entry.Value;

                // Each entry joins element name, id and key with labels between and after them, in
                // the dictionaries' enumeration order.
                builder.Append(elementName + StringTable.GetLabel(-535607933) + id + StringTable.GetLabel(-535819673) + key + StringTable.GetLabel(-535818849));
            }
        }
        // Setting InnerText replaces whatever the name index held before.
        NameIndex.InnerText = builder.ToString();
    }
}
