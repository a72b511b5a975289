/*
 * A base for OpenXML part writers that replays preserved markup, stored as serialized XML text,
 * into an XmlElementWriter. Each SerializeContentMarkupElements overload parses text with
 * XmlReaderElement.Read and hands each element it reports to _writeXmlReaderElement, which copies
 * the attributes and recurses into the children. Attributes in one particular namespace hold keys
 * of preserved relationships. SerializeRelationship re-creates each of these in the current
 * package container, and the new relationship id is written in place of the key. Subclasses supply
 * the OpenXmlNameProvider used to name internal relationship targets.
 */
using System.Collections.Generic;
using GemBox.Collections;
using GemBox.Packaging;
using GemBox.Packaging.Preservation;
using GemBox.Xml;
using System.IO;

namespace GemBox.Office.OpenXml
{
    internal abstract class OpenXmlPartWriter : OpenXmlPartItemCategoryManager
    {
        protected abstract OpenXmlNameProvider GetNameProviderCore();

        protected OpenXmlPartWriter(OpenXmlPartItemCategoryManager manager) : base(manager)
        {
        }

        protected OpenXmlNameProvider GetNameProvider()
        {
            return GetNameProviderCore();
        }

        internal void SerializeContentMarkupElements(XmlElementWriter xmlWriter, SharedList<MarkupElement> markup)
        {
            // Each element uses its own AssociatedRelationshipParts when present, and falls back
            // to TryGetPreservedRelationships otherwise.
            XmlReaderElement.Read(new StringReader(markup.GetText()), _ =>
                                                                      _writeXmlReaderElement(xmlWriter, _, _.AssociatedRelationshipParts ?? TryGetPreservedRelationships()), null, null);
        }

        /// <summary>
        /// Returns false and writes nothing when markup holds no text for path.
        /// </summary>
        internal bool SerializeContentMarkupElements(XmlElementWriter xmlWriter, MarkupElements markup, string path)
        {
            string serializedMarkupElementsForPath = markup.GetMarkupElementsText(path);
            if (serializedMarkupElementsForPath != null)
            {
                XmlReaderElement.Read(new StringReader(serializedMarkupElementsForPath), _ => _writeXmlReaderElement(xmlWriter, _, _.AssociatedRelationshipParts ?? TryGetPreservedRelationships()), null, null);
                return true;
            }
            return false;
        }

        internal void SerializeContentMarkupElements(XmlElementWriter xmlWriter, MarkupElements markup)
        {
            // Replays every stored text in turn and skips null entries.
            foreach (string serializedMarkupElementsForPath in markup.GetMarkupElementsTexts())
                if (serializedMarkupElementsForPath != null)
                    XmlReaderElement.Read(new StringReader(serializedMarkupElementsForPath), _ =>
                                                                                             _writeXmlReaderElement(xmlWriter, _, _.AssociatedRelationshipParts ?? TryGetPreservedRelationships()), null, null);
        }

        /// <summary>
        /// Internal targets get a part name from the name provider, so the relationship points at
        /// the part as it is named in the package being written. External targets are kept as
        /// given.
        /// </summary>
        protected Relationship SerializeRelationship(PreservedRelationship preservedRelationship)
        {
            if (!preservedRelationship.IsExternal())
                return GetPackage().GetCurrentContainer().AddRelationship(
                    preservedRelationship.GetRelationshipType(), GetNameProvider().GeneratePartName(preservedRelationship.GetInternalTarget()));

            return GetPackage().GetCurrentContainer().AddRelationship(
                preservedRelationship.GetRelationshipType(),
                preservedRelationship.GetExternalTarget());
        }

        private void _writeXmlReaderElement(XmlElementWriter xmlWriter, XmlReaderElement readerElement, IDictionary<string, PreservedRelationship> relationshipParts)
        {
            using (xmlWriter.WriteStartElement(readerElement.GetName()))
            {
                // The enumerator is disposed in finally, so it is released even when a
                // relationship lookup throws.
                var attributes = readerElement.GetAttributes().GetEnumerator();
                try
                {
                    while (attributes.MoveNext())
                    {
                        XAttribute attribute = attributes.Current;

                        if (attribute.Name.GetNamespaceName() == StringResources.Get(-803127841))
                        {
                            // The attribute value is a key into relationshipParts, and a missing
                            // key makes the indexer throw. Each such attribute adds a new
                            // relationship to the container.
                            xmlWriter.WriteAttributeString(attribute.Name, SerializeRelationship(relationshipParts[attribute.Value]).GetRelationshipId());
                        }
                        else if (attribute.Name.GetNamespaceName() == StringResources.Get(-803128811))
                        {
                            // Skipped when the writer already maps the attribute's value to a
                            // prefix equal to the attribute's local name, so an existing mapping
                            // is not written again.
                            if (attribute.Name.GetLocalName() != xmlWriter.LookupPrefix(attribute.Value))
                                xmlWriter.WriteAttributeString(attribute.Name, attribute.Value);
                        }
                        else
                        {
                            xmlWriter.WriteAttributeString(attribute.Name, attribute.Value);
                        }
                    }
                }
                finally
                {
                    attributes.Dispose();
                }

                if (readerElement.HasChildren())
                {
                    using (IEnumerator<XmlReaderElement> childElements = readerElement.GetAllChildren())
                    {
                        while (childElements.MoveNext())
                        {
                            XmlReaderElement childElement = childElements.Current;
                            // Children reuse the parent's relationshipParts instead of resolving
                            // their own.
                            _writeXmlReaderElement(xmlWriter, childElement, relationshipParts);
                        }
                    }
                }
                else
                {
                    // An element without child elements writes its text inside its own tag.
                    xmlWriter.WriteString(readerElement.GetText<string>());
                }
            }
        }
    }
}
