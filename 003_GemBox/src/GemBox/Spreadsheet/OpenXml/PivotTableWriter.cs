/*
 * Writes one pivot table as an XML part of a spreadsheet package. It writes one root element, in
 * the order its schema expects. The static Write builds a writer around the pivot table and the
 * shared package context, and the base class's WritePart calls back into WriteRootElement. That
 * method writes every attribute on the root first and then each child section in turn. Values come
 * from the live pivot table model, with settings from a preserved part object. Fragments with no
 * model counterpart are copied in as raw XML. The package context supplies the pivot cache parts
 * to link to and the shared style sheet, where custom number formats are registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;
using GemBox.OpenXml.Xml;
using GemBox.Spreadsheet.OpenXml.Preservation;
using GemBox.Spreadsheet.PivotTables;

namespace GemBox.Spreadsheet.OpenXml
{
    /// <summary>
    /// Writes a single pivot table definition part; one instance is created per call to Write and
    /// lives only for that call.
    /// </summary>
    internal sealed class PivotTableWriter : OpenXmlPartWriter
    {
        /// <summary>
        /// The pivot table being written; every section reads its fields, items, filters and layout
        /// flags from this object.
        /// </summary>
        PivotTable pivotTable;
        /// <summary>
        /// Optional attributes and raw XML fragments with no place in the model; it is never null
        /// once the constructor has run.
        /// </summary>
        readonly PreservedPivotTablePart preservedPart;

        /// <summary>
        /// Entry point: the return value is whatever the base class's WritePart returns for the
        /// finished part.
        /// </summary>
        public static string Write(WriteContext packageContext, PivotTable pivotTable)
        {
            return new PivotTableWriter(packageContext, pivotTable).WritePart();
        }

        /// <summary>
        /// Only reachable through Write, so a new writer and its preserved part are made for each
        /// pivot table.
        /// </summary>
        PivotTableWriter(WriteContext packageContext, PivotTable pivotTable) : base(packageContext)
        {
            this.pivotTable = pivotTable;
            // Uses the pivot table's Tag when it holds a PreservedPivotTablePart, otherwise an
            // empty one, so the writing code never has to test preservedPart for null.
            this.preservedPart = pivotTable.Tag as PreservedPivotTablePart ?? new PreservedPivotTablePart();
        }

        /// <summary>
        /// Always true, so this part is written whatever the pivot table holds.
        /// </summary>
        protected override bool HasData => true;
        protected override PreservedPartBase PreservedPartCore => preservedPart;
        /// <summary>
        /// Path requested for the new part; the relationship to the cache is built from PartPath,
        /// not from this constant.
        /// </summary>
        protected override string DesiredPartPath => "/xl/pivotTables/pivotTable1.xml";
        protected override string PartContentType => SpreadsheetTransitionalPartTypes.PivotTable.ContentType;

        /// <summary>
        /// Called by the base class once the part has been set up; everything inside the part comes
        /// from WritePivotTableDefinition.
        /// </summary>
        protected override void WriteRootElement(XWriter writer)
        {
            WritePivotTableDefinition(writer);
        }

        /// <summary>
        /// Writes the root element: every attribute first, because XML cannot add an attribute to
        /// an element once child content has begun, then the child sections in their fixed schema
        /// order.
        /// </summary>
        void WritePivotTableDefinition(XWriter writer)
        {
            // The prefixed root name is paired with the matching namespace declaration just below,
            // so the prefix resolves in the written XML.
            writer.WriteStartElement(SpreadsheetTransitionalPartTypes.PivotTable.CommonPrefixedRootElement);
            {
                writer.WriteNamespace(
                    SpreadsheetTransitionalPartTypes.PivotTable.CommonRootNamespacePrefix,
                    SpreadsheetTransitionalPartTypes.PivotTable.RootNamespace);

                // The name attribute is written unconditionally, even when the Name is null or
                // empty.
                writer.WriteAttribute("name", pivotTable.Name);

                // Scans every registered cache info and compares its PivotCache with == to the
                // table's cache; each match writes cacheId and gets or adds a relationship to that
                // cache part, relative to this part's path.
                for (int i = 0; i < PackageContext.PivotCacheInfos.Count; i++)
                {
                    if (PackageContext.PivotCacheInfos[i].PivotCache == pivotTable.PivotCache)
                    {
                        writer.WriteAttribute("cacheId", PackageContext.PivotCacheInfos[i].CacheId);
                        // GetOrAdd keeps the relationship from being added twice when this part
                        // already links to the same cache part.
                        this.Relationships.GetOrAdd(
                            SpreadsheetTransitionalPartTypes.PivotCacheDefinition.SourceRelationship,
                            PackagePathHelper.GetRelativePath(this.PartPath, PackageContext.PivotCacheInfos[i].PartPath));
                    }
                }

                // Attributes from the preserved part are written only when a value was stored, so
                // a fresh table leaves them out.
                if (preservedPart.AutoFormatId.HasValue)
                    writer.WriteAttribute("autoFormatId", preservedPart.AutoFormatId.Value);
                if (preservedPart.ApplyNumberFormats.HasValue)
                    writer.WriteAttribute("applyNumberFormats", preservedPart.ApplyNumberFormats.Value);
                if (preservedPart.ApplyBorderFormats.HasValue)
                    writer.WriteAttribute("applyBorderFormats", preservedPart.ApplyBorderFormats.Value);
                if (preservedPart.ApplyFontFormats.HasValue)
                    writer.WriteAttribute("applyFontFormats", preservedPart.ApplyFontFormats.Value);
                if (preservedPart.ApplyPatternFormats.HasValue)
                    writer.WriteAttribute("applyPatternFormats", preservedPart.ApplyPatternFormats.Value);
                if (preservedPart.ApplyAlignmentFormats.HasValue)
                    writer.WriteAttribute("applyAlignmentFormats", preservedPart.ApplyAlignmentFormats.Value);
                if (preservedPart.ApplyWidthHeightFormats.HasValue)
                    writer.WriteAttribute("applyWidthHeightFormats", preservedPart.ApplyWidthHeightFormats.Value);

                // dataOnRows=1 is written only when the data field sits among the row fields;
                // otherwise the attribute is omitted.
                if (pivotTable.RowFields.Contains(pivotTable.DataPivotField))
                    writer.WriteAttribute("dataOnRows", 1);

                if (!pivotTable.RowGrandTotals)
                    writer.WriteAttribute("colGrandTotals", 0);
                if (!pivotTable.ColumnGrandTotals)
                    writer.WriteAttribute("rowGrandTotals", 0);

                // Captions are written only when non-empty, so an empty string and null both leave
                // the attribute out.
                if (!string.IsNullOrEmpty(pivotTable.ColumnHeaderCaption))
                    writer.WriteAttribute("colHeaderCaption", pivotTable.ColumnHeaderCaption);
                if (!string.IsNullOrEmpty(pivotTable.RowHeaderCaption))
                    writer.WriteAttribute("rowHeaderCaption", pivotTable.RowHeaderCaption);
                if (!string.IsNullOrEmpty(pivotTable.ErrorCaption))
                    writer.WriteAttribute("errorCaption", pivotTable.ErrorCaption);
                // showError is written only when true, while errorCaption above is written
                // whenever it is set, regardless of this flag.
                if (pivotTable.ShowErrorCaption)
                    writer.WriteAttribute("showError", true);
                if (!string.IsNullOrEmpty(pivotTable.MissingCaption))
                    writer.WriteAttribute("missingCaption", pivotTable.MissingCaption);
                // dataCaption takes the name of the table's data pivot field; this line reads
                // DataPivotField.Name without a null check, so that field must exist.
                if (!string.IsNullOrEmpty(pivotTable.DataPivotField.Name))
                    writer.WriteAttribute("dataCaption", pivotTable.DataPivotField.Name);

                // Both flags are written only when they differ from the value chosen here as the
                // default: ascending field-list sorting writes 1, a false PageOverThenDown writes
                // 0.
                if (pivotTable.FieldListSortAscending)
                    writer.WriteAttribute("fieldListSortAscending", 1);
                if (!pivotTable.PageOverThenDown)
                    writer.WriteAttribute("pageOverThenDown", 0);

                // Version numbers come only from the preserved part; a table with no preserved
                // versions writes none of these three attributes.
                if (preservedPart.CreatedVersion.HasValue)
                    writer.WriteAttribute("createdVersion", preservedPart.CreatedVersion.Value);
                if (preservedPart.UpdatedVersion.HasValue)
                    writer.WriteAttribute("updatedVersion", preservedPart.UpdatedVersion.Value);
                if (preservedPart.MinRefreshableVersion.HasValue)
                    writer.WriteAttribute("minRefreshableVersion", preservedPart.MinRefreshableVersion.Value);

                if (preservedPart.UseAutoFormatting.HasValue)
                    writer.WriteAttribute("useAutoFormatting", preservedPart.UseAutoFormatting.Value);

                // showDrill is the only boolean in this run written on every call, whatever its
                // value.
                writer.WriteAttribute("showDrill", pivotTable.ShowDrill);

                if (preservedPart.ShowHeaders.HasValue)
                    writer.WriteAttribute("showHeaders", preservedPart.ShowHeaders.Value);
                if (preservedPart.MergeItem.HasValue)
                    writer.WriteAttribute("mergeItem", preservedPart.MergeItem.Value);
                if (preservedPart.DisableFieldList.HasValue)
                    writer.WriteAttribute("disableFieldList", preservedPart.DisableFieldList.Value);
                if (preservedPart.EnableDrill.HasValue)
                    writer.WriteAttribute("enableDrill", preservedPart.EnableDrill.Value);
                if (preservedPart.EnableFieldProperties.HasValue)
                    writer.WriteAttribute("enableFieldProperties", preservedPart.EnableFieldProperties.Value);
                if (preservedPart.MultipleFieldFilters.HasValue)
                    writer.WriteAttribute("multipleFieldFilters", preservedPart.MultipleFieldFilters.Value);

                // When either Compact or Outline was preserved, each of the four layout attributes
                // is written only if it has a stored value. When neither was preserved, compact=0
                // and compactData=0 are written and outline is omitted.
                if (preservedPart.Compact.HasValue || preservedPart.Outline.HasValue)
                {
                    if (preservedPart.Compact.HasValue)
                        writer.WriteAttribute("compact", preservedPart.Compact.Value);
                    if (preservedPart.CompactData.HasValue)
                        writer.WriteAttribute("compactData", preservedPart.CompactData.Value);
                    if (preservedPart.Outline.HasValue)
                        writer.WriteAttribute("outline", preservedPart.Outline.Value);
                    if (preservedPart.OutlineData.HasValue)
                        writer.WriteAttribute("outlineData", preservedPart.OutlineData.Value);
                }
                else
                {
                    // This branch runs for a table with no preserved layout, for example one built
                    // in code.
                    writer.WriteAttribute("compact", 0);
                    writer.WriteAttribute("compactData", 0);
                }

                // ClassicPivotTableLayout maps to gridDropZones=1, and nothing is written when it
                // is false.
                if (pivotTable.ClassicPivotTableLayout)
                    writer.WriteAttribute("gridDropZones", 1);

                // The raw fragment dictionary is fetched here but only used after the typed
                // sections, since formats, conditionalFormats and the later raw blocks must sit at
                // their own places in the child sequence.
                var preservedPivotTable = preservedPart.PivotTableOpenXmlFragment;

                // Children from here on follow the schema sequence: location, pivotFields, row and
                // column fields and items, page fields, data fields, raw formats, hierarchies,
                // style info, filters, then raw usage lists and extLst. Reordering these calls
                // changes where each element lands.
                WritePivotTableLocation(writer);
                WritePivotFields(writer);
                // Each optional list section is written only when its collection has entries, so
                // no empty rowFields, colItems or similar element appears.
                if (pivotTable.RowFields.Count > 0)
                    WriteRowFields(writer);
                if (pivotTable.RowItems.Count > 0)
                    WriteRowColItems(writer, "rowItems", pivotTable.RowItems);
                if (pivotTable.ColumnFields.Count > 0)
                    WriteColFields(writer);
                if (pivotTable.ColumnItems.Count > 0)
                    WriteRowColItems(writer, "colItems", pivotTable.ColumnItems);
                if (pivotTable.PageFields.Count > 0)
                    WritePageFields(writer);
                if (pivotTable.DataFields.Count > 0)
                    WriteDataFields(writer);
                //Raw "formats"
                writer.WriteRaw(preservedPivotTable["formats"]);
                //Raw "conditionalFormats"
                writer.WriteRaw(preservedPivotTable["conditionalFormats"]);
                // The raw formats and conditionalFormats written just above sit between dataFields
                // and pivotHierarchies, as the sequence requires.
                if (pivotTable.PivotHierarchies.Count > 0)
                    WritePivotHierarchies(writer);
                // Style info is written when either a built-in style is chosen or a style name was
                // preserved; WritePivotTableStyleInfo picks between the two.
                if (pivotTable.BuiltInStyle != BuiltInPivotTableStyle.None || !string.IsNullOrEmpty(preservedPart.StyleName))
                    WritePivotTableStyleInfo(writer);
                // Unlike the sections above, filters is written on every call, even with no
                // filters, and then holds count=0.
                WritePivotFilters(writer);
                //Raw "rowHierarchiesUsage"
                writer.WriteRaw(preservedPivotTable["rowHierarchiesUsage"]);
                //Raw "colHierarchiesUsage"
                writer.WriteRaw(preservedPivotTable["colHierarchiesUsage"]);
                //Raw "extLst"
                writer.WriteRaw(preservedPivotTable["extLst"]);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the location element: the cell range the table occupies and the offsets of its
        /// header and data areas.
        /// </summary>
        void WritePivotTableLocation(XWriter writer)
        {
            writer.WriteStartElement("location");
            {
                // The ref value is the top-left cell name, built from the column name plus the row
                // name.
                int startRow = pivotTable.TopLeftCell.Row.Index;
                string refValue = ExcelColumnCollection.ColumnIndexToName(pivotTable.TopLeftCell.Column.Index) +
                    ExcelRowCollection.RowIndexToName(startRow);

                // With a bottom-right cell the value becomes a range: top-left B3 and bottom-right
                // E11 give B3:E11. Without one only the single cell name is written.
                if (pivotTable.BottomRightCell != null)
                {
                    refValue += ':' + ExcelColumnCollection.ColumnIndexToName(pivotTable.BottomRightCell.Column.Index) +
                        ExcelRowCollection.RowIndexToName(pivotTable.BottomRightCell.Row.Index);
                }

                writer.WriteAttribute("ref", refValue);
                // When the model leaves these offsets null, the writer falls back to
                // firstHeaderRow 1, firstDataRow 2 and firstDataCol 1; the page counts are always
                // written as stored.
                writer.WriteAttribute("firstHeaderRow", pivotTable.FirstHeaderRow ?? 1);
                writer.WriteAttribute("firstDataRow", pivotTable.FirstDataRow ?? 2);
                writer.WriteAttribute("firstDataCol", pivotTable.FirstDataColumn ?? 1);
                writer.WriteAttribute("colPageCount", pivotTable.ColPageCount);
                writer.WriteAttribute("rowPageCount", pivotTable.RowPageCount);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes every pivot field in collection order, and the count attribute matches the number
        /// of pivotField children. Other sections refer to these fields by position, so the order
        /// must not change.
        /// </summary>
        void WritePivotFields(XWriter writer)
        {
            writer.WriteStartElement("pivotFields");
            {
                writer.WriteAttribute("count", pivotTable.PivotFields.Count);

                for (int i = 0; i < pivotTable.PivotFields.Count; i++)
                    WritePivotField(writer, pivotTable.PivotFields[i]);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one pivotField: its axis, drag and layout flags, number format and sort type as
        /// attributes. Then come its items with subtotal entries, an optional autoSortScope, and an
        /// extension list.
        /// </summary>
        void WritePivotField(XWriter writer, PivotField pivotField)
        {
            writer.WriteStartElement("pivotField");
            {
                writer.WriteAttribute("name", pivotField.Name);

                // Only row, column and page areas get an axis attribute; any other area type
                // writes none.
                switch (pivotField.AreaType)
                {
                    case PivotAreaType.Row:
                        writer.WriteAttribute("axis", "axisRow");
                        break;
                    case PivotAreaType.Column:
                        writer.WriteAttribute("axis", "axisCol");
                        break;
                    case PivotAreaType.Page:
                        writer.WriteAttribute("axis", "axisPage");
                        break;
                }

                //dataField
                foreach (var dataField in pivotTable.DataFields)
                {
                    // Marks the field as a data field when any data field shares its CacheField.
                    // The loop breaks on the first match so the attribute is written at most once.
                    if (dataField.CacheField == pivotField.CacheField)
                    {
                        writer.WriteAttribute("dataField", 1);
                        break;
                    }
                }

                // Drag permissions are written only when false, each as 0; a field that allows
                // every drag writes none of them.
                if (!pivotField.DragToRow)
                    writer.WriteAttribute("dragToRow", 0);
                if (!pivotField.DragToColumn)
                    writer.WriteAttribute("dragToCol", 0);
                if (!pivotField.DragToPage)
                    writer.WriteAttribute("dragToPage", 0);
                if (!pivotField.DragToData)
                    writer.WriteAttribute("dragToData", 0);
                if (!pivotField.DragToHide)
                    writer.WriteAttribute("dragOff", 0);

                // When FormatId is set it is used as is and the style sheet is left untouched.
                // Otherwise ?? binds looser than +, so the id is 164 plus the index GetOrAdd
                // returns: an index of 3 gives 167.
                if (pivotField.HasNumber)
                {
                    int formatId = pivotField.Number.FormatId ?? 164 + PackageContext.StyleSheet.Numbers.GetOrAdd(pivotField.Number);

                    writer.WriteAttribute("numFmtId", formatId);
                }

                if (pivotField.EnableMultiplePageItems)
                    writer.WriteAttribute("multipleItemSelectionAllowed", 1);

                // Outline layout writes compact=0, tabular writes compact=0 and outline=0, and any
                // other layout writes neither.
                switch (pivotField.LayoutForm)
                {
                    case PivotFieldLayoutForm.Outline:
                        writer.WriteAttribute("compact", 0);
                        break;
                    case PivotFieldLayoutForm.Tabular:
                        writer.WriteAttribute("compact", 0);
                        writer.WriteAttribute("outline", 0);
                        break;
                }

                // These four flags are written only when they differ from the value this code
                // treats as default.
                if (pivotField.AllDrilled)
                    writer.WriteAttribute("allDrilled", 1);
                if (!pivotField.ShowAll)
                    writer.WriteAttribute("showAll", 0);
                if (pivotField.InsertBlankRow)
                    writer.WriteAttribute("insertBlankRow", 1);
                if (pivotField.InsertPageBreak)
                    writer.WriteAttribute("insertPageBreak", 1);

                // A non-null SortOptions always writes sortType; a sort with a data field also
                // gets an autoSortScope child further down.
                if (pivotField.SortOptions != null)
                    writer.WriteAttribute("sortType", pivotField.SortOptions.Descending ? "descending" : "ascending");

                // Shared list that collects the subtotal item types. The subtotal writer fills it
                // while it is still writing attributes, and the items writer appends one item per
                // entry after the real items.
                var subtotals = new List<string>();

                // Axis fields always get subtotal attributes and an items list. The subtotal
                // attributes must be written before WritePivotItems opens the items child, because
                // they belong to the pivotField element.
                switch (pivotField.AreaType)
                {
                    case PivotAreaType.Row:
                    case PivotAreaType.Column:
                    case PivotAreaType.Page:
                        {
                            WritePivotFieldSubtotals(writer, pivotField, subtotals);
                            WritePivotItems(writer, pivotField, subtotals);
                            break;
                        }
                    default:
                        {
                            // A field on no axis gets an items list, with a single default
                            // subtotal entry, only if some data field uses it as its BaseField;
                            // otherwise it has no items element.
                            foreach (var dataField in pivotTable.DataFields)
                            {
                                if (dataField.BaseField == pivotField)
                                {
                                    subtotals.Add("default");
                                    WritePivotItems(writer, pivotField, subtotals);
                                    break;
                                }
                            }

                            break;
                        }
                }

                // The autoSortScope needs the data field the sort is based on, so a sort without
                // one writes only the sortType attribute.
                if (pivotField.SortOptions != null && pivotField.SortOptions.DataField != null)
                    WriteAutoSortScope(writer, pivotField.SortOptions);

                //PivotFieldExtensions Raw.
                var preservedPivotField = preservedPart.PivotFields[pivotField].PivotFieldOpenXmlFragment;
                // Looks up this field's preserved extension list under the pivotField key, or
                // passes null when none was stored.
                var preservedExtension = preservedPivotField.PreservedExtensions.ContainsKey("pivotField") ?
                    preservedPivotField.PreservedExtensions["pivotField"] : null;

                // Must be the last child, because the extension list closes the pivotField
                // element's content.
                WritePivotFieldExtensibility(writer, pivotField, preservedExtension);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Hands both the preserved extension list and an optional callback to
        /// OpenXmlHelper.WriteExtLst. The callback writes a new ext element only when a property
        /// has no plain attribute.
        /// </summary>
        void WritePivotFieldExtensibility(XWriter writer, PivotField pivotField, PreservedExtList preservedExtension)
        {
            // Only these two properties need the extension; when both are false the callback is
            // null and just the preserved content, if any, is passed on.
            bool isChanged =
                pivotField.RepeatItemLabels ||
                pivotField.Ignore;

            // The cast types the null branch as Action so the conditional expression matches the
            // lambda branch.
            OpenXmlHelper.WriteExtLst(writer, preservedExtension, isChanged ? () =>
                {
                    // The ext element declares the x14 prefix itself before its child uses it, so
                    // the child name resolves within this element.
                    writer.WriteStartElement("ext");
                    {
                        writer.WriteAttribute("uri", "{2946ED86-A175-432a-8AC1-64E0C546D7DE}");
                        writer.WriteNamespace("x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");

                        // ignore and fillDownLabels are each written only when true, so the
                        // element can carry one or both attributes.
                        writer.WriteStartElement("x14:pivotField");
                        {
                            if (pivotField.Ignore)
                                writer.WriteAttribute("ignore", true);
                            if (pivotField.RepeatItemLabels)
                                writer.WriteAttribute("fillDownLabels", true);
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            : (Action) null);
        }

        /// <summary>
        /// Turns the Subtotals flags into subtotal attributes on the open pivotField element, and
        /// adds the matching item type names to subtotals for WritePivotItems.
        /// </summary>
        static void WritePivotFieldSubtotals(XWriter writer, PivotField pivotField, List<string> subtotals)
        {
            // None writes defaultSubtotal=0 and adds nothing. Automatic adds only a default entry.
            // Any other value is checked flag by flag, so Sum|Average writes sumSubtotal=1 and
            // avgSubtotal=1 and leaves the list as sum, avg.
            if (pivotField.Subtotals == PivotFieldSubtotalTypes.None)
                writer.WriteAttribute("defaultSubtotal", 0);
            else if (pivotField.Subtotals == PivotFieldSubtotalTypes.Automatic)
                subtotals.Add("default");
            else
            {
                // Each flag is tested on its own, and the list keeps the order of these checks,
                // not the order the flags were combined in.
                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Sum) == PivotFieldSubtotalTypes.Sum)
                {
                    writer.WriteAttribute("sumSubtotal", 1);
                    subtotals.Add("sum");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Count) == PivotFieldSubtotalTypes.Count)
                {
                    writer.WriteAttribute("countSubtotal", 1);
                    subtotals.Add("count");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Average) == PivotFieldSubtotalTypes.Average)
                {
                    writer.WriteAttribute("avgSubtotal", 1);
                    subtotals.Add("avg");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Max) == PivotFieldSubtotalTypes.Max)
                {
                    writer.WriteAttribute("maxSubtotal", 1);
                    subtotals.Add("max");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Min) == PivotFieldSubtotalTypes.Min)
                {
                    writer.WriteAttribute("minSubtotal", 1);
                    subtotals.Add("min");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Product) == PivotFieldSubtotalTypes.Product)
                {
                    writer.WriteAttribute("productSubtotal", 1);
                    subtotals.Add("product");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.CountNums) == PivotFieldSubtotalTypes.CountNums)
                {
                    writer.WriteAttribute("countASubtotal", 1);
                    subtotals.Add("countA");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.StdDev) == PivotFieldSubtotalTypes.StdDev)
                {
                    writer.WriteAttribute("stdDevSubtotal", 1);
                    subtotals.Add("stdDev");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.StdDevp) == PivotFieldSubtotalTypes.StdDevp)
                {
                    writer.WriteAttribute("stdDevPSubtotal", 1);
                    subtotals.Add("stdDevP");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Var) == PivotFieldSubtotalTypes.Var)
                {
                    writer.WriteAttribute("varSubtotal", 1);
                    subtotals.Add("var");
                }

                if ((pivotField.Subtotals & PivotFieldSubtotalTypes.Varp) == PivotFieldSubtotalTypes.Varp)
                {
                    writer.WriteAttribute("varPSubtotal", 1);
                    subtotals.Add("varP");
                }
            }
        }

        /// <summary>
        /// Writes the field's real items first, then one subtotal item per collected entry, so
        /// subtotal items always come last.
        /// </summary>
        static void WritePivotItems(XWriter writer, PivotField pivotField, List<string> subtotals)
        {
            writer.WriteStartElement("items");
            {
                // The count covers both kinds: 3 pivot items plus subtotals sum and count give
                // count=5.
                writer.WriteAttribute("count", pivotField.PivotItems.Count + subtotals.Count);

                for (int i = 0; i < pivotField.PivotItems.Count; i++)
                    WritePivotItem(writer, pivotField.PivotItems[i]);

                // Subtotal entries go through the string overload, which writes only the t
                // attribute.
                foreach (var subtotal in subtotals)
                    WritePivotItem(writer, subtotal);
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes one item that points at a cache entry, with optional hidden, collapsed and
        /// missing flags.
        /// </summary>
        static void WritePivotItem(XWriter writer, PivotItem pivotItem)
        {
            writer.WriteStartElement("item");
            {
                // Comparing with == true leaves the attribute out both when the flag is false and
                // when it is null.
                if (pivotItem.Hidden == true)
                    writer.WriteAttribute("h", 1);
                if (pivotItem.Collapsed == true)
                    writer.WriteAttribute("sd", 0);
                if (pivotItem.Missing == true)
                    writer.WriteAttribute("m", 1);

                var cacheItem = pivotItem.CacheItem;
                // The x index depends on the cache field. If it has a field group with group
                // items, x is the position among those group items. Otherwise x is the position
                // among the cache field's own items.
                var cacheField = cacheItem.Parent;

                //CacheItem index in case pivoutItem is normal. Index of CacheFieldGroup.GroupItems in case this is group item.
                writer.WriteAttribute("x", cacheField.FieldGroup != null && cacheField.FieldGroup.GroupItems.Count > 0 ?
                    cacheField.FieldGroup.GroupItems.IndexOf(cacheItem) :
                    cacheField.CacheItems.IndexOf(cacheItem));
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes a subtotal item that carries only its type and no x index.
        /// </summary>
        static void WritePivotItem(XWriter writer, string subtotal)
        {
            writer.WriteStartElement("item");
            {
                writer.WriteAttribute("t", subtotal);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the autoSortScope: one pivotArea whose references name the data field the sort is
        /// based on, then each pivot item in the sort.
        /// </summary>
        void WriteAutoSortScope(XWriter writer, PivotTableSortOptions sortOptions)
        {
            writer.WriteStartElement("autoSortScope");
            {
                writer.WriteStartElement("pivotArea");
                {
                    writer.WriteAttribute("dataOnly", 0);
                    writer.WriteAttribute("outline", 0);
                    writer.WriteAttribute("fieldPosition", 0);
                    writer.WriteStartElement("references");
                    {
                        // The count is the number of sort items plus one for the data field
                        // reference written first: 2 sort items give count=3. PivotItems is
                        // enumerated here and again in the loop below.
                        writer.WriteAttribute("count", sortOptions.PivotItems.Count() + 1);

                        // The data field reference must come before the item references, since the
                        // count above assumes exactly one of it.
                        WriteDataFieldReference(writer, sortOptions.DataField);

                        foreach (var pivotItem in sortOptions.PivotItems)
                            WritePivotItemReference(writer, pivotItem);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a reference that picks one data field by its position in the table's DataFields.
        /// </summary>
        void WriteDataFieldReference(XWriter writer, PivotField dataField)
        {
            writer.WriteStartElement("reference");
            {
                // The field value is a fixed constant, not a pivot field index, and is written for
                // every data field reference.
                writer.WriteAttribute("field", "4294967294");
                writer.WriteAttribute("count", 1);
                writer.WriteAttribute("selected", 0);

                writer.WriteStartElement("x");
                {
                    // v is the data field's position in DataFields; a field not in that list gives
                    // whatever IndexOf returns for a missing element.
                    writer.WriteAttribute("v", pivotTable.DataFields.IndexOf(dataField));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a reference that picks one pivot item by its field's cache index and the item's
        /// position in that field.
        /// </summary>
        void WritePivotItemReference(XWriter writer, PivotItem pivotItem)
        {
            writer.WriteStartElement("reference");
            {
                // field is the cache field index, while v below is the item's position in the
                // pivot field's own items.
                writer.WriteAttribute("field", pivotItem.PivotField.CacheField.Index);
                writer.WriteAttribute("count", 1);
                writer.WriteAttribute("selected", 0);

                writer.WriteStartElement("x");
                {
                    writer.WriteAttribute("v", pivotItem.PivotField.PivotItems.IndexOf(pivotItem));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes rowFields with one field entry per row field, in row order; WriteColFields does
        /// the same for columns.
        /// </summary>
        void WriteRowFields(XWriter writer)
        {
            writer.WriteStartElement("rowFields");
            {
                writer.WriteAttribute("count", pivotTable.RowFields.Count);

                for (int i = 0; i < pivotTable.RowFields.Count; i++)
                    WriteField(writer, pivotTable.RowFields[i]);
            }
            writer.WriteEndElement();
        }

        void WriteColFields(XWriter writer)
        {
            writer.WriteStartElement("colFields");
            {
                writer.WriteAttribute("count", pivotTable.ColumnFields.Count);

                for (int i = 0; i < pivotTable.ColumnFields.Count; i++)
                    WriteField(writer, pivotTable.ColumnFields[i]);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one field reference by cache field index, shared by row and column fields.
        /// </summary>
        static void WriteField(XWriter writer, PivotField pivotField)
        {
            writer.WriteStartElement("field");
            {
                // A field with no cache field writes -2 in place of an index.
                writer.WriteAttribute("x", pivotField.CacheField != null ? pivotField.CacheField.Index : -2);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes pageFields with one pageField per entry, in collection order.
        /// </summary>
        void WritePageFields(XWriter writer)
        {
            writer.WriteStartElement("pageFields");
            {
                writer.WriteAttribute("count", pivotTable.PageFields.Count);

                for (int i = 0; i < pivotTable.PageFields.Count; i++)
                    WritePageField(writer, pivotTable.PageFields[i]);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one pageField: its name, its position in the owning table's fields, and its
        /// current item when one is chosen.
        /// </summary>
        void WritePageField(XWriter writer, PivotField pageField)
        {
            writer.WriteStartElement("pageField");
            {
                writer.WriteAttribute("name", pageField.Name);
                // fld is the position in the field's own PivotTable.PivotFields, the same order in
                // which WritePivotFields wrote them.
                writer.WriteAttribute("fld", pageField.PivotTable.PivotFields.IndexOf(pageField));

                // With no current page item the item attribute is left out.
                if (pageField.CurrentPageItem != null)
                    writer.WriteAttribute("item", pageField.PivotItems.IndexOf(pageField.CurrentPageItem));

                // hier is always -1 here.
                writer.WriteAttribute("hier", -1);

                // The page field's preserved extension list is copied in raw and closes its
                // content.
                var preservedPivotField = preservedPart.PageFields[pageField].PivotFieldOpenXmlFragment;
                //Raw "extLst"
                writer.WriteRaw(preservedPivotField["extLst"]);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes dataFields with one dataField per entry. References elsewhere, such as
        /// WriteDataFieldReference and iMeasureFld, use positions in this same list.
        /// </summary>
        void WriteDataFields(XWriter writer)
        {
            writer.WriteStartElement("dataFields");
            {
                writer.WriteAttribute("count", pivotTable.DataFields.Count);

                for (int i = 0; i < pivotTable.DataFields.Count; i++)
                    WriteDataField(writer, pivotTable.DataFields[i]);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one dataField: name, source field, summary function, show-as mode, base field and
        /// item, number format and extension list.
        /// </summary>
        void WriteDataField(XWriter writer, PivotField dataField)
        {
            writer.WriteStartElement("dataField");
            {
                writer.WriteAttribute("name", dataField.Name);
                // Like WriteField, -2 stands in when the data field has no cache field.
                writer.WriteAttribute("fld", dataField.CacheField != null ? dataField.CacheField.Index : -2);

                // subtotal is written only when a function is set.
                if (dataField.Function != PivotFieldCalculationType.None)
                    writer.WriteAttribute("subtotal", OpenXmlConvert.FromPivotFieldCalculationType(dataField.Function));

                // A display format the converter classes as extended goes into the extension list
                // through WriteExtLst; any other non-None format goes into the showDataAs
                // attribute. A format therefore appears in only one of the two places.
                var displayFormat = dataField.ShowDataAs;
                bool isExtFormat = OpenXmlConvert.IsExtPivotFieldDisplayFormat(displayFormat);

                if (displayFormat != PivotFieldDisplayFormat.None && !isExtFormat)
                    writer.WriteAttribute("showDataAs", OpenXmlConvert.FromPivotFieldDisplayFormat(displayFormat));

                // baseField is the base field's position in PivotFields, or 0 when there is none.
                writer.WriteAttribute("baseField", dataField.BaseField != null ? pivotTable.PivotFields.IndexOf(dataField.BaseField) : 0);

                // An explicit BaseItem gives its position in the base field's items, or 0 without
                // a base field. Without a BaseItem the BaseItemPosition chooses one of two fixed
                // constants for previous or next, and 0 otherwise.
                if (dataField.BaseItem != null)
                    writer.WriteAttribute("baseItem", dataField.BaseField != null ? dataField.BaseField.PivotItems.IndexOf(dataField.BaseItem) : 0);
                else
                {
                    switch (dataField.BaseItemPosition)
                    {
                        case PivotItemPosition.Previous:
                            writer.WriteAttribute("baseItem", 1048828);
                            break;
                        case PivotItemPosition.Next:
                            writer.WriteAttribute("baseItem", 1048829);
                            break;
                        default:
                            writer.WriteAttribute("baseItem", 0);
                            break;
                    }
                }


                //NumberFormat
                int numberFormatId = !dataField.HasNumber ? 0 :
                    dataField.Number.FormatId ?? 164 + PackageContext.StyleSheet.Numbers.GetOrAdd(dataField.Number);

                // numFmtId is 0 for a field with no number format. Otherwise it follows the same
                // FormatId ?? 164 + index rule as pivot fields, so the attribute is always
                // present.
                writer.WriteAttribute("numFmtId", numberFormatId);

                // The data field's preserved entry supplies any extension list stored for it.
                var preservedPivotField = preservedPart.DataFields[dataField];

                // Must come after all attributes, because extLst is the dataField's child.
                WriteExtLst(writer, preservedPivotField, displayFormat, isExtFormat);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes extLst only when there is an extended display format or a preserved list; with
        /// neither, no element is written at all.
        /// </summary>
        void WriteExtLst(XWriter writer, PreservedPivotTablePart.PreservedPivotField preservedPivotField, PivotFieldDisplayFormat showDataAs, bool isShowDataAsExt)
        {
            // Returning early keeps an empty extLst element out of the output.
            if (preservedPivotField.ExtLst == null && !isShowDataAsExt)
                return;

            writer.WriteStartElement("extLst");
            {
                // The generated display format ext goes first, then each preserved ext is copied
                // as raw XML in stored order.
                if (isShowDataAsExt)
                   WriteExtDisplayFormat(writer, showDataAs);

                if (preservedPivotField.ExtLst != null)
                {
                    foreach (var ext in preservedPivotField.ExtLst)
                        writer.WriteRaw(ext);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the ext that carries an extended show-as mode as a pivotShowAs attribute on an
        /// x14 dataField element, declaring the x14 prefix on the ext itself.
        /// </summary>
        void WriteExtDisplayFormat(XWriter writer, PivotFieldDisplayFormat showDataAs)
        {
            writer.WriteStartElement("ext");
            {
                writer.WriteAttribute("uri", "{E15A36E0-9728-4e99-A89B-3F7291B0FE68}");
                writer.WriteNamespace("x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");

                writer.WriteStartElement("x14:dataField");
                {
                    writer.WriteAttribute("pivotShowAs", OpenXmlConvert.FromPivotFieldDisplayFormat(showDataAs));
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes every hierarchy in enumeration order, and the count matches the number written.
        /// </summary>
        void WritePivotHierarchies(XWriter writer)
        {
            writer.WriteStartElement("pivotHierarchies");
            {
                writer.WriteAttribute("count", pivotTable.PivotHierarchies.Count);

                foreach (var pivotHierarchy in pivotTable.PivotHierarchies)
                    WritePivotHierarchy(writer, pivotHierarchy);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes single pivot hierarchy.
        /// </summary>
        void WritePivotHierarchy(XWriter writer, PivotHierarchy pivotHierarchy)
        {
            // Boolean attributes are written through the overload that takes a third argument,
            // here always "d"; caption is written directly.
            writer.WriteStartElement("pivotHierarchy");
            {
                writer.WriteAttribute("outline", pivotHierarchy.Outline, "d");
                writer.WriteAttribute("multipleItemSelectionAllowed", pivotHierarchy.MultipleItemSelectionAllowed, "d");
                writer.WriteAttribute("subtotalTop", pivotHierarchy.SubtotalTop, "d");
                writer.WriteAttribute("showInFieldList", pivotHierarchy.ShowInFieldList, "d");
                writer.WriteAttribute("dragToRow", pivotHierarchy.DragToRow, "d");
                writer.WriteAttribute("dragToCol", pivotHierarchy.DragToCol, "d");
                writer.WriteAttribute("dragToPage", pivotHierarchy.DragToPage, "d");
                writer.WriteAttribute("dragToData", pivotHierarchy.DragToData, "d");
                writer.WriteAttribute("dragOff", pivotHierarchy.DragOff, "d");
                writer.WriteAttribute("includeNewItemsInFilter", pivotHierarchy.IncludeNewItemsInFilter, "d");
                writer.WriteAttribute("caption", pivotHierarchy.Caption);

                // Preserved raw content for the hierarchy goes after the attributes, as its child
                // content.
                pivotHierarchy.Preserved.WriteAllRaw(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the style name and five display flags of the pivot table style.
        /// </summary>
        void WritePivotTableStyleInfo(XWriter writer)
        {
            writer.WriteStartElement("pivotTableStyleInfo");
            {
                // A built-in style wins over the preserved name; the caller only gets here when at
                // least one of the two is set.
                string styleName = pivotTable.BuiltInStyle != BuiltInPivotTableStyle.None ?
                    BuiltInPivotStyles.FromBuiltInName(pivotTable.BuiltInStyle) :
                    preservedPart.StyleName;

                writer.WriteAttribute("name", styleName);
                // Each flag is written as 1 or 0 from StyleOptions: RowHeaders|BandedRows writes
                // showRowHeaders=1, showColHeaders=0, showRowStripes=1, showColStripes=0,
                // showLastColumn=0.
                writer.WriteAttribute("showRowHeaders", (pivotTable.StyleOptions & PivotTableStyleOptions.RowHeaders) == PivotTableStyleOptions.RowHeaders ? 1 : 0);
                writer.WriteAttribute("showColHeaders", (pivotTable.StyleOptions & PivotTableStyleOptions.ColumnHeaders) == PivotTableStyleOptions.ColumnHeaders ? 1 : 0);
                writer.WriteAttribute("showRowStripes", (pivotTable.StyleOptions & PivotTableStyleOptions.BandedRows) == PivotTableStyleOptions.BandedRows ? 1 : 0);
                writer.WriteAttribute("showColStripes", (pivotTable.StyleOptions & PivotTableStyleOptions.BandedColumns) == PivotTableStyleOptions.BandedColumns ? 1 : 0);
                writer.WriteAttribute("showLastColumn", (pivotTable.StyleOptions & PivotTableStyleOptions.LastColumn) == PivotTableStyleOptions.LastColumn ? 1 : 0);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes all filters that are defined in given PivotTable object.
        /// </summary>
        void WritePivotFilters(XWriter writer)
        {
            // The filters element is written even with no filters, in which case it has count=0
            // and no children.
            writer.WriteStartElement("filters");
            {
                var pivotFilters = pivotTable.Filter.PivotFilters;

                writer.WriteAttribute("count", pivotFilters.Count);

                // Ids start from 1 because of the pre-increment: the first filter gets id=1, the
                // second id=2.
                int id = 0;

                foreach (var pivotFilter in pivotFilters)
                    WritePivotFilter(writer, pivotFilter, ++id);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes single pivot filter.
        /// </summary>
        void WritePivotFilter(XWriter writer, PivotFilter filter, int id)
        {
            // Writes one filter: the field position, a filter type with optional string values,
            // the measure index, and the nested auto filter.
            writer.WriteStartElement("filter");
            {
                PivotField field = filter.Field;

                // fld is the filtered field's position in its own table's PivotFields.
                writer.WriteAttribute("fld", field.PivotTable.PivotFields.IndexOf(field));

                // The helper returns the type name and fills the two out values; either may come
                // back null and is then omitted below.
                var filterTypeString = GetPivotFilterTypeAndStringValues(filter, out string stringValue1, out string stringValue2);

                writer.WriteAttribute("type", filterTypeString);
                // evalOrder is always -1; only id tells filters apart.
                writer.WriteAttribute("evalOrder", -1);
                writer.WriteAttribute("id", id);

                PivotField measureField = filter.MeasureField;

                // A value filter names its measure by position in DataFields; a label filter has
                // no measure field and writes no iMeasureFld.
                if (measureField != null)
                    writer.WriteAttribute("iMeasureFld", field.PivotTable.DataFields.IndexOf(measureField));

                if (stringValue1 != null)
                    writer.WriteAttribute("stringValue1", stringValue1);
                if (stringValue2 != null)
                    writer.WriteAttribute("stringValue2", stringValue2);

                // The nested auto filter is written by the shared utility, which gets the style
                // sheet as well.
                AutoFilterWriteUtility.WriteAutoFilter(writer, filter.AutoFilter, PackageContext.StyleSheet);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Maps a filter to a type name and up to two string values. A filter with no measure field
        /// counts as a label filter and gets caption or date types; with a measure field, custom
        /// filters get value types. Anything not matched returns null.
        /// </summary>
        static string GetPivotFilterTypeAndStringValues(PivotFilter pivotFilter, out string stringValue1, out string stringValue2)
        {
            stringValue1 = null;
            stringValue2 = null;

            // isCriteria decides between the caption and value names in every custom branch below.
            bool isCriteria = pivotFilter.MeasureField == null;
            var filter = pivotFilter.Filter;

            // Dynamic filters map one to one to fixed names; an unlisted dynamic type breaks out
            // and returns null.
            switch (filter.FilterType)
            {
                case FilterType.Dynamic:
                    {
                        switch (((DynamicFilter)filter).DynamicFilterType)
                        {
                            case DynamicFilterType.LastWeek:
                                return "lastWeek";
                            case DynamicFilterType.LastMonth:
                                return "lastMonth";
                            case DynamicFilterType.LastQuarter:
                                return "lastQuarter";
                            case DynamicFilterType.LastYear:
                                return "lastYear";
                            case DynamicFilterType.ThisWeek:
                                return "thisWeek";
                            case DynamicFilterType.ThisMonth:
                                return "thisMonth";
                            case DynamicFilterType.ThisQuarter:
                                return "thisQuarter";
                            case DynamicFilterType.ThisYear:
                                return "thisYear";
                            case DynamicFilterType.NextWeek:
                                return "nextWeek";
                            case DynamicFilterType.NextMonth:
                                return "nextMonth";
                            case DynamicFilterType.NextQuarter:
                                return "nextQuarter";
                            case DynamicFilterType.NextYear:
                                return "nextYear";
                            case DynamicFilterType.Yesterday:
                                return "yesterday";
                            case DynamicFilterType.Today:
                                return "today";
                            case DynamicFilterType.Tomorrow:
                                return "tomorrow";
                            case DynamicFilterType.YearToDate:
                                return "yearToDate";
                            case DynamicFilterType.Month1:
                                return "M1";
                            case DynamicFilterType.Month2:
                                return "M2";
                            case DynamicFilterType.Month3:
                                return "M3";
                            case DynamicFilterType.Month4:
                                return "M4";
                            case DynamicFilterType.Month5:
                                return "M5";
                            case DynamicFilterType.Month6:
                                return "M6";
                            case DynamicFilterType.Month7:
                                return "M7";
                            case DynamicFilterType.Month8:
                                return "M8";
                            case DynamicFilterType.Month9:
                                return "M9";
                            case DynamicFilterType.Month10:
                                return "M10";
                            case DynamicFilterType.Month11:
                                return "M11";
                            case DynamicFilterType.Month12:
                                return "M12";
                            case DynamicFilterType.Quarter1:
                                return "Q1";
                            case DynamicFilterType.Quarter2:
                                return "Q2";
                            case DynamicFilterType.Quarter3:
                                return "Q3";
                            case DynamicFilterType.Quarter4:
                                return "Q4";
                        }

                        break;
                    }
                // Top10 filters only choose between percent and count here; no string value is
                // produced.
                case FilterType.Top10:
                    {
                        var top10Filter = (Top10Filter)filter;
                        bool isPercentage = top10Filter.Percent;

                        return isPercentage ? "percent" : "count";
                    }
                // Custom filters are sorted by their first operator; a second operator is only
                // looked at in the range checks.
                case FilterType.Custom:
                    {
                        var customFilter = (CustomFilter)filter;

                        switch (customFilter.Operator)
                        {
                            // Equal on a label filter: a DateTime value gives dateEqual with no
                            // string value, a string is checked for * wildcards, and any other
                            // type falls through to the generic captionEqual below.
                            case FilterOperator.Equal:
                                {
                                    if (isCriteria)
                                    {
                                        var typeCode = Convert.GetTypeCode(customFilter.Value);

                                        switch (typeCode)
                                        {
                                            case TypeCode.DateTime:
                                                return "dateEqual";
                                            case TypeCode.String:
                                                {
                                                    string stringValue = (string)customFilter.Value;

                                                    // Examples: *abc* gives captionContains with abc,
                                                    // *abc gives captionEndsWith with abc, abc* gives
                                                    // captionBeginsWith with abc, and plain abc gives
                                                    // captionEqual with abc.
                                                    bool beginningAsterisk = stringValue.StartsWith("*");
                                                    bool endingAsterisk = stringValue.EndsWith("*");

                                                    // The length check keeps a lone * out of the
                                                    // contains case. It then matches the leading
                                                    // asterisk and gives captionEndsWith with an empty
                                                    // string.
                                                    if (beginningAsterisk && endingAsterisk && stringValue.Length > 1)
                                                    {
                                                        stringValue1 = stringValue.Substring(1, stringValue.Length - 2);
                                                        return "captionContains";
                                                    }

                                                    if (beginningAsterisk)
                                                    {
                                                        stringValue1 = stringValue.Substring(1);
                                                        return "captionEndsWith";
                                                    }

                                                    if (endingAsterisk)
                                                    {
                                                        stringValue1 = stringValue.Substring(0, stringValue.Length - 1);
                                                        return "captionBeginsWith";
                                                    }

                                                    stringValue1 = stringValue;
                                                    return "captionEqual";
                                                }
                                        }
                                    }

                                    // Non-string, non-date label values and every value filter
                                    // take the value's ToString as stringValue1.
                                    stringValue1 = customFilter.Value.ToString();
                                    return isCriteria ? "captionEqual" : "valueEqual";
                                }
                            // NotEqual repeats the Equal rules with the negated names: *abc* gives
                            // captionNotContains with abc, and a date gives dateNotEqual.
                            case FilterOperator.NotEqual:
                                {
                                    if (isCriteria)
                                    {
                                        var typeCode = Convert.GetTypeCode(customFilter.Value);

                                        switch (typeCode)
                                        {
                                            case TypeCode.DateTime:
                                                return "dateNotEqual";
                                            case TypeCode.String:
                                                {
                                                    string stringValue = (string)customFilter.Value;

                                                    bool beginningAsterisk = stringValue.StartsWith("*");
                                                    bool endingAsterisk = stringValue.EndsWith("*");

                                                    if (beginningAsterisk && endingAsterisk && stringValue.Length > 1)
                                                    {
                                                        stringValue1 = stringValue.Substring(1, stringValue.Length - 2);
                                                        return "captionNotContains";
                                                    }

                                                    if (beginningAsterisk)
                                                    {
                                                        stringValue1 = stringValue.Substring(1);
                                                        return "captionNotEndsWith";
                                                    }

                                                    if (endingAsterisk)
                                                    {
                                                        stringValue1 = stringValue.Substring(0, stringValue.Length - 1);;
                                                        return "captionNotBeginsWith";
                                                    }

                                                    stringValue1 = stringValue;
                                                    return "captionNotEqual";
                                                }
                                        }
                                    }

                                    stringValue1 = customFilter.Value.ToString();
                                    return isCriteria ? "captionNotEqual" : "valueNotEqual";
                                }
                            // LessThan or'ed with a greater-than second operator becomes a
                            // not-between type. Those return without setting either string value.
                            case FilterOperator.LessThan:
                                {
                                    // The same test is repeated for LessThanOrEqual below; an And
                                    // combination skips it and is treated as a plain less-than.
                                    if (customFilter.And == false &&
                                        (customFilter.Operator2 == FilterOperator.GreaterThan || customFilter.Operator2 == FilterOperator.GreaterThanOrEqual))
                                    {
                                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                            return "dateNotBetween";
                                        else
                                            return isCriteria ? "captionNotBetween" : "valueNotBetween";
                                    }

                                    // A DateTime value alone gives dateOlderThan and no string
                                    // value; other values give a less-than type with the value as
                                    // stringValue1.
                                    if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                        return "dateOlderThan";

                                    stringValue1 = customFilter.Value.ToString();
                                    return isCriteria ? "captionLessThan" : "valueLessThan";
                                }
                            case FilterOperator.LessThanOrEqual:
                                {
                                    if (customFilter.And == false &&
                                        (customFilter.Operator2 == FilterOperator.GreaterThan || customFilter.Operator2 == FilterOperator.GreaterThanOrEqual))
                                    {
                                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                            return "dateNotBetween";
                                        else
                                            return isCriteria ? "captionNotBetween" : "valueNotBetween";
                                    }

                                    if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                        return "dateOlderThanOrEqual";

                                    stringValue1 = customFilter.Value.ToString();
                                    return isCriteria ? "captionLessThanOrEqual" : "valueLessThanOrEqual";
                                }
                            // GreaterThan and GreaterThanOrEqual mirror the less-than cases.
                            // And'ed with a less-than second operator they become a between type,
                            // and a DateTime alone gives a newer-than type.
                            case FilterOperator.GreaterThan:
                                {
                                    // Between is tested with And == true, while not-between above
                                    // uses And == false, so one operator pair can map to either
                                    // depending on that flag.
                                    if (customFilter.And == true &&
                                        (customFilter.Operator2 == FilterOperator.LessThan || customFilter.Operator2 == FilterOperator.LessThanOrEqual))
                                    {
                                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                            return "dateBetween";
                                        else
                                            return isCriteria ? "captionBetween" : "valueBetween";
                                    }

                                    if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                        return "dateNewerThan";

                                    stringValue1 = customFilter.Value.ToString();
                                    return isCriteria ? "captionGreaterThan" : "valueGreaterThan";
                                }
                            case FilterOperator.GreaterThanOrEqual:
                                {
                                    if (customFilter.And == true &&
                                        (customFilter.Operator2 == FilterOperator.LessThan || customFilter.Operator2 == FilterOperator.LessThanOrEqual))
                                    {
                                        if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                            return "dateBetween";
                                        else
                                            return isCriteria ? "captionBetween" : "valueBetween";
                                    }

                                    if (Convert.GetTypeCode(customFilter.Value) == TypeCode.DateTime)
                                        return "dateNewerThanOrEqual";

                                    stringValue1 = customFilter.Value.ToString();
                                    return isCriteria ? "captionGreaterThanOrEqual" : "valueGreaterThanOrEqual";
                                }
                        }

                        break;
                    }
            }

            // Reached by a dynamic type not listed, by any custom operator not handled above, and
            // by any other filter type.
            return null;
        }

        /// <summary>
        /// Writes rowItems or colItems. Each entry omits the leading indexes it shares with the
        /// entry before it and records how many it left out.
        /// </summary>
        void WriteRowColItems(XWriter writer, string elementName, IList<RowColumnItem> rowColumnItems)
        {
            writer.WriteStartElement(elementName);
            {
                writer.WriteAttribute("count", rowColumnItems.Count);

                // prevItem starts null, so the first entry always writes all its indexes; it is
                // updated after every entry, typed ones included.
                RowColumnItem prevItem = null;
                foreach (var item in rowColumnItems)
                {
                    //Does not make sense to calculate this indexes if itemType is set.
                    int matchingIndexes = !item.Type.HasValue ? CountMatchingIndexes(prevItem, item) : 0;

                    // Entries with a Type always get 0 matching indexes, so all of their indexes
                    // are written.
                    WriteItem(writer, item, matchingIndexes);
                    prevItem = item;
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one i element: optional data field index, optional type, the repeat count r, then
        /// one x child per index that is not shared.
        /// </summary>
        void WriteItem(XWriter writer, RowColumnItem item, int matchingIndexes)
        {
            writer.WriteStartElement("i");
            {
                if (item.DataFieldIndex != null)
                    writer.WriteAttribute("i", item.DataFieldIndex.Value);

                if (item.Type != null)
                    writer.WriteAttribute("t", OpenXmlConvert.FromPivotItemType(item.Type.Value));

                // r is written only when positive, so a count of 0 leaves the attribute out.
                if (matchingIndexes > 0)
                    writer.WriteAttribute("r", matchingIndexes);

                // Skipping the shared prefix must agree with r: with r=2 and indexes 0,1,5 only
                // the index 5 is written.
                foreach (var itemIndex in item.ItemIndexes.Skip(matchingIndexes))
                    writer.WriteElement("x", "v", itemIndex);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Counts how many leading indexes two entries share, stopping at the first difference or
        /// at the end of the shorter list.
        /// </summary>
        static int CountMatchingIndexes(RowColumnItem item1, RowColumnItem item2)
        {
            // With no previous entry nothing is shared, which is how the first entry of a list
            // gets 0.
            if (item1 == null)
                return 0;

            int matchingIndexes;
            // Example: 0,3 against 0,3,4 stops at the end of the shorter list and returns 2, and
            // 0,1,2 against 0,4,2 stops at the second position and returns 1.
            for (matchingIndexes = 0; matchingIndexes < item1.ItemIndexes.Count && matchingIndexes < item2.ItemIndexes.Count; matchingIndexes++)
            {
                if (item1.ItemIndexes[matchingIndexes] != item2.ItemIndexes[matchingIndexes])
                    break;
            }

            return matchingIndexes;
        }
    }
}
