/*
 * Writes a worksheet's comments as an XML part, and skips the part when the worksheet has none.
 * Write builds a one-off writer and calls Save. The body lists the authors first and then the
 * comments. Each comment names its author by position in the package's cutk() collection and its
 * cell by the position text in the package's cutm() map.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed class CommentsPartWriter : ImagePartWriter
{
    private readonly ExcelWorksheet worksheet;

    private CommentsPartWriter(WorkbookWriter document, ExcelWorksheet worksheet)
        : base(document)
    {
        this.worksheet = worksheet;
    }

    public static string Write(WorkbookWriter document, ExcelWorksheet worksheet)
    {
        return new CommentsPartWriter(document, worksheet).Save();
    }

    [SpecialName]
    protected override bool ShouldWrite()
    {
        return this.worksheet.Comments.Count > 0;
    }

    [SpecialName]
    protected override UniqueItemSet GetParts()
    {
        return null;
    }

    [SpecialName]
    protected override string GetBaseName()
    {
        return StringTable.GetLabel(-535090148);
    }

    [SpecialName]
    protected override string __n97ad30ceee43cbb42015c30d()
    {
        return FunctionDescriptors.alpy.bpbc();
    }

    protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
    {
        this.WriteComments(writer);
    }

    private void WriteComments(XmlWriter2 writer)
    {
        writer.bnna(FunctionDescriptors.alpy.bpbh());
        writer.bnnh(FunctionDescriptors.alpy.bpbg(), FunctionDescriptors.alpy.bpbd());
        this.WriteAuthors(writer);
        this.WriteCommentList(writer);
        writer.bnnb();

        // The collection is cleared only after both lists are written, because each comment's
        // author index is looked up in this same collection.
        this.GetPackage().cutk().Clear();
    }

    private void WriteAuthors(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535090004));

        foreach (string author in this.GetPackage().cutk())
            writer.bnne(StringTable.GetLabel(-535819635), author);
        
        writer.bnnb();
    }

    private void WriteCommentList(XmlWriter2 writer)
    {
        writer.bnna(StringTable.GetLabel(-535089958));

        foreach (ExcelComment comment in this.worksheet.Comments)
        {
            CellRange.PositionToRowColumn(this.GetPackage().cutm()[comment], out var row, out var column);

            // A comment is written when criu minus criv is not 150, when its row is below that
            // difference, or when cuuj() is true. With a difference of 150, a comment at row 149
            // is written, and one at row 150 is left out unless cuuj() holds.
            if (this.worksheet.Parent.criu - this.worksheet.Parent.criv + 5 != 155 || this.worksheet.Parent.criu - this.worksheet.Parent.criv > row || this.GetPackage().cuuj())
                this.WriteComment(writer, comment);
        }

        writer.bnnb();
    }

    private void WriteComment(XmlWriter2 writer, ExcelComment comment)
    {
        writer.bnna(StringTable.GetLabel(-535375877));
        writer.bnnf(StringTable.GetLabel(-535688132), this.GetPackage().cutm()[comment]);
        // The invariant culture keeps the index digits independent of the current locale.
        writer.bnnf(StringTable.GetLabel(-535089972), this.GetPackage().cutk().IndexOf(comment.Author).ToString(CultureInfo.InvariantCulture));
        WriteCommentText(writer, comment);
        writer.bnnb();
    }

    private static void WriteCommentText(XmlWriter2 writer, ExcelComment comment)
    {
        writer.bnna(StringTable.GetLabel(-535607795));

        // Comments whose crdg() yields TextRuns keep their per-run formatting; the others fall
        // back to their plain Text.
        if (comment.crdg() is TextRuns richText)
            WriteRichText(writer, richText);
        else
            WritePlainText(writer, comment.Text);

        writer.bnnb();
    }

    private static void WritePlainText(XmlWriter2 writer, string text)
    {
        SharedStringTableWriter.WriteStringElement(writer, UnicodeEscaper.Capitalize(text, false));
    }

    private static void WriteRichText(XmlWriter2 writer, TextRuns table)
    {
        foreach (FontSpec element in table)
            SharedStringTableWriter.WriteRun(writer, element);
    }
}
