/// <summary>
/// Holds page layout settings as plain fields behind get/set pairs with no validation, so any
/// value, including a negative margin, is stored as given. The six margins are ints that start at
/// 0. Grid lines, headings, fit-to-page, black-and-white, draft and both centering options are
/// nullable flags, and the copy count is a nullable int. All of these start as null, so an unset
/// value stays distinct from an explicit false or 0. IsDefault is virtual and returns false in this
/// class.
/// </summary>
internal class PageSetupOptions
{
    private int topMargin;
    private int bottomMargin;
    private int leftMargin;
    private int rightMargin;
    private int headerMargin;
    private int footerMargin;
    private bool? showGridLines;
    private bool? printHeadings;
    private bool? fitToPage;
    private bool? blackAndWhite;
    private bool? draft;
    private bool? centerHorizontally;
    private int? copies;
    private bool? centerVertically;

    // Methods
    public PageSetupOptions() : base()
    {
    }

    // Property getters
    public int GetTopMargin()
    {
        return this.topMargin;
    }

    public void SetTopMargin(int value)
    {
        topMargin = value;
    }

    public int GetBottomMargin()
    {
        return this.bottomMargin;
    }

    public void SetBottomMargin(int value)
    {
        bottomMargin = value;
    }

    public int GetLeftMargin()
    {
        return this.leftMargin;
    }

    public void SetLeftMargin(int value)
    {
        leftMargin = value;
    }

    public int GetRightMargin()
    {
        return this.rightMargin;
    }

    public void SetRightMargin(int value)
    {
        rightMargin = value;
    }

    public int GetHeaderMargin()
    {
        return this.headerMargin;
    }

    public void SetHeaderMargin(int value)
    {
        headerMargin = value;
    }

    public int GetFooterMargin()
    {
        return this.footerMargin;
    }

    public void SetFooterMargin(int value)
    {
        footerMargin = value;
    }

    public bool? GetShowGridLines()
    {
        return this.showGridLines;
    }

    public void SetShowGridLines(bool? value)
    {
        showGridLines = value;
    }

    public bool? GetPrintHeadings()
    {
        return this.printHeadings;
    }

    public void SetPrintHeadings(bool? value)
    {
        printHeadings = value;
    }

    public bool? GetFitToPage()
    {
        return this.fitToPage;
    }

    public void SetFitToPage(bool? value)
    {
        fitToPage = value;
    }

    public bool? GetBlackAndWhite()
    {
        return this.blackAndWhite;
    }

    public void SetBlackAndWhite(bool? value)
    {
        blackAndWhite = value;
    }

    public bool? GetDraft()
    {
        return this.draft;
    }

    public void SetDraft(bool? value)
    {
        draft = value;
    }

    public bool? GetCenterHorizontally()
    {
        return this.centerHorizontally;
    }

    public void SetCenterHorizontally(bool? value)
    {
        centerHorizontally = value;
    }

    public int? GetCopies()
    {
        return this.copies;
    }

    public void SetCopies(int? value)
    {
        copies = value;
    }

    public bool? GetCenterVertically()
    {
        return this.centerVertically;
    }

    public void SetCenterVertically(bool? value)
    {
        centerVertically = value;
    }

    public virtual bool IsDefault()
    {
        return false;
    }
}
