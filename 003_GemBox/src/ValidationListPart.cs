/*
 * Writes a worksheet part that lists every string from the worksheet's CellMetadata comment lists,
 * and returns what Save produces. ShouldWrite limits the part to worksheets whose csbb is a
 * CellMetadata with at least one entry. WriteValidationList relies on that check by casting csbb
 * directly. The output opens with bnna and a bnnh pair taken from FunctionEntry09, makes one bnni
 * call per string in dictionary-value order, and closes with bnnb.
 */
using GemBox.Spreadsheet;
internal sealed class ValidationListPart : ImagePartWriter
{
    private readonly ExcelWorksheet worksheet;
    private ValidationListPart(WorkbookWriter writer, ExcelWorksheet worksheet)
    : base(writer)
    {
        this.worksheet = worksheet;
    }
    public static string BuildValidationList(WorkbookWriter writer, ExcelWorksheet worksheet)
    {
        return new ValidationListPart(writer, worksheet).Save();
    }
    protected override bool ShouldWrite()
    {
        CellMetadata metadata = this.worksheet.csbb as CellMetadata;
        return metadata != null && metadata.GetCellComments().Count > 0;
    }
    protected override UniqueItemSet GetParts()
    {
        return null;
    }
    protected override string GetBaseName()
    {
        return StringTable.GetLabel(-535050743);
    }
    protected override string __n97ad30ceee43cbb42015c30d()
    {
        return FunctionDescriptors.FunctionEntry09.bpbc();
    }
    protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
    {
        this.WriteValidationList(writer);
    }
    private void WriteValidationList(XmlWriter2 writer)
    {
        writer.bnna(FunctionDescriptors.FunctionEntry09.bpbh());
        writer.bnnh(FunctionDescriptors.FunctionEntry09.bpbg(), FunctionDescriptors.FunctionEntry09.bpbd());
        foreach (global::System.Collections.Generic.IList<string> list in ((CellMetadata)this.worksheet.csbb).GetCellComments().Values)
        {
            foreach (string item in list)
            {
                writer.bnni(item);
            }
        }
        writer.bnnb();
    }
}
