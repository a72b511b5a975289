/*
 * Writes a package's core document properties as one XML part. Building a subclass first creates
 * the part's entry in the package of the given FontCollection2 and registers a relationship to it,
 * then passes that entry to ContentPartBase. The sealed WriteCoreProperties gets the values from
 * GetCoreProperties and writes one root element whose children come in a fixed order, with
 * WriteKeywords and WriteDate handling the values that need more than a plain element.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class CorePropertiesPartBase : ContentPartBase {
    /// <summary>
    /// Supplies the values to write; returning null is allowed and yields an empty CoreProperties.
    /// </summary>
    protected abstract CoreProperties GetCoreProperties();

    /// <summary>
    /// The entry comes from a static helper in the base-constructor argument, so it exists and is
    /// registered before any ContentPartBase code runs.
    /// </summary>
    internal CorePropertiesPartBase(FontCollection2 collection)
        : base(CreateEntry(collection)) {
    }

    [SpecialName]
    protected override EntryContainerBase GetRootPart() {
        throw new NotSupportedException();
    }

    private static ResourceEntry CreateEntry(FontCollection2 collection) {
        ResourceEntry entry = collection.GetPackage().CreateEntry(
            PackageNames.PackageNameTable.GetCorePropertiesPartName(),
            PackageNames.PackageNameTable.GetCorePropertiesContentType(),
            true,
            true,
            false
        );
        // The relationship is added right after the entry is created, so the entry is reachable
        // from the collection's relationships once the constructor returns.
        collection.GetRelationships().Add(PackageNames.PackageNameTable.GetCorePropertiesRelationshipType(), entry);
        return entry;
    }

    protected sealed override void WriteCoreProperties(XmlWriterWrapper writer) {
        // The fallback keeps the root element and its namespace declarations in the output even
        // when there are no values.
        CoreProperties properties = (GetCoreProperties() ?? new CoreProperties());
        using (XmlWriterWrapper.ElementScope scope = writer.WriteStartElement(
            PackageNames.PackageNameTable.GetCorePropertiesElementName(),
            ResourceStrings.GetString(-1865215585),
            ResourceStrings.GetString(-1865215606)
        )) {
            // The value declared first is reused below as the namespace of several children, and
            // the value declared second is the namespace of the date elements in WriteDate.
            writer.WriteNamespaceDeclaration(ResourceStrings.GetString(-1865215940), ResourceStrings.GetString(-1865215965));
            writer.WriteNamespaceDeclaration(ResourceStrings.GetString(-1865215988), ResourceStrings.GetString(-1865215874));
            writer.WriteNamespaceDeclaration(ResourceStrings.GetString(-1865215906), ResourceStrings.GetString(-1865215921));
            writer.WriteNamespaceDeclaration(ResourceStrings.GetString(-1865215828), ResourceStrings.GetString(-1865215854));
            // Each plain value goes through WriteElement with either the first declared namespace
            // or the root element's own namespace argument.
            writer.WriteElement(ResourceStrings.GetString(-1865214050), ResourceStrings.GetString(-1865215965), properties.GetTitle());
            writer.WriteElement(ResourceStrings.GetString(-1865214036), ResourceStrings.GetString(-1865215965), properties.GetSubject());
            writer.WriteElement(ResourceStrings.GetString(-1865214161), ResourceStrings.GetString(-1865215965), properties.GetCreator());
            // Keywords sit between creator and description and can expand into nested elements, so
            // they use their own helper.
            WriteKeywords(writer, properties.GetKeywords());
            writer.WriteElement(ResourceStrings.GetString(-1865214191), ResourceStrings.GetString(-1865215965), properties.GetDescription());
            writer.WriteElement(ResourceStrings.GetString(-1865214111), ResourceStrings.GetString(-1865215606), properties.GetLastModifiedBy());
            writer.WriteElement(ResourceStrings.GetString(-1865214021), ResourceStrings.GetString(-1865215606), properties.GetRevision());
            WriteDate(writer, ResourceStrings.GetString(-1865214147), properties.GetCreated());
            WriteDate(writer, ResourceStrings.GetString(-1865214134), properties.GetModified());
            writer.WriteElement(ResourceStrings.GetString(-1865215774), ResourceStrings.GetString(-1865215606), properties.GetCategory());
            writer.WriteElement(ResourceStrings.GetString(-1865215789), ResourceStrings.GetString(-1865215606), properties.GetContentStatus());
            writer.WriteElement(ResourceStrings.GetString(-1865214116), ResourceStrings.GetString(-1865215606), properties.GetLastPrinted());
            writer.WriteElement(ResourceStrings.GetString(-1865264271), ResourceStrings.GetString(-1865215606), properties.GetVersion());
            writer.WriteElement(ResourceStrings.GetString(-1865083122), ResourceStrings.GetString(-1865215965), properties.GetIdentifier());
            writer.WriteElement(ResourceStrings.GetString(-1865214096), ResourceStrings.GetString(-1865215965), properties.GetLanguage());
        }
    }

    /// <summary>
    /// Writes nothing for an empty list; otherwise one element holds every keyword with a non-null
    /// value, in list order. A keyword whose Language is set and differs from the list's language
    /// gets its own child element with that language passed to WriteXmlSpace, while the rest go
    /// straight into the parent's text.
    /// </summary>
    private static void WriteKeywords(XmlWriterWrapper writer, CoreProperties.KeywordList keywords) {
        if (keywords.Count <= 0) {
            return;
        }
        using (XmlWriterWrapper.ElementScope scope = writer.WriteStartElement(ResourceStrings.GetString(-1865214193), ResourceStrings.GetString(-1865215606))) {
            writer.WriteXmlSpace(keywords.GetLanguage());
            foreach (CoreProperties.Keyword item in keywords) {
                if (item.GetValue() != null) {
                    if (item.Language != null && item.Language != keywords.GetLanguage()) {
                        using XmlWriterWrapper.ElementScope valueScope = writer.WriteStartElement(ResourceStrings.GetString(-1865273197), ResourceStrings.GetString(-1865215606));
                        writer.WriteXmlSpace(item.Language);
                        writer.WriteValue(item.GetValue());
                    } else {
                        writer.WriteValue(item.GetValue());
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null date writes no element; a set date becomes one element holding an extra declaration
    /// from WriteXmlnsDeclaration followed by the DateTimeOffset value.
    /// </summary>
    private static void WriteDate(XmlWriterWrapper writer, string elementName, DateTimeOffset? date) {
        if (!date.HasValue) {
            return;
        }
        using (XmlWriterWrapper.ElementScope scope = writer.WriteStartElement(elementName, ResourceStrings.GetString(-1865215874))) {
            writer.WriteXmlnsDeclaration(ResourceStrings.GetString(-1865214211));
            writer.WriteValue(date.Value);
        }
    }
}
