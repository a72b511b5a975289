/*
 * Reads a custom XML part that holds a content type schema and turns its field declarations into
 * ContentTypeProperty entries on the workbook's document properties. The root schema's import
 * elements map namespace prefixes to namespace values. Its properties element lists field
 * references, which are kept as FieldDefinition entries in contentTypeFields. Each non-root schema
 * whose targetNamespace matches some of those entries then fills in property details for the
 * fields it declares. At the end, every completed property is added in index order, and fields no
 * schema declared add nothing.
 */
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.OpenXml
{
    internal sealed class CustomXmlReader : OpenXmlPartReader
    {
        /// <summary>
        /// One field reference taken from the root schema; Property stays null until a matching
        /// element in a non-root schema is read.
        /// </summary>
        internal class FieldDefinition
        {
            public string Name { get; set; }

            public int? MinOccurs { get; set; }

            public string Reference { get; set; }

            public string NamespaceId { get; set; }

            public string NamespaceName { get; set; }

            public ContentTypeProperty Property { get; set; }
        }

        private readonly ExcelFile workbook;

        /// <summary>
        /// Filled by the root schema pass, then read and completed by the non-root schema passes,
        /// so it must be populated before those passes run.
        /// </summary>
        private List<FieldDefinition> contentTypeFields;

        public static void Read(string customXmlPartPath, ReadContext packageContext, ExcelFile workbook)
        {
            new CustomXmlReader(customXmlPartPath, packageContext, workbook).ReadPart();
        }

        private CustomXmlReader(string partPath, ReadContext packageContext, ExcelFile workbook)
            : base(partPath, packageContext)
        {
            this.workbook = workbook;
            this.contentTypeFields = new List<FieldDefinition>();
        }

        protected override bool IsSupported => false;

        /// <summary>
        /// Yields null when the workbook's Tag is not a PreservedWorkbookPart.
        /// </summary>
        protected override PreservedPartBase PreservedPartCore => this.workbook.Tag as PreservedWorkbookPart;

        protected override void AttachPreservedPart()
        {
        }

        protected override void ReadRootElement(XElement root)
        {
            // Any other root element leaves the workbook untouched.
            if (root.Name == "contentTypeSchema")
            {
                this.ReadContentTypeProperties(root);
            }
        }

        private void ReadContentTypeProperties(XElement contentTypeSchema)
        {
            // Schemas are handled in document order, so a non-root schema placed before the root
            // schema finds no field definitions yet and is skipped.
            foreach (var schemaElement in contentTypeSchema.Elements)
            {
                if (schemaElement.Name == "schema")
                {
                    if (schemaElement.AttributeAsBoolean("root", false) == true)
                    {
                        this.ReadRootSchema(schemaElement);
                    }
                    else
                    {
                        this.ReadSchema(schemaElement);
                    }
                }
            }

            // Only fields matched by a non-root schema have a Property; OrderBy is stable, so
            // properties with equal indexes keep their definition order.
            this.workbook.DocumentProperties.ContentType.AddRange(this.contentTypeFields
                .Where(item => item.Property != null)
                .Select(item => item.Property)
                .OrderBy(item => item.Index));
        }

        private void ReadRootSchema(XElement schema)
        {
            // The schema's attributes include its namespace declarations, which are searched by
            // value to recover the prefix of each imported namespace.
            List<KeyValuePair<string, string>> schemaAttributes = schema.Attributes.ToList();

            Dictionary<string, string> namespaces = new Dictionary<string, string>();

            foreach (var schemaElement in schema.Elements)
            {
                switch (schemaElement.Name)
                {
                    case "import":
                        string namespaceId = schemaElement["namespace"];

                        if (string.IsNullOrEmpty(namespaceId))
                        {
                            continue;
                        }

                        // Example: attribute xmlns:ns2 with value U and import namespace U give
                        // key xmlns:ns2, trimmed below to ns2, so namespaces maps ns2 to U.
                        string namespaceName = schemaAttributes.FirstOrDefault(item => item.Value == namespaceId).Key;

                        if (namespaceName != null && namespaceName.Contains(':'))
                        {
                            namespaceName = namespaceName.Split(':')[1];
                        }

                        // An unmatched namespace or an already mapped prefix is skipped, so the
                        // first import for a prefix wins.
                        if (string.IsNullOrEmpty(namespaceName) || namespaces.ContainsKey(namespaceName))
                        {
                            continue;
                        }

                        namespaces.Add(namespaceName, namespaceId);

                        break;
                    case "element":
                        // Only the element named properties holds the field list, and only imports
                        // that come before it in the schema are available to resolve its prefixes.
                        if (schemaElement["name"] == "properties")
                        {
                            this.ReadFieldDefinitions(schemaElement, namespaces);
                        }
                        break;
                }
            }
        }

        private void ReadSchema(XElement schema)
        {
            string namespaceId = schema["targetNamespace"];

            // This is a lazy query, evaluated again on each use, so a field whose Property was set
            // by ReadField is no longer picked by later lookups.
            var validFields = this.contentTypeFields.Where(item => item.NamespaceId == namespaceId);

            if (validFields.Count() == 0)
            {
                return;
            }

            foreach (var schemaElement in schema.Elements)
            {
                if (schemaElement.Name == "element")
                {
                    string fieldName = schemaElement["name"];

                    // A field matches by its bare name or by a reference ending in ':' plus the
                    // name; skipping fields that already have a Property means a repeated name
                    // fills the next unfilled field.
                    var field = validFields.FirstOrDefault(field => field.Property == null && (field.Name == fieldName || field.Reference.EndsWith(":" + fieldName)));

                    if (field != null)
                    {
                        this.ReadField(schemaElement, field);
                    }
                }
            }
        }

        private void ReadFieldDefinitions(XElement propertiesElement, Dictionary<string, string> namespaces)
        {
            // Walks properties, complexType, sequence, the element named documentManagement,
            // complexType and all, each step taking the first matching direct child; if any step
            // is missing, no fields are read.
            if (this.TryGetFirstElementOrDefault(propertiesElement, child => child.Name == "complexType", out var complexTypeElement) &&
                this.TryGetFirstElementOrDefault(complexTypeElement.Value, child => child.Name == "sequence", out var sequenceElement) &&
                this.TryGetFirstElementOrDefault(sequenceElement.Value, child => child.Name == "element" && child["name"] == "documentManagement", out var documentManagementElement) &&
                this.TryGetFirstElementOrDefault(documentManagementElement.Value, child => child.Name == "complexType", out var documentManagementComplexTypeElement) &&
                this.TryGetFirstElementOrDefault(documentManagementComplexTypeElement.Value, child => child.Name == "all", out var documentManagementAllElement))
            {
                foreach (var fieldElement in documentManagementAllElement.Value.Elements)
                {
                    if (fieldElement.Name == "element")
                    {
                        // -1 is the fallback for a missing attribute and becomes a null MinOccurs.
                        int minOccurs = fieldElement.AttributeAsInt("minOccurs", -1);
                        FieldDefinition field = new FieldDefinition()
                        {
                            Reference = fieldElement["ref"],
                            MinOccurs = minOccurs > -1 ? minOccurs : default(int?)
                        };

                        // Example: ref ns2:Title with ns2 mapped gives Name Title, NamespaceName
                        // ns2 and the mapped NamespaceId; an unmapped prefix or a ref without a
                        // colon leaves these null, so no schema matches the field by namespace.
                        if (field.Reference.Contains(':'))
                        {
                            string[] splittedName = field.Reference.Split(':');
                            string namespaceName = splittedName[0];

                            if (namespaces.ContainsKey(namespaceName))
                            {
                                field.NamespaceId = namespaces[namespaceName];
                                field.NamespaceName = namespaceName;
                                field.Name = splittedName[1];
                            }
                        }

                        // Every element is kept, even when its prefix was not resolved.
                        this.contentTypeFields.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the property for a matched field from the schema element's attributes; the flag
        /// attributes that are absent leave the new property's own defaults in place.
        /// </summary>
        private void ReadField(XElement fieldElement, FieldDefinition field)
        {
            field.Property = new ContentTypeProperty();
            field.Property.NameAttribute = field.Name;

            if (fieldElement.TryGetAttribute<int>("index", out int index))
            {
                field.Property.Index = index;
            }

            // required takes precedence: required true gives Nillable false, and nillable is read
            // only when required is absent.
            if (fieldElement.TryGetAttribute<bool>("required", out bool required))
            {
                field.Property.Nillable = !required;
            }

            else if (fieldElement.TryGetAttribute<bool>("nillable", out bool nillable))
            {
                field.Property.Nillable = nillable;
            }

            if (fieldElement.TryGetAttribute<bool>("hidden", out bool hidden))
            {
                field.Property.Hidden = hidden;
            }

            if (fieldElement.TryGetAttribute<bool>("readOnly", out bool readOnly))
            {
                field.Property.ReadOnly = readOnly;
            }

            if (fieldElement.TryGetAttribute<bool>("percentage", out bool percentage))
            {
                field.Property.Percentage = percentage;
            }

            field.Property.Value = fieldElement["default"];
            field.Property.Description = fieldElement["description"];
            field.Property.Format = fieldElement["format"];
            field.Property.LCID = fieldElement["LCID"];
            field.Property.DisplayName = fieldElement["displayName"];
            field.Property.InternalName = fieldElement["internalName"];
            field.Property.Value = fieldElement["default"];

            // Example: a restriction with base dms:Text stores Type Text; a base without a prefix
            // is kept as is.
            if (this.TryGetFirstElementOrDefault(fieldElement, child => child.Name == "simpleType", out var simpleTypeElement))
            {
                if (this.TryGetFirstElementOrDefault(simpleTypeElement.Value, child => child.Name == "restriction", out var restrictionElement))
                {
                    field.Property.Type = restrictionElement.Value["base"];

                    if (field.Property.Type.Contains(':'))
                    {
                        field.Property.Type = field.Property.Type.Split(':')[1];
                    }
                }
            }
        }

        /// <summary>
        /// Looks only at direct children and stops at the first match; result stays null and the
        /// method returns false when none matches, so callers read .Value only after true.
        /// </summary>
        private bool TryGetFirstElementOrDefault(XElement element, Func<XElement, bool> selector, out XElement? result)
        {
            result = default;

            foreach (var child in element.Elements)
            {
                if (selector(child))
                {
                    result = child;
                    break;
                }
            }

            return result != null;
        }
    }
}
