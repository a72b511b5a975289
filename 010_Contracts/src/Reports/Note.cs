/*
 * Renders threaded notes into report XML. NoteItem holds a header, a body and nested replies;
 * GenerateNotes creates a note element per item, and GenerateNoteItem writes the header,
 * optionally the body, then recursively renders the replies into a replies element, so the XML
 * nesting mirrors the reply tree.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Contracts.Data;

namespace Contracts.Reports
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class NoteItem
    {
        public Data.NoteHeader header;
        public string body;
        /// <summary>
        /// Initialised here so items built with either constructor can take replies without a null
        /// check.
        /// </summary>
        public List<NoteItem> replies = new List<NoteItem>();

        public NoteItem (NoteHeader h, string b)
        {
            header = h;
            body = b;
        }

        public NoteItem()
        {

        }
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class Note
    {
        private static void GenerateNoteItem(XmlDocument doc, XmlElement elem, NoteItem item,
            Data.NoteTarget target, Data.NoteMode mode)
        {
            XmlElement note_header = doc.CreateElement("note_header");
            elem.AppendChild(note_header);
            GenerateNoteHeader(doc, note_header, item.header);

            // Bodies are written only in HeadersAndMessages mode and only when they contain
            // non-whitespace text; other modes give headers alone.
            if (mode == Data.NoteMode.HeadersAndMessages && !string.IsNullOrWhiteSpace(item.body))
            {
                Data.Report.AppendValueNode(doc, elem, "note_body", item.body);
            }

            // A replies element is appended even when there are no replies, so every note carries
            // one, possibly empty.
            XmlElement replies = doc.CreateElement("replies");
            Reports.Note.GenerateNotes(doc, replies, item.replies, target, mode);
            elem.AppendChild(replies);
        }

        public static void GenerateNoteHeader(XmlDocument doc, XmlElement elem,
            Data.NoteHeader header)
        {
            Data.Report.AppendValueNode(doc, elem, "subject", header.subject);
            Data.Report.AppendValueNode(doc, elem, "from", header.from_details);
            Data.Report.AppendValueNode(doc, elem, "date", header.date.ToLocalTime().ToString("o"));
        }

        public static void GenerateNotes(XmlDocument doc, XmlElement elem,
                                         List<NoteItem> notes, Data.NoteTarget target, Data.NoteMode mode)
        {
            foreach (NoteItem note in notes)
            {
                XmlElement note_node = doc.CreateElement("note");                
                elem.AppendChild(note_node);
                GenerateNoteItem(doc, note_node, note, target, mode);
            }
        }
    }
}
