/*
 * Serializes a pivot cache into the XML of a pivot cache definition part, and writes its companion
 * records part along the way. Write builds a fresh writer per cache, and the root element is
 * produced by WritePivotCacheDefinition through the WriteRootElement override. That method first
 * finds which cache fields any pivot table on any worksheet uses, writes the records part with
 * that set and links it by relationship, then emits cache source, cache fields with shared items
 * and groups, hierarchies and preserved raw XML in schema order. Writing cache items fills the
 * calculatedItems list, which is read later for the calculatedItems element, so cache fields must
 * be written before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.PivotTables;

namespace GemBox.Spreadsheet.OpenXml
{
    internal sealed class PivotCacheWriter : OpenXmlPartWriter
    {
        /// <summary>
        /// Invariant pattern with seconds precision only; fractional seconds and any offset or kind
        /// information are dropped when date items are written.
        /// </summary>
        const string dateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        /// <summary>
        /// Each call builds its own writer, so calculatedItems always starts empty for the cache
        /// being written.
        /// </summary>
        public static string Write(WriteContext packageContext, PivotCache pivotCache)
        {
            return new PivotCacheWriter(packageContext, pivotCache).WritePart();
        }

        /// <summary>
        /// Filled as a side effect of WriteCacheItems with every item flagged IsCalculated, from
        /// both shared items and group items, in the order they are written; read by
        /// WriteCalculatedItems afterwards.
        /// </summary>
        readonly List<PivotCacheItem> calculatedItems = new List<PivotCacheItem>();
        readonly PivotCache pivotCache;
        readonly PreservedPivotCachePart preservedPart;

        PivotCacheWriter(WriteContext packageContext, PivotCache pivotCache)
            : base(packageContext)
        {
            this.pivotCache = pivotCache;
            // The Tag holds the preserved part when one was attached to the cache; otherwise an
            // empty part is created so later code can read preserved attributes and fragments
            // without checking the part itself for null.
            this.preservedPart = (pivotCache.Tag as PreservedPivotCachePart) ?? new PreservedPivotCachePart();
        }

        protected override bool HasData
        {
            get { return true; }
        }

        protected override PreservedPartBase PreservedPartCore
        {
            get { return this.preservedPart; }
        }

        protected override string DesiredPartPath
        {
            get { return "/xl/pivotCache/pivotCacheDefinition1.xml"; }
        }

        protected override string PartContentType
        {
            get { return SpreadsheetTransitionalPartTypes.PivotCacheDefinition.ContentType; }
        }

        protected override void WriteRootElement(XWriter writer)
        {
            WritePivotCacheDefinition(writer);
        }

        #region PivotCacheDefinition

        void WritePivotCacheDefinition(XWriter writer)
        {
            writer.WriteStartElement(SpreadsheetTransitionalPartTypes.PivotCacheDefinition.CommonPrefixedRootElement);
            writer.WriteNamespace(SpreadsheetTransitionalPartTypes.PivotCacheDefinition.CommonRootNamespacePrefix, SpreadsheetTransitionalPartTypes.PivotCacheDefinition.RootNamespace);
            writer.WriteNamespace(OpenXmlTransitionalPartTypes.RelationshipsOffice.CommonRootNamespacePrefix,
                OpenXmlTransitionalPartTypes.RelationshipsOffice.RootNamespace);

            // Register PivotCacheRecords part if exists.
            var usedCacheField = GetUsedCacheField(pivotCache);
            // The records part is written here, before any attribute of this element, because its
            // relationship id must be known for r:id. The returned path is made relative to this
            // part, and GetOrAdd reuses an id if the same relationship already exists.
            string sourceRelationshipId = this.Relationships.GetOrAdd(
                    SpreadsheetTransitionalPartTypes.PivotCacheRecords.SourceRelationship,
                    PackagePathHelper.GetRelativePath(this.PartPath, PivotCacheRecordsWriter.Write(this.PackageContext, this.pivotCache, usedCacheField)),
                    false
                );

            writer.WriteAttribute("r:id", sourceRelationshipId);
            // Version attributes are fixed at 3 regardless of the data, and recordCount below is
            // always written as 0.
            writer.WriteAttribute("createdVersion", 3);
            writer.WriteAttribute("refreshedVersion", 3);
            writer.WriteAttribute("minRefreshableVersion", 3);
            writer.WriteAttribute("refreshOnLoad", this.pivotCache.RefreshOnLoad);
            // Preserved flags are written only when they were present, so an absent value leaves
            // the attribute out and its default applies.
            if (this.preservedPart.SaveData != null)
                writer.WriteAttribute("saveData", (bool) this.preservedPart.SaveData);
            if (this.preservedPart.MissingItemsLimit != null)
                writer.WriteAttribute("missingItemsLimit", (int) this.preservedPart.MissingItemsLimit);
            writer.WriteAttribute("recordCount", 0);

            // Preserved fragments are looked up by element name and written raw at their schema
            // position among the generated children.
            var preservedFragment = this.preservedPart.PivotCacheOpenXmlFragment;

            // A model worksheet source is written from its properties, a preserved one is copied
            // as its stored XML, and any other source type produces no cacheSource element.
            if (pivotCache.CacheSource is WorksheetSource)
                WriteCacheSource(writer);
            else if (pivotCache.CacheSource is PreservedWorksheetSource preservedWorksheetSource)
                writer.WriteRaw(preservedWorksheetSource.Xml);

            WriteCacheFields(writer, usedCacheField);
            WriteCacheHierarchies(writer, pivotCache.CacheHierarchies);

            // The order of these writes follows the element sequence of the definition.
            // calculatedItems sits between tupleCache and calculatedMembers and is written only
            // when WriteCacheFields has collected at least one calculated item.
            writer.WriteRaw(preservedFragment["kpis"]);
            writer.WriteRaw(preservedFragment["tupleCache"]);
            if (this.calculatedItems.Count > 0) WriteCalculatedItems(writer);
            writer.WriteRaw(preservedFragment["calculatedMembers"]);
            writer.WriteRaw(preservedFragment["dimensions"]);
            writer.WriteRaw(preservedFragment["measureGroups"]);
            writer.WriteRaw(preservedFragment["maps"]);
            writer.WriteRaw(preservedFragment["extLst"]);

            writer.WriteEndElement();
        }

        void WriteCacheSource(XWriter writer)
        {
            writer.WriteStartElement("cacheSource");
            writer.WriteAttribute("type", OpenXmlConvert.FromPivotCacheSourceType(this.pivotCache.CacheSource.SourceType));

            // The cast holds because this method is called only when CacheSource is a
            // WorksheetSource.
            WriteWorksheetSource(writer, (WorksheetSource)this.pivotCache.CacheSource);

            writer.WriteEndElement();
        }

        static void WriteWorksheetSource(XWriter writer, WorksheetSource source)
        {
            writer.WriteStartElement("worksheetSource");
            // A named range takes precedence over a cell range; when neither is set, an empty
            // worksheetSource element is written.
            if (!String.IsNullOrEmpty(source.NamedRange))
            {
                writer.WriteAttribute("name", source.NamedRange);
            }
            else if (source.CellRange != null)
            {
                writer.WriteAttribute("ref", source.CellRange.Name);
                // The sheet name comes from the worksheet that owns the cell range.
                writer.WriteAttribute("sheet", source.CellRange.Parent.Name);
            }

            writer.WriteEndElement();
        }

        void WriteCacheFields(XWriter writer, Dictionary<PivotCacheField, object> usedCacheFields)
        {
            writer.WriteStartElement("cacheFields");
            writer.WriteAttribute("count", pivotCache.CacheFields.Count);
            foreach (var cacheField in pivotCache.CacheFields)
            {
                // Whether a field counts as used is taken from membership in the set built by
                // GetUsedCacheField.
                WriteCacheField(writer, cacheField, usedCacheFields.ContainsKey(cacheField));
            }

            writer.WriteEndElement();
        }

        void WriteCacheField(XWriter writer, PivotCacheField cacheField, bool fieldIsUsed)
        {
            writer.WriteStartElement("cacheField");
            writer.WriteAttribute("name", cacheField.Name);

            if (cacheField.HasCaption)
                writer.WriteAttribute("caption", cacheField.Caption);
            if (cacheField.IsCalculated)
                writer.WriteAttribute("formula", cacheField.Formula);
            // databaseField is 0 for calculated fields and for fields that have a group but no
            // items of their own; for all other fields the attribute is omitted.
            if (cacheField.IsCalculated || (cacheField.CacheItems.Count == 0 && cacheField.FieldGroup != null))
                writer.WriteAttribute("databaseField", 0);

            // No format gives 0; a built-in FormatId is written as is; otherwise the format is
            // registered in the stylesheet and its index is offset by 164, so an index of 2 yields
            // 166. Because ?? is lazy, registration happens only when FormatId is null.
            int numFmtId = cacheField.Number == null
                ? 0
                : cacheField.Number.FormatId ?? 164 + PackageContext.StyleSheet.Numbers.GetOrAdd(cacheField.Number);

            writer.WriteAttribute("numFmtId", numFmtId);
            writer.WriteAttribute("hierarchy", cacheField.Hierarchy);
            writer.WriteAttribute("level", cacheField.Level);

            // Preserved data is looked up per field, and its fragments hold the raw mpMap and
            // extLst children.
            var preservedCacheField = this.preservedPart.PivotCacheFields[cacheField];
            var preservedFragment = preservedCacheField.PivotCacheFieldOpenXmlFragment;

            // sharedItems must precede fieldGroup, mpMap and extLst inside cacheField.
            WriteSharedItems(writer, cacheField, fieldIsUsed, preservedCacheField);

            if (cacheField.FieldGroup != null)
                WriteFieldGroup(writer, cacheField.FieldGroup);

            writer.WriteRaw(preservedFragment["mpMap"]);
            writer.WriteRaw(preservedFragment["extLst"]);

            writer.WriteEndElement();
        }

        void WriteSharedItems(XWriter writer, PivotCacheField cacheField, bool fieldIsUsed, PreservedPivotCachePart.PreservedPivotCacheField preservedCacheField)
        {
            writer.WriteStartElement("sharedItems");
            // Preserved flag attributes, when any were set, are written unchanged instead of being
            // recomputed from the current items.
            if (preservedCacheField.AreSharedItemsAttributesSet)
                WritePreservedSharedItemsAttributes(writer, preservedCacheField);
            else
                WriteSharedItemsAttributes(writer, cacheField);

            // Items and their count are listed only when a pivot table or the field's own IsUsed
            // flag marks the field as used and it has items; otherwise sharedItems carries only
            // the flag attributes.
            if ((fieldIsUsed || cacheField.IsUsed) && cacheField.CacheItems.Count > 0)
            {
                writer.WriteAttribute("count", cacheField.CacheItems.Count);
                WriteCacheItems(writer, cacheField.CacheItems);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Derives the type flags of sharedItems from the values of the field's items and writes
        /// only those that differ from their defaults.
        /// </summary>
        void WriteSharedItemsAttributes(XWriter writer, PivotCacheField cacheField)
        {
            // If flag element attribute is omitted, its parent element has the default value of false, except where individually specified otherwise.
            bool containsBlank = false, containsDate = false, containsInteger = true, containsNumber = false, containsOthers = false, longText = false;

            // Worked example: items 1, 2.5 and a blank set containsNumber and containsBlank, and
            // 2.5 clears containsInteger. Output is containsString=0, containsBlank=1 and
            // containsNumber=1, with no containsMixedTypes, no containsSemiMixedTypes and no
            // containsInteger. With no items at all, only containsSemiMixedTypes=0 and
            // containsString=0 are written.
            foreach (var cacheItem in cacheField.CacheItems)
            {
                var cacheValue = cacheItem.Value;
                PivotCacheValueType valueType = cacheValue.ValueType;
                switch (valueType)
                {
                    case PivotCacheValueType.NoValue:
                        containsBlank = true;
                        break;
                    case PivotCacheValueType.DateTime:
                        containsDate = true;
                        containsInteger = false;
                        break;
                    case PivotCacheValueType.Numeric:
                        containsNumber = true;

                        // A value counts as integral only if its invariant string parses as an
                        // int. 3 passes, 2.5 fails, 3000000000 fails because it exceeds the int
                        // range, and 1E+20 fails because of exponent notation.
                        double value = ((PivotCacheNumericValue)cacheValue).Value;
                        var stringNumericValue = value.ToString(CultureInfo.InvariantCulture);
                        int integerValue;
                        if (containsInteger && !int.TryParse(stringNumericValue, out integerValue))
                        {
                            containsInteger = false;
                        }
                        break;
                    case PivotCacheValueType.Boolean:
                    case PivotCacheValueType.Character:
                    case PivotCacheValueType.Error:
                        containsOthers = true;
                        // longText is set once any string value is longer than 255 characters;
                        // Boolean and error values only set containsOthers.
                        if (cacheValue.ValueType == PivotCacheValueType.Character &&
                            longText == false &&
                            ((PivotCacheCharacterValue)cacheValue).Value.Length > 255)
                        {
                            longText = true;
                        }
                        break;
                }
            }

            // containsMixedTypes | (containsString | containsError | containsBoolean) & (containsNumber | containsDate) | containsNumber & containsDate
            if (containsOthers && containsNumber || containsOthers && containsDate || containsNumber && containsDate)
                writer.WriteAttribute("containsMixedTypes", 1);

            // containsSemiMixedTypes = containsString | containsError | containsBoolean | containsNumber | containsDate | containsBlank
            if (!(containsOthers | containsBlank))
                writer.WriteAttribute("containsSemiMixedTypes", 0);

            // containsString
            if (!containsOthers)
                writer.WriteAttribute("containsString", 0);

            // containsBlank
            if (containsBlank)
                writer.WriteAttribute("containsBlank", 1);

            // When dates are present, containsNumber and containsInteger are never written, even
            // if numbers exist. For example, a date plus a number gives containsMixedTypes=1,
            // containsSemiMixedTypes=0, containsString=0 and containsDate=1, and containsNonDate
            // is left out because a number is present.
            if (containsDate)
            {
                // containsDate = containsDate & (containsString | containsError | containsBoolean | containsNumber | containsBlank)
                writer.WriteAttribute("containsDate", 1);

                // containsNonDate = containsDate & !(containsString | containsError | containsBoolean | containsNumber | containsBlank)
                if (!containsOthers && !containsNumber)
                    writer.WriteAttribute("containsNonDate", 0);
            }
            else
            {
                // containsNumber = containsNumber & (containsString | containsError | containsBoolean | containsDate | containsBlank)
                if (containsNumber)
                    writer.WriteAttribute("containsNumber", 1);

                // containsInteger = containsNumber & containsInteger
                if (containsNumber && containsInteger)
                    writer.WriteAttribute("containsInteger", 1);
            }

            // longText
            if (longText)
                writer.WriteAttribute("longText", 1);
        }

        /// <summary>
        /// Writes each preserved flag whose value is present; null flags are left out so their
        /// defaults apply.
        /// </summary>
        void WritePreservedSharedItemsAttributes(XWriter writer, PreservedPivotCachePart.PreservedPivotCacheField preservedCacheField)
        {
            if (preservedCacheField.ContainsMixedTypes != null)
                writer.WriteAttribute("containsMixedTypes", (bool) preservedCacheField.ContainsMixedTypes);
            if (preservedCacheField.ContainsSemiMixedTypes != null)
                writer.WriteAttribute("containsSemiMixedTypes", (bool) preservedCacheField.ContainsSemiMixedTypes);
            if (preservedCacheField.ContainsString != null)
                writer.WriteAttribute("containsString", (bool) preservedCacheField.ContainsString);
            if (preservedCacheField.ContainsBlank != null)
                writer.WriteAttribute("containsBlank", (bool) preservedCacheField.ContainsBlank);
            if (preservedCacheField.ContainsDate != null)
                writer.WriteAttribute("containsDate", (bool) preservedCacheField.ContainsDate);
            if (preservedCacheField.ContainsNonDate != null)
                writer.WriteAttribute("containsNonDate", (bool) preservedCacheField.ContainsNonDate);
            if (preservedCacheField.ContainsNumber != null)
                writer.WriteAttribute("containsNumber", (bool) preservedCacheField.ContainsNumber);
            if (preservedCacheField.ContainsInteger != null)
                writer.WriteAttribute("containsInteger", (bool) preservedCacheField.ContainsInteger);
            if (preservedCacheField.LongText != null)
                writer.WriteAttribute("longText", (bool) preservedCacheField.LongText);
        }

        /// <summary>
        /// The cacheHierarchies element is always written, with count 0 when the collection is
        /// empty.
        /// </summary>
        void WriteCacheHierarchies(XWriter writer, PivotCacheHierarchyCollection cacheHierarchies)
        {
            writer.WriteStartElement("cacheHierarchies");
            writer.WriteAttribute("count", cacheHierarchies.Count);
            foreach (var hierarchy in cacheHierarchies)
            {
                WriteCacheHierarchy(writer, hierarchy);
            }

            writer.WriteEndElement();
        }

        void WriteCacheHierarchy(XWriter writer, PivotCacheHierarchy cacheHierarchy)
        {
            writer.WriteStartElement("cacheHierarchy");
            writer.WriteAttribute("uniqueName", cacheHierarchy.UniqueName);
            writer.WriteAttribute("caption", cacheHierarchy.Caption);
            writer.WriteAttribute("measure", cacheHierarchy.Measure, "d");
            writer.WriteAttribute("set", cacheHierarchy.Set, "d");
            writer.WriteAttribute("parentSet", cacheHierarchy.ParentSet);
            writer.WriteAttribute("iconSet", cacheHierarchy.IconSet);
            writer.WriteAttribute("attribute", cacheHierarchy.Attribute, "d");
            writer.WriteAttribute("time", cacheHierarchy.Time, "d");
            writer.WriteAttribute("keyAttribute", cacheHierarchy.KeyAttribute, "d");
            writer.WriteAttribute("defaultMemberUniqueName", cacheHierarchy.DefaultMemberUniqueName);
            writer.WriteAttribute("allUniqueName", cacheHierarchy.AllUniqueName);
            writer.WriteAttribute("allCaption", cacheHierarchy.AllCaption);
            writer.WriteAttribute("dimensionUniqueName", cacheHierarchy.DimensionUniqueName);
            writer.WriteAttribute("displayFolder", cacheHierarchy.DisplayFolder);
            writer.WriteAttribute("measureGroup", cacheHierarchy.MeasureGroup);
            writer.WriteAttribute("measures", cacheHierarchy.Measures, "d");
            writer.WriteAttribute("count", cacheHierarchy.Count);
            writer.WriteAttribute("oneField", cacheHierarchy.OneField, "d");
            writer.WriteAttribute("memberValueDatatype", cacheHierarchy.MemberValueDatatype);
            writer.WriteAttribute("unbalanced", cacheHierarchy.Unbalanced, "d");
            writer.WriteAttribute("unbalancedGroup", cacheHierarchy.UnbalancedGroup, "d");
            writer.WriteAttribute("hidden", cacheHierarchy.Hidden, "d");

            // fieldsUsage is written only when the hierarchy has at least one field usage.
            if (cacheHierarchy.FieldUsages.Count > 0)
                WriteFieldsUsage(writer, cacheHierarchy.FieldUsages);

            // Preserved raw children of the hierarchy are appended after fieldsUsage and before
            // the element closes.
            cacheHierarchy.Preserved.WriteAllRaw(writer);

            writer.WriteEndElement();
        }

        void WriteFieldsUsage(XWriter writer, PivotFieldUsageCollection fieldUsages)
        {
            writer.WriteStartElement("fieldsUsage");
            writer.WriteAttribute("count", fieldUsages.Count);
            foreach (var fieldUsage in fieldUsages)
            {
                WriteFieldUsage(writer, fieldUsage);
            }

            writer.WriteEndElement();
        }

        void WriteFieldUsage(XWriter writer, PivotFieldUsage fieldUsage)
        {
            writer.WriteStartElement("fieldUsage");
            // X is written as is, with no conversion of the value.
            writer.WriteAttribute("x", fieldUsage.X);
            writer.WriteEndElement();
        }

        void WriteFieldGroup(XWriter writer, PivotFieldGroup fieldGroup)
        {
            writer.WriteStartElement("fieldGroup");
            var cacheField = fieldGroup.Parent;

            // base and par are written as positions in the owning cache's field list, looked up
            // with IndexOf on that collection.
            if (fieldGroup.BaseField != null)
                writer.WriteAttribute("base", cacheField.Parent.CacheFields.IndexOf(fieldGroup.BaseField));
            if (fieldGroup.ParentField != null)
                writer.WriteAttribute("par", cacheField.Parent.CacheFields.IndexOf(fieldGroup.ParentField));

            var preservedFragment = this.preservedPart.PivotCacheFields[cacheField].PivotFieldGroupOpenXmlFragment;

            // Preserved range and discrete grouping properties are written raw ahead of
            // groupItems, in schema order.
            writer.WriteRaw(preservedFragment["rangePr"]);
            writer.WriteRaw(preservedFragment["discretePr"]);

            if (fieldGroup.GroupItems.Count > 0)
            {
                writer.WriteStartElement("groupItems");
                writer.WriteAttribute("count", fieldGroup.GroupItems.Count);
                // Group items pass through WriteCacheItems as well, so calculated group items are
                // also added to calculatedItems.
                WriteCacheItems(writer, fieldGroup.GroupItems);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one element per item, with the tag chosen by value type, and records each
        /// calculated item for the later calculatedItems element.
        /// </summary>
        void WriteCacheItems(XWriter writer, IEnumerable<PivotCacheItem> cacheItems)
        {
            foreach (var cacheItem in cacheItems)
            {
                switch (cacheItem.Value.ValueType)
                {
                    case PivotCacheValueType.NoValue:
                        WriteNoValueItem(writer, cacheItem);
                        break;
                    case PivotCacheValueType.Boolean:
                        WriteBooleanItem(writer, cacheItem);
                        break;
                    case PivotCacheValueType.DateTime:
                        WriteDateTimeItem(writer, cacheItem);
                        break;
                    case PivotCacheValueType.Numeric:
                        WriteNumericItem(writer, cacheItem);
                        break;
                    case PivotCacheValueType.Character:
                        WriteCharacterItem(writer, cacheItem);
                        break;
                    case PivotCacheValueType.Error:
                        WriteErrorItem(writer, cacheItem);
                        break;
                }

                if (cacheItem.IsCalculated)
                {
                    calculatedItems.Add(cacheItem);
                }
            }
        }

        /// <summary>
        /// A missing value becomes an empty m element; f=1 is added for calculated items, and the
        /// other item writers follow the same convention.
        /// </summary>
        internal static void WriteNoValueItem(XWriter writer, PivotCacheItem cacheItem)
        {
            writer.WriteStartElement("m");
            if (cacheItem.IsCalculated) writer.WriteAttribute("f", 1);
            writer.WriteEndElement();
        }

        internal static void WriteBooleanItem(XWriter writer, PivotCacheItem cacheItem)
        {
            writer.WriteStartElement("b");
            var cacheValue = (PivotCacheBooleanValue)cacheItem.Value;
            // Booleans are written as 1 or 0 rather than true or false.
            writer.WriteAttribute("v", cacheValue.Value ? "1" : "0");
            if (cacheItem.IsCalculated) writer.WriteAttribute("f", 1);
            writer.WriteEndElement();
        }

        internal static void WriteDateTimeItem(XWriter writer, PivotCacheItem cacheItem)
        {
            writer.WriteStartElement("d");
            var cacheValue = (PivotCacheDateTimeValue)cacheItem.Value;
            writer.WriteAttribute("v", cacheValue.Value.ToString(dateTimeFormat, CultureInfo.InvariantCulture));
            if (cacheItem.IsCalculated) writer.WriteAttribute("f", 1);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Integral values are written through int, so 3.0 becomes 3. Others keep the invariant
        /// default double string, so 2.5 stays 2.5 and 1E+20 stays in exponent form.
        /// </summary>
        internal static void WriteNumericItem(XWriter writer, PivotCacheItem cacheItem)
        {
            var cacheValue = (PivotCacheNumericValue)cacheItem.Value;

            var stringValue = cacheValue.Value.ToString(CultureInfo.InvariantCulture);
            writer.WriteStartElement("n");
            int integerValue;
            if (int.TryParse(stringValue, out integerValue))
            {
                writer.WriteAttribute("v", integerValue.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteAttribute("v", stringValue);
            }

            if (cacheItem.IsCalculated) writer.WriteAttribute("f", 1);
            writer.WriteEndElement();
        }

        internal static void WriteCharacterItem(XWriter writer, PivotCacheItem cacheItem)
        {
            writer.WriteStartElement("s");
            var cacheValue = (PivotCacheCharacterValue)cacheItem.Value;
            // String items write their text directly, and error items write the string form of
            // their error value.
            writer.WriteAttribute("v", cacheValue.Value.ToString());
            if (cacheItem.IsCalculated) writer.WriteAttribute("f", 1);
            writer.WriteEndElement();
        }

        internal static void WriteErrorItem(XWriter writer, PivotCacheItem cacheItem)
        {
            writer.WriteStartElement("e");
            var cacheValue = (PivotCacheErrorValue) cacheItem.Value;
            writer.WriteAttribute("v", cacheValue.Value.ToString());
            if (cacheItem.IsCalculated) writer.WriteAttribute("f", 1);
            writer.WriteEndElement();
        }

        #endregion

        #region CalculatedItems11

        /// <summary>
        /// Emits one calculatedItem per collected item, in the order the items were written, with a
        /// matching count.
        /// </summary>
        void WriteCalculatedItems(XWriter writer)
        {
            writer.WriteStartElement("calculatedItems");
            writer.WriteAttribute("count", calculatedItems.Count);
            foreach (var calculatedItem in calculatedItems)
            {
                WriteCalculatedItem(writer, calculatedItem);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Each calculated item gets its formula and a pivot area that points at the item through
        /// its parent field's Index and its own Index.
        /// </summary>
        static void WriteCalculatedItem(XWriter writer, PivotCacheItem cacheItem)
        {
            writer.WriteStartElement("calculatedItem");
            writer.WriteAttribute("formula", cacheItem.Formula);

            var fieldIndex = cacheItem.Parent.Index;
            var itemIndex = cacheItem.Index;
            WritePivotArea(writer, fieldIndex, itemIndex);

            writer.WriteEndElement();
        }

        static void WritePivotArea(XWriter writer, int fieldIndex, int itemIndex)
        {
            writer.WriteStartElement("pivotArea");
            // The area always uses fieldPosition 0, outline 0 and exactly one reference.
            writer.WriteAttribute("fieldPosition", 0);
            writer.WriteAttribute("outline", 0);

            WriteReferences(writer, fieldIndex, itemIndex);

            writer.WriteEndElement();
        }

        static void WriteReferences(XWriter writer, int fieldIndex, int itemIndex)
        {
            writer.WriteStartElement("references");
            writer.WriteAttribute("count", 1);
            WriteReference(writer, fieldIndex, itemIndex);
            writer.WriteEndElement();
        }

        static void WriteReference(XWriter writer, int fieldIndex, int itemIndex)
        {
            // For field index 2 and item index 5 this produces a reference with field="2" that
            // wraps a single x child with v="5".
            writer.WriteStartElement("reference");
            writer.WriteAttribute("field", fieldIndex);

            writer.WriteStartElement("x");
            writer.WriteAttribute("v", itemIndex);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Builds the set of cache fields that any pivot table sharing this cache actually uses;
        /// the dictionary works as a set with null values. It returns an empty set when no
        /// worksheet has a pivot table on this cache.
        /// </summary>
        static Dictionary<PivotCacheField, object> GetUsedCacheField(PivotCache pivotCache)
        {
            var usedCacheField = new Dictionary<PivotCacheField, object>();
            foreach (var worksheet in pivotCache.ParentCollection.ExcelFile.Worksheets)
            {
                foreach (var pivotTable in worksheet.PivotTables)
                {
                    // Pivot tables are matched to this cache by reference, so tables on other
                    // caches are skipped.
                    if (pivotTable.PivotCache != pivotCache) continue;

                    foreach (var field in pivotTable.PivotFields)
                    {
                        switch (field.AreaType)
                        {
                            case PivotAreaType.Column:
                            case PivotAreaType.Page:
                            case PivotAreaType.Row:
                                // Fields placed on rows, columns or page count as used;
                                // ContainsKey prevents a duplicate-key exception when several
                                // tables use the same field.
                                if (!usedCacheField.ContainsKey(field.CacheField))
                                {
                                    usedCacheField.Add(field.CacheField, null);
                                }
                                break;
                            default:
                                // Fields in any other area count as used only when some data field
                                // of the same table has that pivot field as its base field.
                                foreach (var df in pivotTable.DataFields)
                                {
                                    if (df.BaseField == field && !usedCacheField.ContainsKey(field.CacheField))
                                    {
                                        usedCacheField.Add(field.CacheField, null);
                                    }
                                }

                                break;
                        }
                    }
                }
            }

            return usedCacheField;
        }
    }
}
