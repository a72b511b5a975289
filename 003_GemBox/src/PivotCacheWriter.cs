/*
 * Serializes a PivotCache to XML by merging the live cache (its source, fields, items and refresh
 * flag) with values held in a CacheDefinitionBuilder, which supplies optional attributes and
 * stored extension fragments. Serialize builds a fresh instance and calls the inherited Save, and
 * the overridden hook forwards to WriteCacheDefinition. That method first gathers the fields that
 * pivot tables on this cache actually use. It then writes the source, the cache fields with their
 * shared items and groups, and the PivotCacheField list. Items that carry a title are collected in
 * titledItems while they are written, so the titled-items block can only follow the cache fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;

internal sealed class PivotCacheWriter : ImagePartWriter
{
	private readonly PivotCache pivotCache;

	private readonly CacheDefinitionBuilder cacheDefinition;

	/// <summary>
	/// Titled items in the order WriteItems meets them. The list is filled while cache fields are
	/// written and is read back by WriteTitledItems, so it must be complete before that block is
	/// written.
	/// </summary>
	private readonly List<WorksheetItem> titledItems;

	private PivotCacheWriter(WorkbookWriter workbookWriter, PivotCache cache)
		: base(workbookWriter)
	{
		pivotCache = cache;
		// Falls back to a new builder when csyg is null or of another type, so the cacheDefinition
		// reads below never dereference a null field.
		cacheDefinition = (cache.csyg as CacheDefinitionBuilder) ?? new CacheDefinitionBuilder();
		titledItems = new List<WorksheetItem>();
	}

	/// <summary>
	/// Each call uses a new writer, so titledItems starts empty and cannot carry items over from an
	/// earlier cache.
	/// </summary>
	public static string Serialize(WorkbookWriter workbookWriter, PivotCache cache)
	{
		return new PivotCacheWriter(workbookWriter, cache).Save();
	}

	[SpecialName]
	protected override bool ShouldWrite()
	{
		return true;
	}

	[SpecialName]
	protected override UniqueItemSet GetParts()
	{
		return cacheDefinition;
	}

	[SpecialName]
	protected override string GetBaseName()
	{
		return StringTable.GetLabel(-535069147);
	}

	[SpecialName]
	protected override string __n97ad30ceee43cbb42015c30d()
	{
		return FunctionDescriptors.FunctionEntry17.bpbc();
	}

	protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
	{
		WriteCacheDefinition(writer);
	}

	private void WriteCacheDefinition(XmlWriter2 writer)
	{
		// Every element opened with bnna in this method is closed by a matching bnnb, and the last
		// bnnb closes this root element.
		writer.bnna(FunctionDescriptors.FunctionEntry17.bpbh());
		writer.bnnh(FunctionDescriptors.FunctionEntry17.bpbg(), FunctionDescriptors.FunctionEntry17.bpbd());
		writer.bnnh(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylf.bpbg(), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylf.bpbd());
		// Computed once and handed both to PivotCacheXmlWriter.Generate and to WriteCacheFields,
		// so both see the same set of used fields.
		Dictionary<Book, object> dictionary = GetUsedFields(pivotCache);
		// Optional values from the stored definition are written only when present, so a cache
		// without stored settings simply omits them.
		if (cacheDefinition.asdu().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535799431), cacheDefinition.asdu().Value);
		}
		// The attribute value comes from the relations collection. PivotCacheXmlWriter.Generate
		// runs here, in the middle of writing the root's attributes, with the used-field set.
		// FieldNameResolver combines its result with this part's name, and the value azqa returns
		// is read through bsxz.
		writer.bnnf(StringTable.GetLabel(-535082666), GetRelations().azqa((string)null, FunctionDescriptors.FunctionEntry18.bpbe(), FieldNameResolver.bpfv(PartName(), PivotCacheXmlWriter.Generate(GetPackage(), pivotCache, dictionary)), false).bsxz());
		if (cacheDefinition.asdq().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535070150), cacheDefinition.asdq().Value);
		}
		if (cacheDefinition.asds().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535070167), cacheDefinition.asds().Value);
		}
		if (cacheDefinition.asdw() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535070127), cacheDefinition.asdw());
		}
		if (cacheDefinition.asdy().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535070141), cacheDefinition.asdy().Value);
		}
		// These three attributes and the trailing 0 get fixed values on every save, whatever the
		// stored definition holds; only the refresh flag between them comes from the cache.
		writer.bnnf(StringTable.GetLabel(-535069068), 3);
		writer.bnnf(StringTable.GetLabel(-535068263), 3);
		writer.bnnf(StringTable.GetLabel(-535068288), 3);
		writer.bnnf(StringTable.GetLabel(-535070186), pivotCache.RefreshOnLoad);
		writer.bnnf(StringTable.GetLabel(-535068244), 0);
		if (cacheDefinition.asea().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535070089), cacheDefinition.asea().Value);
		}
		if (cacheDefinition.asec().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535069288), cacheDefinition.asec().Value);
		}
		if (cacheDefinition.asee().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535069298), cacheDefinition.asee().Value);
		}
		// Stored extension fragments are looked up by key and emitted at fixed positions among the
		// generated elements below, which keeps their order relative to the source, the fields and
		// the titled items.
		PropertyBag extensions = cacheDefinition.asdm();
		// A worksheet source is regenerated from the cache, a CacheSourceRange is written from its
		// own bvky content, and any other source type writes nothing here.
		if (pivotCache.CacheSource is WorksheetSource source)
		{
			WriteCacheSource(writer, source);
		}
		else if (pivotCache.CacheSource is CacheSourceRange range)
		{
			writer.bnni(range.bvky());
		}
		// Must run before the titledItems check below, because writing shared items and group
		// items is what fills that list.
		WriteCacheFields(writer, dictionary);
		WritePivotCacheFields(writer, pivotCache.csym());
		writer.bnni(extensions[StringTable.GetLabel(-535068194)]);
		writer.bnni(extensions[StringTable.GetLabel(-535070089)]);
		// The whole block is left out when no written item carried a title.
		if (titledItems.Count > 0)
		{
			WriteTitledItems(writer);
		}
		writer.bnni(extensions[StringTable.GetLabel(-535068215)]);
		writer.bnni(extensions[StringTable.GetLabel(-535068175)]);
		writer.bnni(extensions[StringTable.GetLabel(-535068190)]);
		writer.bnni(extensions[StringTable.GetLabel(-535068394)]);
		writer.bnni(extensions[StringTable.GetLabel(-535091187)]);
		writer.bnnb();
	}

	private void WriteCacheSource(XmlWriter2 writer, WorksheetSource source)
	{
		writer.bnna(StringTable.GetLabel(-535069271));
		// The type attribute is taken from the cache's own source type through EnumMappings, not
		// from the source object passed in.
		writer.bnnf(StringTable.GetLabel(-535819296), EnumMappings.FormatPivotCacheSourceType(pivotCache.CacheSource.SourceType));
		WriteWorksheetSource(writer, source);
		writer.bnnb();
	}

	private static void WriteWorksheetSource(XmlWriter2 writer, WorksheetSource source)
	{
		writer.bnna(StringTable.GetLabel(-535069414));
		// A named range takes precedence: when NamedRange is non-empty the cell range is ignored.
		// When both are absent, the element is written with no attributes.
		if (!string.IsNullOrEmpty(source.NamedRange))
		{
			writer.bnnf(StringTable.GetLabel(-535606557), source.NamedRange);
		}
		else if (source.CellRange != null)
		{
			writer.bnnf(StringTable.GetLabel(-535688132), source.CellRange.Name);
			writer.bnnf(StringTable.GetLabel(-535717681), source.CellRange.Parent.Name);
		}
		writer.bnnb();
	}

	private void WriteCacheFields(XmlWriter2 writer, Dictionary<Book, object> usedFields)
	{
		writer.bnna(StringTable.GetLabel(-535069221));
		// The count comes from awge on the same collection that is then enumerated, and it is
		// written before any child.
		writer.bnnf(StringTable.GetLabel(-535581122), pivotCache.csyl().awge());
		foreach (Book item in pivotCache.csyl())
		{
			// A field counts as used only if GetUsedFields put its Book into the dictionary.
			WriteCacheField(writer, item, usedFields.ContainsKey(item));
		}
		writer.bnnb();
	}

	private void WriteCacheField(XmlWriter2 writer, Book field, bool isUsed)
	{
		writer.bnna(StringTable.GetLabel(-535069440));
		writer.bnnf(StringTable.GetLabel(-535606557), field.cjtw());
		if (field.cjuc())
		{
			writer.bnnf(StringTable.GetLabel(-535372935), field.cjty());
		}
		if (field.cjua())
		{
			writer.bnnf(StringTable.GetLabel(-535719143), field.cjtj());
		}
		// Written when cjua() holds, or when the field has no shared items of its own but does
		// have a group; for example, a field with 0 items and a non-null cjtr() gets this 0
		// attribute.
		if (field.cjua() || (field.cjtx().abvl() == 0 && field.cjtr() != null))
		{
			writer.bnnf(StringTable.GetLabel(-535068415), 0);
		}
		// Number format id: 0 when there is no format; otherwise vyb() when it has a value, else
		// 164 plus the index bsjd returns from the package collection, so an index of 2 gives 166.
		int val = ((field.cjtl() != null) ? (field.cjtl().vyb() ?? (164 + GetPackage().cuts().cijz().bsjd(field.cjtl()))) : 0);
		writer.bnnf(StringTable.GetLabel(-535069391), val);
		writer.bnnf(StringTable.GetLabel(-535069408), field.cjtn());
		writer.bnnf(StringTable.GetLabel(-535069360), field.cjtp());
		// The stored per-field definition supplies the shared-items attributes (when it holds
		// them) and the extension bag written after the group.
		CacheDefinitionBuilder.dwr fieldDefinition = cacheDefinition.asdo().aseh(field);
		PropertyBag extensions = fieldDefinition.aseu();
		// Shared items are written first and may add titled items; the group follows and may add
		// more, so titledItems keeps that order.
		WriteSharedItems(writer, field, isUsed, fieldDefinition);
		if (field.cjtr() != null)
		{
			WriteFieldGroup(writer, field.cjtr());
		}
		writer.bnni(extensions[StringTable.GetLabel(-535068363)]);
		writer.bnni(extensions[StringTable.GetLabel(-535091187)]);
		writer.bnnb();
	}

	private void WriteSharedItems(XmlWriter2 writer, Book field, bool isUsed, CacheDefinitionBuilder.dwr fieldDefinition)
	{
		writer.bnna(StringTable.GetLabel(-535069364));
		// When asey() is true, stored attributes replace the inferred ones entirely; the two paths
		// are never mixed for one field.
		if (fieldDefinition.asey())
		{
			WriteStoredSharedItemsAttributes(writer, fieldDefinition);
		}
		else
		{
			WriteInferredSharedItemsAttributes(writer, field);
		}
		// The item list is written only for used fields or when cjtt() holds, and never when there
		// are no items. In that case the element carries only attributes.
		if (isUsed || field.cjtt())
		{
			if (field.cjtx().abvl() > 0)
			{
				writer.bnnf(StringTable.GetLabel(-535581122), field.cjtx().abvl());
				WriteItems(writer, field.cjtx());
			}
		}
		writer.bnnb();
	}

	/// <summary>
	/// Derives attributes from the kinds of values present: flag marks a missing value, flag2 a
	/// date, flag4 a number, flag5 a boolean, string or error, and flag6 a string over 255
	/// characters. flag3 stays true only while no date has been seen and every number prints as an
	/// invariant string that int.TryParse accepts.
	/// </summary>
	private static void WriteInferredSharedItemsAttributes(XmlWriter2 writer, Book field)
	{
		bool flag = false;
		bool flag2 = false;
		bool flag3 = true;
		bool flag4 = false;
		bool flag5 = false;
		bool flag6 = false;
		foreach (WorksheetItem item in field.cjtx())
		{
			CalcValue val = item.GetContext();
			switch (val.__ne8e41a373785c36deeb2fd86())
			{
			case CellValueType2.NoValue:
				flag = true;
				break;
			case CellValueType2.DateTime:
				flag2 = true;
				flag3 = false;
				break;
			case CellValueType2.Numeric:
			{
				flag4 = true;
				double num = ((NumericValue)val).GetValue4();
				string s = num.ToString(CultureInfo.InvariantCulture);
				// Once false, flag3 stays false. The values 3, 3000000000 and 2.5 give true, false
				// (outside the int range) and false, and 1E+20 prints with an exponent and also
				// fails.
				if (flag3 && !int.TryParse(s, out var _))
				{
					flag3 = false;
				}
				break;
			}
			case CellValueType2.Boolean:
			case CellValueType2.Character:
			case CellValueType2.Error:
				flag5 = true;
				// The length test applies only to strings, and it stops after the first long one
				// is found.
				if (val.__ne8e41a373785c36deeb2fd86() == CellValueType2.Character && !flag6 && ((CharacterToken)val).GetValue3().Length > 255)
				{
					flag6 = true;
				}
				break;
			}
		}
		// Written when at least two of the three groups (text-like, number, date) occur. Missing
		// values do not count, so numbers mixed with blanks do not trigger it.
		if ((flag5 && flag4) || (flag5 && flag2) || (flag4 && flag2))
		{
			writer.bnnf(StringTable.GetLabel(-535068682), 1);
		}
		// For an empty item list only this attribute and the next one are written, both as 0.
		// Every other flag stays false, and flag3 is read only together with flag4.
		if (!(flag5 || flag))
		{
			writer.bnnf(StringTable.GetLabel(-535068897), 0);
		}
		if (!flag5)
		{
			writer.bnnf(StringTable.GetLabel(-535069036), 0);
		}
		if (flag)
		{
			writer.bnnf(StringTable.GetLabel(-535068868), 1);
		}
		// When dates are present, the numeric attributes are never written; the extra 0 is written
		// only when no text-like or numeric value shares the field with the dates.
		if (flag2)
		{
			writer.bnnf(StringTable.GetLabel(-535068896), 1);
			if (!flag5 && !flag4)
			{
				writer.bnnf(StringTable.GetLabel(-535068845), 0);
			}
		}
		else
		{
			if (flag4)
			{
				writer.bnnf(StringTable.GetLabel(-535068817), 1);
			}
			if (flag4 && flag3)
			{
				writer.bnnf(StringTable.GetLabel(-535068807), 1);
			}
		}
		if (flag6)
		{
			writer.bnnf(StringTable.GetLabel(-535068999), 1);
		}
	}

	/// <summary>
	/// Writes the same nine attribute labels as the inferred path, each only when the stored
	/// definition has a value for it. Stored settings are therefore reproduced as they were, not
	/// recomputed from the items.
	/// </summary>
	private static void WriteStoredSharedItemsAttributes(XmlWriter2 writer, CacheDefinitionBuilder.dwr fieldDefinition)
	{
		if (fieldDefinition.asfa().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068682), fieldDefinition.asfa().Value);
		}
		if (fieldDefinition.asfc().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068897), fieldDefinition.asfc().Value);
		}
		if (fieldDefinition.asfg().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068896), fieldDefinition.asfg().Value);
		}
		if (fieldDefinition.asfi().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068845), fieldDefinition.asfi().Value);
		}
		if (fieldDefinition.asfo().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535069036), fieldDefinition.asfo().Value);
		}
		if (fieldDefinition.asfm().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068817), fieldDefinition.asfm().Value);
		}
		if (fieldDefinition.asfk().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068807), fieldDefinition.asfk().Value);
		}
		if (fieldDefinition.asfe().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068868), fieldDefinition.asfe().Value);
		}
		if (fieldDefinition.asfq().HasValue)
		{
			writer.bnnf(StringTable.GetLabel(-535068999), fieldDefinition.asfq().Value);
		}
	}

	private static void WritePivotCacheFields(XmlWriter2 writer, RecordList2 fields)
	{
		// With no such fields, the whole element is left out rather than written with a zero
		// count.
		if (fields.GetCount() != 0)
		{
			writer.bnna(StringTable.GetLabel(-535069235));
			writer.bnnf(StringTable.GetLabel(-535581122), fields.GetCount());
			foreach (PivotCacheField item in fields)
			{
				WritePivotCacheField(writer, item);
			}
			writer.bnnb();
		}
	}

	private static void WritePivotCacheField(XmlWriter2 writer, PivotCacheField field)
	{
		writer.bnna(StringTable.GetLabel(-535069329));
		writer.bnnf(StringTable.GetLabel(-535069514), field.bqsn());
		writer.bnnf(StringTable.GetLabel(-535372935), field.bqrd());
		writer.bnnf(StringTable.GetLabel(-535069665), field.bqrv(), StringTable.GetLabel(-535599670));
		writer.bnnf(StringTable.GetLabel(-535068749), field.bqsf(), StringTable.GetLabel(-535599670));
		uint number = field.bqsd();
		writer.bnnf(StringTable.GetLabel(-535069457), number);
		writer.bnnf(StringTable.GetLabel(-535090275), field.bqrp());
		writer.bnnf(StringTable.GetLabel(-535069441), field.bqrb(), StringTable.GetLabel(-535599670));
		writer.bnnf(StringTable.GetLabel(-535514843), field.bqsh(), StringTable.GetLabel(-535599670));
		writer.bnnf(StringTable.GetLabel(-535069569), field.bqrr(), StringTable.GetLabel(-535599670));
		writer.bnnf(StringTable.GetLabel(-535069683), field.bqrh());
		writer.bnnf(StringTable.GetLabel(-535069529), field.bqqz());
		writer.bnnf(StringTable.GetLabel(-535069548), field.bqqx());
		writer.bnnf(StringTable.GetLabel(-535069653), field.bqrj());
		writer.bnnf(StringTable.GetLabel(-535069493), field.bqrl());
		writer.bnnf(StringTable.GetLabel(-535069598), field.bqrx());
		writer.bnnf(StringTable.GetLabel(-535068779), field.bqrz(), StringTable.GetLabel(-535599670));
		number = field.bqrf();
		writer.bnnf(StringTable.GetLabel(-535581122), number);
		writer.bnnf(StringTable.GetLabel(-535068796), field.bqsb(), StringTable.GetLabel(-535599670));
		writer.bnnf(StringTable.GetLabel(-535069611), field.bqrt());
		writer.bnnf(StringTable.GetLabel(-535069563), field.bqsj(), StringTable.GetLabel(-535599670));
		writer.bnnf(StringTable.GetLabel(-535068755), field.bqsl(), StringTable.GetLabel(-535599670));
		writer.bnnf(StringTable.GetLabel(-535713030), field.bqrn(), StringTable.GetLabel(-535599670));
		// The value list is written only when it has entries. After it, degg writes its own
		// content into the same open element before that element is closed.
		if (field.degf.CountItems() > 0)
		{
			WriteValueList(writer, field.degf);
		}
		field.degg.dbkz(writer);
		writer.bnnb();
	}

	private static void WriteValueList(XmlWriter2 writer, ValueList values)
	{
		writer.bnna(StringTable.GetLabel(-535068717));
		writer.bnnf(StringTable.GetLabel(-535581122), values.CountItems());
		foreach (ValueHolder item in values)
		{
			WriteValue(writer, item);
		}
		writer.bnnb();
	}

	private static void WriteValue(XmlWriter2 writer, ValueHolder value)
	{
		writer.bnna(StringTable.GetLabel(-535068731));
		writer.bnnf(StringTable.GetLabel(-535606028), value.GetValue());
		writer.bnnb();
	}

	private void WriteFieldGroup(XmlWriter2 writer, CacheGroupField group)
	{
		writer.bnna(StringTable.GetLabel(-535069314));
		Book field = group.cjul();
		if (group.cjuh() != null)
		{
			// Group references are written as the position of the referenced Book in the owning
			// cache's field collection, found with awgk, not as names.
			writer.bnnf(StringTable.GetLabel(-535373025), field.cjtv().csyl().awgk(group.cjuh()));
		}
		if (group.cjuj() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535069016), field.cjtv().csyl().awgk(group.cjuj()));
		}
		// Group extensions come from the same per-field definition used in WriteCacheField, read
		// through asew instead of aseu.
		PropertyBag extensions = cacheDefinition.asdo().aseh(field).asew();
		writer.bnni(extensions[StringTable.GetLabel(-535068383)]);
		writer.bnni(extensions[StringTable.GetLabel(-535068321)]);
		// Group items are wrapped in their own counted element and skipped when there are none;
		// writing them also records titled group items.
		if (group.cjum().abvl() > 0)
		{
			writer.bnna(StringTable.GetLabel(-535069022));
			writer.bnnf(StringTable.GetLabel(-535581122), group.cjum().abvl());
			WriteItems(writer, group.cjum());
			writer.bnnb();
		}
		writer.bnnb();
	}

	private void WriteItems(XmlWriter2 writer, IEnumerable<WorksheetItem> items)
	{
		foreach (WorksheetItem item in items)
		{
			// A value kind not listed here produces no output, yet a titled item of that kind is
			// still recorded below.
			switch (item.GetContext().__ne8e41a373785c36deeb2fd86())
			{
			case CellValueType2.NoValue:
				WriteMissingItem(writer, item);
				break;
			case CellValueType2.Boolean:
				WriteBooleanItem(writer, item);
				break;
			case CellValueType2.DateTime:
				WriteDateItem(writer, item);
				break;
			case CellValueType2.Numeric:
				WriteNumericItem(writer, item);
				break;
			case CellValueType2.Character:
				WriteStringItem(writer, item);
				break;
			case CellValueType2.Error:
				WriteErrorItem(writer, item);
				break;
			}
			// Recorded after the item is written, so titledItems follows document order across
			// both shared and group items.
			if (item.HasTitle())
			{
				titledItems.Add(item);
			}
		}
	}

	/// <summary>
	/// Each item writer follows the same shape: an element, a value attribute (missing items have
	/// none), a flag of 1 when the item is titled, and the tag when it is non-null. None of them
	/// touches instance state.
	/// </summary>
	internal static void WriteMissingItem(XmlWriter2 writer, WorksheetItem item)
	{
		writer.bnna(StringTable.GetLabel(-535599862));
		if (item.HasTitle())
		{
			writer.bnnf(StringTable.GetLabel(-535599622), 1);
		}
		if (item.GetTag() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535599662), item.GetTag());
		}
		writer.bnnb();
	}

	internal static void WriteBooleanItem(XmlWriter2 writer, WorksheetItem item)
	{
		writer.bnna(StringTable.GetLabel(-535599654));
		// The value is one of two fixed labels, chosen by adsj().
		writer.bnnf(StringTable.GetLabel(-535599790), ((BooleanNode)item.GetContext()).adsj() ? StringTable.GetLabel(-535703666) : StringTable.GetLabel(-535580147));
		if (item.HasTitle())
		{
			writer.bnnf(StringTable.GetLabel(-535599622), 1);
		}
		if (item.GetTag() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535599662), item.GetTag());
		}
		writer.bnnb();
	}

	internal static void WriteDateItem(XmlWriter2 writer, WorksheetItem item)
	{
		writer.bnna(StringTable.GetLabel(-535599670));
		DateTime date = ((DateTimeValue)item.GetContext()).GetValue2();
		// Formatted with a fixed format label and the invariant culture, so the output does not
		// depend on the current culture.
		writer.bnnf(StringTable.GetLabel(-535599790), date.ToString(StringTable.GetLabel(-535068352), CultureInfo.InvariantCulture));
		if (item.HasTitle())
		{
			writer.bnnf(StringTable.GetLabel(-535599622), 1);
		}
		if (item.GetTag() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535599662), item.GetTag());
		}
		writer.bnnb();
	}

	internal static void WriteNumericItem(XmlWriter2 writer, WorksheetItem item)
	{
		double num = ((NumericValue)item.GetContext()).GetValue4();
		// The formatted text is rewritten through int only when int.TryParse accepts it, which
		// turns forms like "+7" or "-0" into "7" and "0". Text such as "2.5" is written unchanged.
		string s = num.ToString(StringTable.GetLabel(-535091858), CultureInfo.InvariantCulture);
		writer.bnna(StringTable.GetLabel(-535599870));
		writer.bnnf(StringTable.GetLabel(-535599790), int.TryParse(s, out var result) ? result.ToString(CultureInfo.InvariantCulture) : s);
		if (item.HasTitle())
		{
			writer.bnnf(StringTable.GetLabel(-535599622), 1);
		}
		if (item.GetTag() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535599662), item.GetTag());
		}
		writer.bnnb();
	}

	internal static void WriteStringItem(XmlWriter2 writer, WorksheetItem item)
	{
		writer.bnna(StringTable.GetLabel(-535622568));
		writer.bnnf(StringTable.GetLabel(-535599790), ((CharacterToken)item.GetContext()).GetValue3().ToString());
		if (item.HasTitle())
		{
			writer.bnnf(StringTable.GetLabel(-535599622), 1);
		}
		if (item.GetTag() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535599662), item.GetTag());
		}
		writer.bnnb();
	}

	internal static void WriteErrorItem(XmlWriter2 writer, WorksheetItem item)
	{
		writer.bnna(StringTable.GetLabel(-535599678));
		writer.bnnf(StringTable.GetLabel(-535599790), ((ErrorValue3)item.GetContext()).awyc().ToString());
		if (item.HasTitle())
		{
			writer.bnnf(StringTable.GetLabel(-535599622), 1);
		}
		if (item.GetTag() != null)
		{
			writer.bnnf(StringTable.GetLabel(-535599662), item.GetTag());
		}
		writer.bnnb();
	}

	private void WriteTitledItems(XmlWriter2 writer)
	{
		writer.bnna(StringTable.GetLabel(-535069196));
		writer.bnnf(StringTable.GetLabel(-535581122), titledItems.Count);
		foreach (WorksheetItem item in titledItems)
		{
			WriteTitledItem(writer, item);
		}
		writer.bnnb();
	}

	/// <summary>
	/// Each titled item gets an entry holding its title and a reference built from its owner
	/// field's index (cjub) and the item's own index.
	/// </summary>
	private static void WriteTitledItem(XmlWriter2 writer, WorksheetItem item)
	{
		writer.bnna(StringTable.GetLabel(-535068973));
		writer.bnnf(StringTable.GetLabel(-535719143), item.GetTitle());
		int num = item.GetOwner().cjub();
		int num2 = item.GetIndex();
		WriteItemReference(writer, num, num2);
		writer.bnnb();
	}

	private static void WriteItemReference(XmlWriter2 writer, int fieldIndex, int itemIndex)
	{
		writer.bnna(StringTable.GetLabel(-535068936));
		// Both attributes are fixed at 0, and the list always holds exactly one entry, so each
		// reference points at a single item.
		writer.bnnf(StringTable.GetLabel(-535068310), 0);
		writer.bnnf(StringTable.GetLabel(-535368696), 0);
		WriteItemReferenceList(writer, fieldIndex, itemIndex);
		writer.bnnb();
	}

	private static void WriteItemReferenceList(XmlWriter2 writer, int fieldIndex, int itemIndex)
	{
		writer.bnna(StringTable.GetLabel(-535068952));
		writer.bnnf(StringTable.GetLabel(-535581122), 1);
		WriteItemReferenceEntry(writer, fieldIndex, itemIndex);
		writer.bnnb();
	}

	private static void WriteItemReferenceEntry(XmlWriter2 writer, int fieldIndex, int itemIndex)
	{
		writer.bnna(StringTable.GetLabel(-535069159));
		writer.bnnf(StringTable.GetLabel(-535437824), fieldIndex);
		// The item index sits in an element nested inside the entry, which is why two closing
		// calls follow.
		writer.bnna(StringTable.GetLabel(-535606028));
		writer.bnnf(StringTable.GetLabel(-535599790), itemIndex);
		writer.bnnb();
		writer.bnnb();
	}

	/// <summary>
	/// Returns a set (every value is null) of the Books behind pivot fields used by any pivot table
	/// bound to this cache. It finds them by scanning every worksheet of the workbook reached
	/// through csyk().csza().
	/// </summary>
	private static Dictionary<Book, object> GetUsedFields(PivotCache cache)
	{
		Dictionary<Book, object> dictionary = new Dictionary<Book, object>();
		foreach (ExcelWorksheet worksheet in cache.csyk().csza().Worksheets)
		{
			foreach (PivotTable pivotTable in worksheet.PivotTables)
			{
				// Compared by reference, so tables bound to a different cache object are skipped.
				if (pivotTable.PivotCache != cache)
				{
					continue;
				}
				foreach (PivotField pivotField2 in pivotTable.PivotFields)
				{
					switch (pivotField2.ctbj())
					{
					// Fields on these three axes count as used directly.
					case PivotFieldAxis.Row:
					case PivotFieldAxis.Column:
					case PivotFieldAxis.Page:
						// The ContainsKey checks stop Dictionary.Add from throwing when several
						// tables or data fields name the same field.
						if (!dictionary.ContainsKey(pivotField2.ctbd()))
						{
							dictionary.Add(pivotField2.ctbd(), null);
						}
						break;
					// Any other field counts only if some data field of the same table has it as
					// BaseField. A field found on no axis and in no data field is left out, so its
					// shared items are written only if cjtt() holds.
					default:
					{
						foreach (PivotField dataField in pivotTable.DataFields)
						{
							if (dataField.BaseField == pivotField2 && !dictionary.ContainsKey(pivotField2.ctbd()))
							{
								dictionary.Add(pivotField2.ctbd(), null);
							}
						}
						break;
					}
					}
				}
			}
		}
		return dictionary;
	}
}
