using GemBox.Document;
using GemBox.Document.Tracking;

/// <summary>
/// A section layout is recorded as a format change revision that carries page setup and footnote
/// and endnote settings.
/// </summary>
internal sealed class SectionLayout : Revision2
{
    private PageSetup pageSetup = new PageSetup();
    /// <summary>
    /// Both note settings start with no owner and are told apart only by their note type.
    /// </summary>
    private NoteSettings footnoteSettings = new NoteSettings(null, NoteType.Footnote);
    private NoteSettings endnoteSettings = new NoteSettings(null, NoteType.Endnote);

    public SectionLayout()
        : base(RevisionType.FormatChange)
    {
    }

    /// <summary>
    /// Gets the page setup.
    /// </summary>
    public PageSetup GetPageSetup() => pageSetup;

    /// <summary>
    /// Sets the page setup.
    /// </summary>
    public void SetPageSetup(PageSetup value) => pageSetup = value;

    /// <summary>
    /// Gets the footnote settings.
    /// </summary>
    public NoteSettings GetFootnoteSettings() => footnoteSettings;

    /// <summary>
    /// Sets the footnote settings.
    /// </summary>
    public void SetFootnoteSettings(NoteSettings value) => footnoteSettings = value;

    /// <summary>
    /// Gets the endnote settings.
    /// </summary>
    public NoteSettings GetEndnoteSettings() => endnoteSettings;

    /// <summary>
    /// Sets the endnote settings.
    /// </summary>
    public void SetEndnoteSettings(NoteSettings value) => endnoteSettings = value;

    /// <inheritdoc />
    public override Revision2 Clone()
    {
        // The clone shares the same page setup and note settings objects as this one, so changing
        // one of them shows in both revisions.
        var chagne = new SectionLayout();
        chagne.SetPageSetup(GetPageSetup());
        chagne.SetFootnoteSettings(GetFootnoteSettings());
        chagne.SetEndnoteSettings(GetEndnoteSettings());
        // CopyTo runs after the settings are set, so the base revision state is copied onto the
        // finished object.
        CopyTo(chagne);
        return chagne;
    }
}
