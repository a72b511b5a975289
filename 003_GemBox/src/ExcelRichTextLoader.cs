/// <summary>
/// Reads a deferred package part and turns each container record into a CellText added to the
/// storage's worksheet list, with formatted runs where the record has them. Extra values for some
/// texts go into a ResultBuilder shared through the workbook's deqx property: the constructor
/// reuses an existing builder, and OnLoaded stores it back, so several loads fill the same builder.
/// Import is the entry point and runs LoadContent on a new loader.
/// </summary>
internal sealed class ExcelRichTextLoader : AssetLoader
{
    private readonly GemBox.Spreadsheet.ExcelFile workbook;
    private readonly ResultBuilder entries;

    private ExcelRichTextLoader(string a, PackageLoadContext b, GemBox.Spreadsheet.ExcelFile c)
        : base(a, b)
    {
        workbook = c;

        // Check if shared.
        entries = c.deqx as ResultBuilder;

        // Create a new one if needed.
        if (entries is null)
            entries = new ResultBuilder();
    }

    public static void Import(string a, PackageLoadContext b, GemBox.Spreadsheet.ExcelFile c) =>
        new ExcelRichTextLoader(a, b, c).LoadContent();

    protected override bool IsDeferred() => true;
    protected override UniqueItemSet GetEntries() => entries;

    protected override void OnLoaded() => workbook.deqx = entries;

    protected override void ReadContent(ContentReader a)
    {
        foreach (RecordBase4 record in a)
        {
            if (record is ContainerRecord container)
                AddEntry(container);
        }
    }

    private void AddEntry(ContainerRecord a)
    {
        CellText b = CreateCellText(a.GetChild());
        GetStorage().GetWorksheets().Add(b);
    }

    /// <summary>
    /// Uses plain text when cjah is false or there are no run records, and otherwise splits the
    /// text into formatted runs. When cjaj holds, the value from cjas is kept in the shared
    /// builder, keyed by the new CellText.
    /// </summary>
    private CellText CreateCellText(kuy a)
    {
        CellText b;

        if (!a.cjah() || a.cjan().Count == 0)
        {
            b = new CellText(a.cjal());
        }
        else
        {
            b = new CellText(SplitIntoRuns(a, GetStorage(), workbook));
        }

        if (a.cjaj())
            entries.bnwe()[b] = a.cjas();

        return b;
    }

    /// <summary>
    /// Each run record gives a start offset and a format index. A run lasts until the next record's
    /// offset, and the last run lasts to the end of the text, while any text before the first
    /// offset takes the first record's format. Example: text of length 10 with records (3, f1) and
    /// (7, f2) gives 0-3 and 3-7 both with f1, then 7-10 with f2. With no records the whole text
    /// becomes one run with a null format.
    /// </summary>
    public static TextRuns SplitIntoRuns(kuy a, PackageLoadContext b, GemBox.Spreadsheet.ExcelFile c)
    {
        TextRuns d = new TextRuns(c);

        if (a.cjan().Count == 0)
        {
            d.Append(new FontSpec(c, a.cjal(), null));
        }
        else
        {
            if (a.cjan()[0].GetFirstValue() > 0)
            {
                d.Append(new FontSpec(
                    c,
                    a.cjal().Substring(0, (int)a.cjan()[0].GetFirstValue()),
                    b.GetParentContext().cujq(a.cjan()[0].GetSecondValue())));
            }

            for (int i = 0; i < a.cjan().Count; i++)
            {
                IndexPairRecord e = a.cjan()[i];

                string f = i == a.cjan().Count - 1
                    ? a.cjal().Substring((int)e.GetFirstValue())
                    : a.cjal().Substring((int)e.GetFirstValue(), (int)(a.cjan()[i + 1].GetFirstValue() - e.GetFirstValue()));
                CharacterFormat g = b.GetParentContext().cujq(e.GetSecondValue());
                d.Append(new FontSpec(c, f, g));
            }
        }

        return d;
    }
}
