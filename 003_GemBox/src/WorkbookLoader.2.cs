/*
 * Loads a spreadsheet package into a workbook by reading its parts in a fixed order. Each part's
 * path is looked up through the package relationships with a default path as fallback, and a part
 * missing from the package is skipped rather than treated as an error. Load installs the formula
 * loader after the calculation chain and before styles and worksheets, and calls its Complete only
 * after every other part is read. Comment style, unknown parts, relationships and content types
 * are stored on the workbook's load state when that state is a WorkbookState, and the package
 * reader is closed at the end unless streaming mode is Read.
 */
using System.Collections.Generic;
using System.IO;
using GemBox.Spreadsheet;

internal sealed class WorkbookLoader : SpreadsheetLoader
{
    public WorkbookLoader(LoaderContext loaderContext, ExcelFile excelFile, bool encryptionPasswordSet, LoadStreamingMode streamingMode, int maxSheetDefinitionRows) : base(loaderContext, excelFile, encryptionPasswordSet, streamingMode, maxSheetDefinitionRows) { }

    /// <summary>
    /// Four fixed resource paths, yielded in this order.
    /// </summary>
    protected override IEnumerable<string> GetSheetPartPaths()
    {
        yield return ResourceStrings.Get(-568671832);
        yield return ResourceStrings.Get(-568671973);
        yield return ResourceStrings.Get(-568671921);
        yield return ResourceStrings.Get(-568672120);
    }

    /// <inheritdoc />
    public override void Load()
    {
        // Each step relies on those before it, for example LoadStyles reading the theme font that
        // LoadSharedParts reads.
        this.LoadPackageRelationships();

        this.LoadWorkbook();

        this.LoadSharedParts();

        this.LoadCalculationChain();

        this.Context.SetFormulaLoader(this.CreateFormulaLoader());

        this.LoadStyles();

        this.LoadWorksheets();

        this.LoadVbaObject();

        this.LoadDocumentProperties();

        this.LoadCustomXmlMappings();

        this.LoadCustomProperties();

        this.LoadAdditionalParts();

        this.LoadAdditionalProperties();

        this.Context.GetFormulaLoader().Complete();
    }

    private void LoadWorkbook()
    {
        // Transitional and strict relationship types are both accepted, and the first match wins.
        var workbookPartPath = this.CreateFilePathBuilder().GetFirstValue(new[] { PartTypes.Workbook.GetRelationshipType(), StrictPartTypes.Workbook.GetRelationshipType() });
        if (workbookPartPath == null)
            workbookPartPath = PartTypes.Workbook.GetDefaultPath();

        // Second fallback to a fixed resource path; if neither path exists the workbook part is
        // not read and loading goes on.
        if (!this.GetPackage().GetResourcePartPaths().Contains(workbookPartPath))
            workbookPartPath = ResourceStrings.Get(-568672042);

        if (!this.GetPackage().GetResourcePartPaths().Contains(workbookPartPath))
            return;

        WorkbookPartReader.Read(workbookPartPath, this.Context, this.GetWorkbook());
    }

    private void LoadStyles()
    {
        var cellStyles = this.GetWorkbook().Styles;
        // The normal style gets the theme's default font before the styles part is read, so it is
        // set even when the package has no styles part.
        cellStyles.GetNormalStyle().SetFontInternal(this.Context.GetTheme().GetDefaultFont());

        var styleXfPartPath = this.CreateFilePathBuilder().GetFirstValue(new[] { PartTypes.Styles.GetRelationshipType(), StrictPartTypes.Styles.GetRelationshipType() });

        if (styleXfPartPath == null)
            styleXfPartPath = PartTypes.Styles.GetDefaultPath();

        if (this.GetPackage().GetResourcePartPaths().Contains(styleXfPartPath))
        {
            // The context always gets a style part builder: the one read from the part, or an
            // empty one over the workbook styles.
            this.Context.SetStylePartBuilder(StylePartReader.Read(styleXfPartPath, this.Context, cellStyles));

            return;
        }

        this.Context.SetStylePartBuilder(new StylePartBuilder(cellStyles));
    }

    private void LoadWorksheets()
    {
        int activeWorksheetIndex;
        var worksheets = this.GetWorkbook().Worksheets;

        // Paths come back in sheet order with the active index; path i is loaded into worksheet i
        // of the collection.
        string[] worksheetPartPaths = WorksheetPathReader.Read(this.GetWorkbookPartPath(), this.Context, this.GetWorkbook(), out activeWorksheetIndex);
        for (int i = 0; i < worksheetPartPaths.Length; i++)
        {
            string worksheetPartPath = worksheetPartPaths[i];
            ExcelWorksheet worksheet = worksheets[i];
            WorksheetContentLoader.Load(worksheetPartPath, this.Context, worksheet);
        }

        // The active worksheet is set only after every worksheet's content has loaded.
        worksheets.ActiveWorksheet = worksheets[activeWorksheetIndex];

        // The comment style is stored only when one was found and the load state is a
        // WorkbookState.
        if (this.Context.GetCommentStyle() != null)
        {
            var workbookState = this.GetWorkbook().LoadState as WorkbookState;
            workbookState?.SetCommentStyle(this.Context.GetCommentStyle());
        }
    }

    private void LoadVbaObject()
    {
        // Get VBA project part path.
        var vbaProjectBinaryPartPath = this.CreateFilePathBuilder().GetFirstValue(PartTypes.VbaProject.GetRelationshipType());
        if (vbaProjectBinaryPartPath == null)
            vbaProjectBinaryPartPath = PartTypes.VbaProject.GetDefaultPath();

        if (!this.GetPackage().GetResourcePartPaths().Contains(vbaProjectBinaryPartPath))
            return;

        // The part is recorded as loaded before it is read.
        this.Context.GetLoadedParts().Add(vbaProjectBinaryPartPath);

        // The stream is disposed after the project is read and its relationships attached.
        using (Stream stream = this.Context.OpenPart(vbaProjectBinaryPartPath, true))
        {
            VbaProjectReader.Read(this.GetWorkbook(), stream);
            this.GetWorkbook().VbaProjectData.SetRelationships(this.Context.GetPartRelationships(vbaProjectBinaryPartPath));
        }
    }

    protected override LoadContext CreateLoadContext()
    {
        return new WorkbookState();
    }

    protected override FormulaLoader CreateFormulaLoader(bool encryptionPasswordSet, LoadStreamingMode streamingMode, int maxSheetDefinitionRows)
    {
        return new FormulaLoader(this.GetPackage(), encryptionPasswordSet, streamingMode, maxSheetDefinitionRows);
    }

    private void LoadSharedParts()
    {
        // Theme, shared strings, connections and external links are each optional and read
        // independently, with the same default-path fallback.
        var themePartPath = this.CreateFilePathBuilder().GetFirstValue(PartTypes.Theme.GetRelationshipType()) ?? PartTypes.Theme.GetDefaultPath();
        if (this.GetPackage().GetResourcePartPaths().Contains(themePartPath))
            ThemeReader.Read(themePartPath, this.Context);

        var sharedStringsPartPath = this.CreateFilePathBuilder().GetFirstValue(PartTypes.SharedStrings.GetRelationshipType()) ?? PartTypes.SharedStrings.GetDefaultPath();
        if (this.GetPackage().GetResourcePartPaths().Contains(sharedStringsPartPath))
            SharedStringsReader.Read(sharedStringsPartPath, this.Context);

        var connectionsPartPath = this.CreateFilePathBuilder().GetFirstValue(PartTypes.Connections.GetRelationshipType()) ?? PartTypes.Connections.GetDefaultPath();
        if (this.GetPackage().GetResourcePartPaths().Contains(connectionsPartPath))
            ConnectionsReader.Read(connectionsPartPath, this.Context);

        var externalLinksPartPath = this.CreateFilePathBuilder().GetFirstValue(PartTypes.ExternalLinks.GetRelationshipType()) ?? PartTypes.ExternalLinks.GetDefaultPath();
        if (this.GetPackage().GetResourcePartPaths().Contains(externalLinksPartPath))
            ExternalLinksReader.Read(externalLinksPartPath, this.Context);
    }

    private void LoadCalculationChain()
    {
        var calculationChainPartPath = this.CreateFilePathBuilder().GetFirstValue(PartTypes.CalculationChain.GetRelationshipType());
        if (calculationChainPartPath == null)
            calculationChainPartPath = PartTypes.CalculationChain.GetDefaultPath();

        if (!this.GetPackage().GetResourcePartPaths().Contains(calculationChainPartPath))
            return;

        CalculationChainReader.Read(calculationChainPartPath, this.Context, this.GetWorkbook());
    }

    private void LoadCustomXmlMappings()
    {
        var customXmlMappingsPartPath = this.CreateFilePathBuilder().GetFirstValue(PartTypes.CustomXmlMappings.GetRelationshipType());
        if (customXmlMappingsPartPath == null)
            customXmlMappingsPartPath = PartTypes.CustomXmlMappings.GetDefaultPath();

        if (this.GetPackage().GetResourcePartPaths().Contains(customXmlMappingsPartPath))
            CustomXmlMappingsReader.Read(customXmlMappingsPartPath, this.Context, this.GetWorkbook());
    }

    private void LoadAdditionalProperties()
    {
        var workbookState = this.GetWorkbook().LoadState as WorkbookState;
        if (workbookState != null)
        {
            // Package-level data read earlier is copied onto the load state.
            workbookState.SetUnknownParts(this.Context.GetPackageReader().GetUnknownParts());
            workbookState.SetRelationships(this.Context.GetPackageReader().GetRelationships());
            workbookState.SetContentTypes(this.Context.GetContentTypes().GetDefaults());
        }

        // In Read streaming mode the package reader stays open; in every other mode it is closed
        // here.
        if (this.Context.GetStreamingMode() != LoadStreamingMode.Read)
            this.Context.GetPackageReader().Close();
    }
}
