/*
 * Carries the shared state of one XML-based document load. That state is the load options, the
 * DocumentModel being filled, and lookup tables that readers share: list names by integer id,
 * style definitions by string key, and embedded file bytes by string key. The constructor creates
 * the model and the empty dictionaries. Numbering, resources and fonts data start unset and are
 * assigned by callers as reading goes on. The flag starts false.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.StyleImplementation;

internal sealed class DocumentReadContext
{
    #region Constructors

    /// <summary>
    /// loadOptions is stored as given, with no null check.
    /// </summary>
    public DocumentReadContext(XmlLoadOptions loadOptions)
    {
        this.SetLoadOptions(loadOptions);
        this.SetModel(new DocumentModel());
        this.SetListNames(new Dictionary<Int32, String>());
        // styleParts and embeddedFiles have no setters. Callers fill them through the dictionaries
        // returned by their getters.
        this.styleParts = new Dictionary<String, StyleDefinition2>();
        this.embeddedFiles = new Dictionary<String, Byte[]>();
    }
    #endregion
    #region PublicMethods

    public XmlLoadOptions GetLoadOptions() { return this.loadOptions; }

    private void SetLoadOptions(XmlLoadOptions value) { this.loadOptions = value; }

    public DocumentModel GetModel() { return this.model; }

    private void SetModel(DocumentModel value) { this.model = value; }

    /// <summary>
    /// Null until SetNumbering is called.
    /// </summary>
    public NumberingContext GetNumbering() { return this.numbering; }

    public void SetNumbering(NumberingContext value) { this.numbering = value; }

    public PartRegistry GetResources() { return this.resources; }

    public void SetResources(PartRegistry value) { this.resources = value; }

    public IDictionary<Int32, String> GetListNames() { return this.listNames; }

    /// <summary>
    /// Private, so the listNames dictionary is replaced only by the constructor. Callers change its
    /// contents through GetListNames.
    /// </summary>
    private void SetListNames(IDictionary<Int32, String> value) { this.listNames = value; }

    public IDictionary<String, StyleDefinition2> GetStyleParts() { return this.styleParts; }

    public IDictionary<String, Byte[]> GetEmbeddedFiles() { return this.embeddedFiles; }

    public Boolean IsFlagged() { return this.flagged; }

    internal void SetFlagged(Boolean value)
    {
        this.flagged = value;
    }

    /// <summary>
    /// Null until SetFontsData assigns a value.
    /// </summary>
    public FontsData? GetFontsData() { return this.fontsData; }

    internal void SetFontsData(FontsData? value)
    {
        this.fontsData = value;
    }
    #endregion
    #region Fields

    private XmlLoadOptions loadOptions;

    private DocumentModel model;

    private NumberingContext numbering;

    private PartRegistry resources;

    private IDictionary<Int32, String> listNames;

    private readonly IDictionary<String, StyleDefinition2> styleParts;

    private readonly IDictionary<String, Byte[]> embeddedFiles;

    private Boolean flagged;

    private FontsData? fontsData;
    #endregion
}
