/// <summary>
/// Serializes the AutoText entries of a Word document as XML, taking every element name, attribute
/// name, prefix and namespace from resource strings. WriteDocument opens the document, a root
/// element and one container. It then emits one entry for each pair of neighbouring character
/// positions in AutoTextPlex. WriteEntry writes a fixed set of property elements whose only varying
/// value is the entry name from AutoTextNames. It follows them with a content element filled by the
/// inherited WriteRange.
/// </summary>
internal sealed class AutoTextXmlWriter
    : AutoTextWriterBase
{
    public AutoTextXmlWriter(DocxWriterContext context, KeyedBase key)
        : base(context, key) { }

    public override void WriteDocument(External.Office.Doc.WordDocument document) {
        // Stored in a field because WriteEntry reads the names table from it, so it must be set
        // before any entry is written.
        wordDocument = document;

        XmlOutput.WriteStartDocument();
        {
            XmlOutput.WriteStartElement(
                ResourceStrings.GetString(-1865225572),
                ResourceStrings.GetString(-1865401506),
                ResourceStrings.GetString(-1865396802)
            );
            {
                XmlOutput.WriteStartElement(
                    ResourceStrings.GetString(-1865225572),
                    ResourceStrings.GetString(-1865401417),
                    ResourceStrings.GetString(-1865396802)
                );
                // Entry i spans positions i and i+1, and the loop stops two short of the count, so
                // the final pair is not written. With five positions, entries 0 to 2 cover p0–p1,
                // p1–p2 and p2–p3. Fewer than three positions give no entries.
                for (var i = 0; i < wordDocument.AutoTextPlex.CharacterPositions.Count - 2; ++i) {
                    var characterPosition0 = wordDocument.AutoTextPlex.CharacterPositions[i];
                    var characterPosition1 = wordDocument.AutoTextPlex.CharacterPositions[i + 1];

                    // The same index selects the entry name, so AutoTextNames.Strings must line up
                    // with the position table.
                    WriteEntry(characterPosition0, characterPosition1, i);
                }
            }
            // Closes the container, and the next call closes the root, so start and end calls must
            // stay balanced.
            XmlOutput.WriteEndElement();
        }
        XmlOutput.WriteEndElement();
        XmlOutput.WriteEndDocument();
        // Pushes the buffered XML to the underlying output once the document is complete.
        XmlOutput.Flush();
    }

    /// <summary>
    /// Writes one entry: a properties element holding the name and two fixed-value groups, then a
    /// content element for the text between start and end.
    /// </summary>
    private void WriteEntry(int start, int end, int index) {
        XmlOutput.WriteStartElement(
            ResourceStrings.GetString(-1865225572),
            ResourceStrings.GetString(-1865401416),
            ResourceStrings.GetString(-1865396802)
        );
        {
            XmlOutput.WriteStartElement(
                ResourceStrings.GetString(-1865225572),
                ResourceStrings.GetString(-1865401430),
                ResourceStrings.GetString(-1865396802)
            );

            {
                XmlOutput.WriteStartElement(
                    ResourceStrings.GetString(-1865225572),
                    ResourceStrings.GetString(-1865257806),
                    ResourceStrings.GetString(-1865396802)
                );
                {
                    var name = wordDocument.AutoTextNames.Strings[index];
                    // A trailing character with code 1 is stripped, so a name stored as "Sig"
                    // followed by U+0001 is written as "Sig".
                    if (name[name.Length - 1] == 1) name = name.Remove(name.Length - 1);

                    XmlOutput.WriteAttributeString(ResourceStrings.GetString(-1865225572), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865396802), name);
                }
                XmlOutput.WriteEndElement();

                XmlOutput.WriteStartElement(
                    ResourceStrings.GetString(-1865225572),
                    ResourceStrings.GetString(-1865215774),
                    ResourceStrings.GetString(-1865396802)
                );
                {
                    XmlOutput.WriteStartElement(
                        ResourceStrings.GetString(-1865225572),
                        ResourceStrings.GetString(-1865257806),
                        ResourceStrings.GetString(-1865396802)
                    );
                    {
                        // This attribute value is the same for every entry.
                        XmlOutput.WriteAttributeString(
                            ResourceStrings.GetString(-1865225572),
                            ResourceStrings.GetString(-1865397158),
                            ResourceStrings.GetString(-1865396802),
                            ResourceStrings.GetString(-1865401446)
                        );
                    }
                    XmlOutput.WriteEndElement();

                    XmlOutput.WriteStartElement(
                        ResourceStrings.GetString(-1865225572),
                        ResourceStrings.GetString(-1865401460),
                        ResourceStrings.GetString(-1865396802)
                    );
                    {
                        XmlOutput.WriteAttributeString(
                            ResourceStrings.GetString(-1865225572),
                            ResourceStrings.GetString(-1865397158),
                            ResourceStrings.GetString(-1865396802),
                            ResourceStrings.GetString(-1865401346)
                        );
                    }
                    XmlOutput.WriteEndElement();
                }
                XmlOutput.WriteEndElement();

                XmlOutput.WriteStartElement(
                    ResourceStrings.GetString(-1865225572),
                    ResourceStrings.GetString(-1865401376),
                    ResourceStrings.GetString(-1865396802)
                );
                {
                    XmlOutput.WriteStartElement(
                        ResourceStrings.GetString(-1865225572),
                        ResourceStrings.GetString(-1865401392),
                        ResourceStrings.GetString(-1865396802)
                    );
                    {
                        // This is also a fixed value; from entry to entry, only the name and the
                        // range differ.
                        XmlOutput.WriteAttributeString(
                            ResourceStrings.GetString(-1865225572),
                            ResourceStrings.GetString(-1865397158),
                            ResourceStrings.GetString(-1865396802),
                            ResourceStrings.GetString(-1865401407)
                        );
                    }
                    XmlOutput.WriteEndElement();
                }
                XmlOutput.WriteEndElement();
            }
            XmlOutput.WriteEndElement();

            XmlOutput.WriteStartElement(
                ResourceStrings.GetString(-1865225572),
                ResourceStrings.GetString(-1865401805),
                ResourceStrings.GetString(-1865396802)
            );
            // The inherited WriteRange emits the document content from start to end inside this
            // element.
            WriteRange(start, end, false);
            XmlOutput.WriteEndElement();
        }
        XmlOutput.WriteEndElement();
    }
}
