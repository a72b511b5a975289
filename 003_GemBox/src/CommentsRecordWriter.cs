/*
 * Turns a worksheet's comments into a list of records for one part, which is produced only when
 * the sheet has at least one comment. The records are an opening block, the author list, one entry
 * per comment with its text, and a closing record. The author list comes from state shared through
 * cmgu(). Each comment stores its author as an index into that list, and the list is cleared once
 * the records are built.
 */
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class CommentsRecordWriter : PartWriterBase
{
    private readonly ExcelWorksheet worksheet;

    private CommentsRecordWriter(WorkbookWriter writer, ExcelWorksheet worksheet) : base(writer)
    {
        this.worksheet = worksheet;
    }

    /// <summary>
    /// Builds a writer for one worksheet and returns whatever the base cmgy() produces from the
    /// overrides below.
    /// </summary>
    public static string Generate(WorkbookWriter writer, ExcelWorksheet worksheet)
    {
        return new CommentsRecordWriter(writer, worksheet).cmgy();
    }

    protected override bool HasContent() => worksheet.Comments.Count > 0;
    protected override UniqueItemSet CreateFallback() => null;
    protected override string GetRecordName() => StringTable.GetLabel(-535157074);
    protected override string GetContentType() => jlw.cavm.bzks();

    /// <summary>
    /// The order matters: the author list must be written before the comments, because each comment
    /// refers to an author by position in that same list.
    /// </summary>
    protected override void WriteRecords(IList<RecordBase4> records)
    {
        records.Add(new EmptyBlock());

        WriteAuthors(records);
        WriteCommentList(records);

        records.Add(new oj());

        // Empties the shared author list after it has been used, so the next use starts with no
        // authors.
        cmgu().cutk().Clear();
    }

    private void WriteAuthors(IList<RecordBase4> records)
    {
        records.Add(new gsa());

        foreach (string author in cmgu().cutk())
        {
            var record = new ceq();
            record.aghg(author);
            records.Add(record);
        }

        records.Add(new SpacerRecord());
    }

    private void WriteCommentList(IList<RecordBase4> records)
    {
        records.Add(new eln());

        foreach (ExcelComment comment in worksheet.Comments)
            WriteComment(records, comment);

        records.Add(new gdz());
    }

    private void WriteComment(IList<RecordBase4> records, ExcelComment comment)
    {
        // Looks up the comment's stored cell position in the shared map and splits it into a row
        // and a column index.
        CellRange.PositionToRowColumn(cmgu().cutm()[comment], out int row, out int column);

        var record = new oz();
        // IList.IndexOf gives the author's position in the list written by WriteAuthors, or -1 if
        // the author is not in it.
        record.qgi(cmgu().cutk().IndexOf(comment.Author));

        // The first and last row are the same, and so are the first and last column, so the range
        // covers only the comment's own cell.
        var bounds = new CellRangeBounds();
        bounds.avxa(row);
        bounds.avxc(row);
        bounds.avxe(column);
        bounds.avxg(column);
        record.qgk(bounds);

        records.Add(record);

        WriteCommentText(records, comment);
        records.Add(new EmptyRecord5());
    }

    private void WriteCommentText(IList<RecordBase4> records, ExcelComment comment)
    {
        TextRuns textRuns;

        // Uses the comment's existing rich-text runs when it has them; otherwise it wraps the
        // plain Text in a new TextRuns for the workbook.
        if (comment.crdg() is TextRuns runs)
            textRuns = runs;
        else
            textRuns = new TextRuns(worksheet.Parent, comment.Text);

        var content = new kuy();
        yw.sen(content, textRuns, cmgu());

        var record = new kvc();
        record.cjcc(content);
        records.Add(record);
    }
}
