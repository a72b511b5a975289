/*
 * Builds an ExcelChart for a worksheet and attaches the package parts the chart depends on. Create
 * constructs a builder, runs the inherited Process, and returns the chart field, which is still
 * null if no chart was built. Load passes the parsing to ChartBuilder4.Build. When references are
 * loaded, it also stores in the chart's ChartDefaults the archive item for each used reference,
 * the style and colors parts, and the auto-title cell part.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;

internal sealed class ChartBuilder2 : DocumentProcessor
{
	private readonly ExcelWorksheet worksheet;
	private ExcelChart chart;

	private ChartBuilder2(string name, PackageLoadContext context, ExcelWorksheet worksheet) : base(name, context)
	{
		this.worksheet = worksheet;
	}

	public static ExcelChart Create(string name, PackageLoadContext context, ExcelWorksheet worksheet)
	{
		ChartBuilder2 builder = new ChartBuilder2(name, context, worksheet);
		builder.Process();

		return builder.chart;
	}

	private ChartDefaults GetDefaults()
	{
		return chart?.ChartData as ChartDefaults;
	}

	protected override bool HasChart()
	{
		return chart != null;
	}

	protected override UniqueItemSet GetChartBase()
	{
		return GetDefaults();
	}

	protected override void Reset()
	{
	}

	protected override void Load(XElementHandle chartSpace)
	{
		List<string> referencesUsed = new List<string>();

		string autoTitleCell;
		ReaderState state;
		// Build fills referencesUsed and autoTitleCell as it reads; state is not used afterwards.
		chart = ChartBuilder4.Build(chartSpace, LoadsReferences(), referencesUsed, GetContext(), worksheet, this, out autoTitleCell, out state);

		if (HasChart() && LoadsReferences())
		{
			foreach (string range in referencesUsed)
				GetDefaults().AddUnique(GetArchive()[range]);

			GetDefaults().SetStylePart(GetPart(ChartPartNames.Style.GetExtension()));
			GetDefaults().SetColorsPart(GetPart(ChartPartNames.Colors.GetExtension()));

			if (!string.IsNullOrEmpty(autoTitleCell))
				GetDefaults().SetReferencePart(GetPart(GetArchive()[autoTitleCell]));
		}
	}

	private ChartDefaults.PartReference GetPart(string path)
	{
		return GetPart(GetArchive().FindEntry(path));
	}

	/// <summary>
	/// A missing entry yields null, which is then handed to the ChartDefaults setter. Otherwise the
	/// entry name is added to the processed pictures before its bytes are read.
	/// </summary>
	private ChartDefaults.PartReference GetPart(ArchiveEntry entry)
	{
		if (entry == null)
			return null;

		string name = entry.GetUri()?.GetName();
		GetContext().GetProcessedPictures().Add(name);
		return new ChartDefaults.PartReference(name, StreamCopier.ReadAllBytes(GetContext().OpenEntryStream(name, HasChart())));
	}
}
