/*
 * Holds summary fields and a HeaderBlock and moves them through a fixed binary layout. BindStyle
 * reads the header block, then author, comments or code page and title as UTF-8 text, then a
 * marker value, then subject, manager or code page and keywords as UTF-16 text; UnbindStyle writes
 * the same layout. When the marker does not match, reading stops after the title and the last
 * three fields stay as they were.
 */
using System.Text;

#nullable enable

internal sealed class SummaryProperties : IBrushTarget
{
    private string? author;
    private string? comments;
    private CodePageId? codePage;
    private string? title;
    private string? subject;
    private string? manager;
    private string? keywords;
    private readonly HeaderBlock properties;

    public SummaryProperties()
    {
        this.properties = new HeaderBlock();
    }

    public HeaderBlock Properties
    {
        get
        {
            return this.properties;
        }
    }

    public string? GetAuthor()
    {
        return this.author;
    }

    public void SetAuthor(string? value)
    {
        this.author = value;
    }

    public string? GetComments()
    {
        return this.comments;
    }

    public void SetComments(string? value)
    {
        this.comments = value;
    }

    public CodePageId? GetCodePage()
    {
        return this.codePage;
    }

    public void SetCodePage(CodePageId? value)
    {
        this.codePage = value;
    }

    public string? GetTitle()
    {
        return this.title;
    }

    public void SetTitle(string? value)
    {
        this.title = value;
    }

    public string? GetSubject()
    {
        return this.subject;
    }

    public void SetSubject(string? value)
    {
        this.subject = value;
    }

    public string? GetManager()
    {
        return this.manager;
    }

    public void SetManager(string? value)
    {
        this.manager = value;
    }

    public string? GetKeywords()
    {
        return this.keywords;
    }

    public void SetKeywords(string? value)
    {
        this.keywords = value;
    }

    /// <summary>
    /// A zero length leaves the field untouched. A length of 0xFFFFFFFF or 0xFFFFFFFE means the
    /// next uint is a code page rather than a string length.
    /// </summary>
    private void ReadCommentsOrCodePage(Reader reader)
    {
        uint length = reader.ReadUInt32();
        if ((int) length == 0)
            return;
        switch (length)
        {
            case uint.MaxValue:
            case 4294967294:
                this.SetCodePage(new CodePageId?((CodePageId) reader.ReadUInt32()));
                break;
            default:
                this.SetComments(reader.cghh(length, Encoding.UTF8, 1));
                break;
        }
    }

    private void ReadTitle(Reader reader)
    {
        uint length = reader.ReadUInt32();
        string? value = reader.cghh(length, Encoding.UTF8, 1);
        // The text is read before the length check so the stream stays aligned; a title longer
        // than 40, such as 41, is consumed and then dropped.
        if (length > 40U)
            return;
        this.SetTitle(value);
    }

    private void ReadManagerOrCodePage(Reader reader)
    {
        uint length = reader.ReadUInt32();
        if ((int) length == 0)
            return;
        switch (length)
        {
            case uint.MaxValue:
            case 4294967294:
                this.SetCodePage(new CodePageId?((CodePageId) reader.ReadUInt32()));
                break;
            default:
                this.SetManager(reader.cghh(length, Encoding.Unicode, 2));
                break;
        }
    }

    /// <summary>
    /// A set code page takes this slot with 0xFFFFFFFF, so comments are not written in that case.
    /// </summary>
    private void WriteCommentsOrCodePage(BinaryStringWriter writer)
    {
        if (this.GetCodePage().HasValue)
        {
            writer.Write(uint.MaxValue);
            writer.Write((uint) this.GetCodePage()!.Value);
        }
        else
        {
            if (this.GetComments() != null)
            {
                writer.agrt(this.GetComments(), Encoding.UTF8, true, true, 1);
            }
            else
            {
                writer.Write(0);
            }
        }
    }

    /// <summary>
    /// Unlike the read side, the manager slot is never written as a code page; a null manager
    /// becomes a zero length.
    /// </summary>
    private void WriteManager(BinaryStringWriter writer)
    {
        if (this.GetManager() != null)
        {
            writer.agrt(this.GetManager(), Encoding.Unicode, true, true, 2);
        }
        else
        {
            writer.Write(0);
        }
    }

    public void BindStyle(Reader reader)
    {
        this.Properties.BindStyle(reader);
        this.SetAuthor(reader.cghi(Encoding.UTF8, 1));
        this.ReadCommentsOrCodePage(reader);
        this.ReadTitle(reader);
        if (reader.ReadUInt32() != 1907505652U)
            return;
        this.SetSubject(reader.cghi(Encoding.Unicode, 2));
        this.ReadManagerOrCodePage(reader);
        this.SetKeywords(reader.cghi(Encoding.Unicode, 2));
    }

    public void UnbindStyle(BinaryStringWriter writer)
    {
        this.Properties.UnbindStyle(writer);
        // Null author, title, subject and keywords are written as empty strings, whereas null
        // comments and manager write a zero length.
        writer.agrt(this.GetAuthor() ?? string.Empty, Encoding.UTF8, true, true, 1);
        this.WriteCommentsOrCodePage(writer);
        writer.agrt(this.GetTitle() ?? string.Empty, Encoding.UTF8, true, true, 1);
        // This marker must equal the one BindStyle checks, or the whole UTF-16 group is skipped on
        // read.
        writer.Write(1907505652);
        writer.agrt(this.GetSubject() ?? string.Empty, Encoding.Unicode, true, true, 2);
        this.WriteManager(writer);
        writer.agrt(this.GetKeywords() ?? string.Empty, Encoding.Unicode, true, true, 2);
    }
}
