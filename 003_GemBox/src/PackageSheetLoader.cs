/*
 * Loads a zipped spreadsheet package into an ExcelFile by streaming its XML parts. Run reads the
 * style part, then the content part, then the optional settings and metadata parts, and finally
 * adjusts internal hyperlinks that name a whole sheet. Style parsing fills the shared LoadState
 * dictionaries: styles keyed by family and name, font faces, number-format codes, page layouts and
 * master pages. Content parsing resolves every table, row, column and cell style through
 * dictionary lookups there, so styles must be read before content. Tables become worksheets, and
 * repeated rows and cells are copied from the first instance. Pictures that cannot be placed while
 * a table is read are queued and added after the table ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GemBox.Spreadsheet;

/// <summary>
/// Instance fields build up during Run and are never cleared. A second Run on the same instance
/// would still see the styles, font faces and cached pictures of the first load.
/// </summary>
internal sealed class PackageSheetLoader : SheetLoaderBase
{
  /// <summary>
  /// When true, Run attaches a TableContext to the file. ReadStyle then records named table-cell
  /// styles into it, and ApplyMetadata stores the metadata document there.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool collectTableContext;
  /// <summary>
  /// When true, every cell's value is taken from its paragraph text instead of from its typed value
  /// attributes.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool useCellText;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private WriteLimiter writeLimiter;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ExcelFile file;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private PackageSheetLoader.LoadState state = new PackageSheetLoader.LoadState();
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private PackageSheetLoader.HyperlinkFixer hyperlinkFixer = new PackageSheetLoader.HyperlinkFixer();
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private Dictionary<string, MemoryStream> pictureStreams = new Dictionary<string, MemoryStream>();

  public PackageSheetLoader(
    PackageHost host,
    ExcelFile file,
    bool collectTableContext,
    bool useCellText)
    : base(host)
  {
    this.file = file;
    this.collectTableContext = collectTableContext;
    this.useCellText = useCellText;
  }

  private ExcelFile GetFile() => this.file;

  /// <summary>
  /// Creates the limiter the first time it is asked for, so it exists only once a check needs it.
  /// </summary>
  private WriteLimiter GetWriteLimiter()
  {
    if (this.writeLimiter == null)
      this.writeLimiter = new WriteLimiter(this.GetFile());
    return this.writeLimiter;
  }

  public override void Run()
  {
    // The context must be on the file before ReadStyle runs, because ReadStyle looks for it there
    // to record table-cell styles.
    if (this.collectTableContext)
    {
      TableContext context = new TableContext();
      this.GetFile().ddyq = context;
      PackageSheetLoader.InitializeTableContext(context);
    }
    // Styles come first: ReadTable, ReadCell and ReadSpan look styles and page setups up with
    // dictionary indexers, which throw if an entry was never stored.
    this.ReadStyles();
    this.ReadContent();
    // Settings change worksheets that ReadContent created, so this call must follow it.
    this.ReadSettings();
    this.ReadMetadata();
    // Runs last so that every worksheet name is known when sheet-name links are checked.
    this.hyperlinkFixer.FixHyperlinkLocations(this.GetFile().Worksheets);
  }

  /// <summary>
  /// Returns the stream of a required part. A missing part throws SpreadsheetException with the
  /// part name in its message, whereas ReadSettings and ReadMetadata simply skip an absent part.
  /// </summary>
  private Stream OpenPart(string name)
  {
    PackagePart2 part;
    return this.buil().zgt().vpa(name, out part) ? part.bnez() : throw new SpreadsheetException(StringTable.avjf(247200328) + name + StringTable.avjf(247200445));
  }

  /// <summary>
  /// Dispatches each child of the styles root to the font-face, common-style, automatic-style and
  /// master-style readers; other children are ignored.
  /// </summary>
  private void ReadStyles()
  {
    using (XmlPartReader reader = new XmlPartReader(this.OpenPart(StringTable.avjf(247200421))))
    {
      while (reader.bqor(StringTable.avjf(247201065)))
      {
        string name = reader.Name;
        if (name == StringTable.avjf(247200403))
          this.ReadFontFaces(reader);
        else if (name == StringTable.avjf(247200500))
          this.ReadStyleElements(reader);
        else if (name == StringTable.avjf(247200480))
          this.ReadAutomaticStyles(reader);
        else if (name == StringTable.avjf(247200450))
          this.ReadMasterStyles(reader);
      }
    }
  }

  /// <summary>
  /// Handles the common-styles block: the default style, named non-automatic styles and two kinds
  /// of number-format element. The element name is passed to ReadNumberFormat so it knows which end
  /// element closes it.
  /// </summary>
  private void ReadStyleElements(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(247200500)))
    {
      string name = a.Name;
      if (name == StringTable.avjf(247201034))
        this.ReadDefaultStyle(a);
      else if (name == StringTable.avjf(247201136))
        this.ReadStyle(a, false);
      else if (name == StringTable.avjf(247199943) || name == StringTable.avjf(247199967))
        this.ReadNumberFormat(a, a.Name);
    }
  }

  /// <summary>
  /// Only the default style of one particular family is applied; its text properties become the
  /// workbook's Normal font and language. Defaults of other families, and a missing family
  /// attribute, change nothing.
  /// </summary>
  private void ReadDefaultStyle(XmlPartReader a)
  {
    string family = a.GetAttribute(StringTable.avjf(247201118));
    if (family == null || family != StringTable.avjf(247065477))
      return;
    while (a.bqor(StringTable.avjf(247201034)))
    {
      if (a.Name == StringTable.avjf(247201101))
      {
        // This CellStyle exists only to supply a font object to fill; only its Font is kept.
        CellStyle cellStyle = new CellStyle(this.GetFile());
        this.ReadFontProperties(a, cellStyle.Font);
        this.ReadLanguage(a);
        this.GetFile().Styles.Normal.Font = cellStyle.Font;
      }
    }
  }

  /// <summary>
  /// Builds a culture name from country, a separator and language, and resolves it through
  /// CultureLookup.cvfr. If that throws, the raw country and language strings are stored in csyf
  /// and csyg instead of a CultureInfo.
  /// </summary>
  private void ReadLanguage(XmlPartReader a)
  {
    string country = a.GetAttribute(StringTable.avjf(247201201));
    string language = a.GetAttribute(StringTable.avjf(247201183));
    try
    {
      CultureInfo cultureInfo = CultureLookup.cvfr(country + StringTable.avjf(247249941) + language);
      this.GetFile().Styles.Normal.Language = cultureInfo;
    }
    catch
    {
      this.GetFile().Styles.Normal.csyf = country;
      this.GetFile().Styles.Normal.csyg = language;
    }
  }

  /// <summary>
  /// Reads automatic styles, page layouts and number formats. It is called for both the styles part
  /// and the content part, so automatic styles from both end up in the same state dictionaries.
  /// </summary>
  private void ReadAutomaticStyles(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(247200480)))
    {
      string name = a.Name;
      if (name == StringTable.avjf(247201136))
        this.ReadStyle(a, true);
      else if (name == StringTable.avjf(247201164))
        this.ReadPageLayout(a);
      else if (name == StringTable.avjf(247199943) || name == StringTable.avjf(247199967))
        this.ReadNumberFormat(a, a.Name);
    }
  }

  /// <summary>
  /// Only master-page children are read; each becomes a SheetPageSetup keyed by its required name.
  /// </summary>
  private void ReadMasterStyles(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(247200450)))
    {
      if (a.Name == StringTable.avjf(247201268))
        this.ReadMasterPage(a);
    }
  }

  private void ReadMasterPage(XmlPartReader a)
  {
    string reqAttrString = Utilities.GetReqAttrString(a, StringTable.avjf(247200006));
    // The setup keeps a reference to state, so its page-layout name is resolved later, when
    // GetPrintOptions is called.
    PackageSheetLoader.SheetPageSetup pageSetup = new PackageSheetLoader.SheetPageSetup(reqAttrString, this.state);
    // Holds the page-layout name. GetPrintOptions looks it up in state.PrintOptions with the
    // indexer, so that layout must have been stored by then.
    pageSetup.ogl = a.GetAttribute(StringTable.avjf(247201244));
    SheetHeaderFooter sheetHeaderFooter = new SheetHeaderFooter();
    while (a.bqor(StringTable.avjf(247201268)))
    {
      string name = a.Name;
      if (name == StringTable.avjf(247201217))
      {
        // With this attribute value the header is not read as content. Instead the top margin is
        // set equal to the header margin, which removes the header height that ApplyMargins had
        // added to it.
        if (a.GetAttribute(StringTable.avjf(247200875)) == StringTable.avjf(247282531))
        {
          if (pageSetup.GetPrintOptions() != null)
          {
            ExcelPrintOptions excelPrintOptions = pageSetup.GetPrintOptions();
            excelPrintOptions.TopMargin = excelPrintOptions.HeaderMargin;
          }
          continue;
        }
        PackageSheetLoader.ReadHeaderFooter(a, StringTable.avjf(247201217), sheetHeaderFooter.DefaultPage.Header);
      }
      else if (name == StringTable.avjf(247200812))
      {
        if (a.GetAttribute(StringTable.avjf(247200875)) != StringTable.avjf(247282531))
          PackageSheetLoader.ReadHeaderFooter(a, StringTable.avjf(247200812), sheetHeaderFooter.EvenPage.Header);
      }
      else if (name == StringTable.avjf(247200788))
      {
        // Same rule for the footer: the bottom margin drops back to the footer margin, removing
        // the footer height.
        if (a.GetAttribute(StringTable.avjf(247200875)) == StringTable.avjf(247282531))
        {
          if (pageSetup.GetPrintOptions() != null)
          {
            ExcelPrintOptions excelPrintOptions = pageSetup.GetPrintOptions();
            excelPrintOptions.BottomMargin = excelPrintOptions.FooterMargin;
          }
        }
        else
          PackageSheetLoader.ReadHeaderFooter(a, StringTable.avjf(247200788), sheetHeaderFooter.DefaultPage.Footer);
        // When an even-page header already exists, the even footer starts as a copy of the default
        // footer. Even pages therefore keep a footer unless a separate one follows.
        if (sheetHeaderFooter.HasEvenPage)
          sheetHeaderFooter.EvenPage.Footer = new HeaderFooter(sheetHeaderFooter.DefaultPage.Footer);
      }
      else if (name == StringTable.avjf(247200771))
      {
        if (a.GetAttribute(StringTable.avjf(247200875)) != StringTable.avjf(247282531))
        {
          // A separate even footer needs an even header as well, so the default header is copied
          // unless one was already read.
          if (!sheetHeaderFooter.HasEvenPage)
            sheetHeaderFooter.EvenPage.Header = new HeaderFooter(sheetHeaderFooter.DefaultPage.Header);
          PackageSheetLoader.ReadHeaderFooter(a, StringTable.avjf(247200771), sheetHeaderFooter.EvenPage.Footer = new HeaderFooter());
        }
      }
    }
    // ReadTable later gives ogm and the resolved print options to each worksheet whose table style
    // names this master page.
    pageSetup.ogm = sheetHeaderFooter;
    // Add throws if two master pages share a name.
    this.state.PageSetups.Add(reqAttrString, pageSetup);
  }

  /// <summary>
  /// Reads the children of one header or footer element, whose name is passed in. Left, center and
  /// right region elements fill the matching sections. Any other child, meaning content without
  /// regions, is read into the center section with false, so ReadHeaderFooterSection processes the
  /// current element before advancing.
  /// </summary>
  private static void ReadHeaderFooter(XmlPartReader a, string b, HeaderFooter c)
  {
    while (a.bqor(b))
    {
      string name = a.Name;
      if (name == StringTable.avjf(247200855))
        PackageSheetLoader.ReadHeaderFooterSection(a, StringTable.avjf(247200855), c.LeftSection, true);
      else if (name == StringTable.avjf(247200959))
        PackageSheetLoader.ReadHeaderFooterSection(a, StringTable.avjf(247200959), c.CenterSection, true);
      else if (name == StringTable.avjf(247200933))
        PackageSheetLoader.ReadHeaderFooterSection(a, StringTable.avjf(247200933), c.RightSection, true);
      else
        PackageSheetLoader.ReadHeaderFooterSection(a, b, c.CenterSection, false);
    }
  }

  private static void ReadHeaderFooterSection(
    XmlPartReader a,
    string b,
    HeaderFooterSection c,
    bool d)
  {
    // Every paragraph after the first is preceded by a fixed separator string.
    bool separate = false;
    // With d false, the first pass handles the element the reader is already on instead of calling
    // bqor first. d is then set to true, so later passes go through bqor.
    while (!d || a.bqor(b))
    {
      d = true;
      if (a.Name == StringTable.avjf(247200906))
      {
        if (separate)
          c.Append(StringTable.avjf(247352637));
        else
          separate = true;
        if (!a.IsEmptyElement)
          PackageSheetLoader.ReadHeaderFooterRun(a, c);
      }
    }
  }

  private static void ReadHeaderFooterRun(XmlPartReader a, HeaderFooterSection b)
  {
    // Skip already moves the reader to the next node. After a field, flag therefore suppresses the
    // next Read; without it, one node would be lost.
    bool flag = false;
    while ((flag || a.Read()) && !a.bqot(StringTable.avjf(247200906)))
    {
      flag = false;
      if (a.NodeType == XmlNodeType.Text)
        b.Append(a.Value);
      else if (a.NodeType == XmlNodeType.Element)
      {
        // An element that yields no field types is neither appended nor skipped, so its inner text
        // nodes are picked up on later passes.
        foreach (HeaderFooterFieldType fieldType in PackageSheetLoader.GetHeaderFields(a.Name))
        {
          flag = true;
          b.Append(fieldType);
        }
        if (flag)
          a.Skip();
      }
    }
  }

  private static IEnumerable<HeaderFooterFieldType> GetHeaderFields(string a)
  {
    if (a == StringTable.avjf(247200733))
      yield return HeaderFooterFieldType.SheetName;
    else if (a == StringTable.avjf(247200305))
      yield return HeaderFooterFieldType.FileName;
    else if (a == StringTable.avjf(247200286))
      yield return HeaderFooterFieldType.PageNumber;
    else if (a == StringTable.avjf(247200711))
      yield return HeaderFooterFieldType.NumberOfPages;
    else if (a == StringTable.avjf(247200265))
      yield return HeaderFooterFieldType.Date;
    else if (a == StringTable.avjf(247200377))
      yield return HeaderFooterFieldType.Time;
    else if (a == StringTable.avjf(247200361))
    {
      // This one element becomes two fields: the path followed by the file name.
      yield return HeaderFooterFieldType.FilePath;
      yield return HeaderFooterFieldType.FileName;
    }
  }

  /// <summary>
  /// Reads one page layout into new print options, stored by name in state.PrintOptions. Header and
  /// footer heights come from the same child element name, so isHeader remembers which of the two
  /// property blocks was entered last. Margins and heights are combined at the end by ApplyMargins.
  /// </summary>
  private void ReadPageLayout(XmlPartReader a)
  {
    string name = a.bqou(StringTable.avjf(247200006));
    ExcelPrintOptions excelPrintOptions = new ExcelPrintOptions();
    bool isHeader = true;
    double headerMargin = 0.0;
    double footerMargin = 0.0;
    double headerHeight = 0.0;
    double footerHeight = 0.0;
    while (a.bqor(StringTable.avjf(247201164)))
    {
      string element = a.Name;
      if (element == StringTable.avjf(247201023))
        PackageSheetLoader.ReadPageLayoutProperties(a, excelPrintOptions, out headerMargin, out footerMargin);
      else if (element == StringTable.avjf(247200986))
        isHeader = true;
      else if (element == StringTable.avjf(247200963))
        isHeader = false;
      else if (element == StringTable.avjf(247201576))
      {
        // A missing height counts as 0, leaving that margin equal to the header or footer margin.
        double height = PackageSheetLoader.ReadMeasure(a, StringTable.avjf(247201541), 0.0, 0);
        if (isHeader)
          headerHeight = height;
        else
          footerHeight = height;
      }
    }
    PackageSheetLoader.ApplyMargins(headerMargin, footerMargin, headerHeight, footerHeight, excelPrintOptions);
    this.state.PrintOptions.Add(name, excelPrintOptions);
  }

  private static void ReadPageLayoutProperties(
    XmlPartReader a,
    ExcelPrintOptions b,
    out double c,
    out double d)
  {
    string orientation = a.GetAttribute(StringTable.avjf(247201649));
    // Portrait is set unless the attribute equals one specific value; an absent attribute keeps
    // the default.
    if (orientation != null)
      b.Portrait = orientation != StringTable.avjf(247064295);
    string paperWidth = a.GetAttribute(StringTable.avjf(247201619));
    string paperHeight = a.GetAttribute(StringTable.avjf(247201727));
    if (paperWidth != null && paperHeight != null)
    {
      MeasureValue width = new MeasureValue(paperWidth);
      MeasureValue height = new MeasureValue(paperHeight);
      // FindPaperSize returns 0 when the rounded size is not in its table.
      b.crbz = new int?(PackageSheetLoader.FindPaperSize(width, height));
      int? paper = b.crbz;
      // For an unmatched size (0), the exact dimensions are kept in crci and crcj so a custom
      // paper size is not lost.
      if (paper.GetValueOrDefault() == 0 && paper.HasValue)
      {
        b.crci = new double?(width.cdgw(0));
        b.crcj = new double?(height.cdgw(0));
      }
    }
    // Header and footer margins go to the out values rather than straight to the options, because
    // ApplyMargins adds the header and footer heights to them afterwards.
    c = PackageSheetLoader.ReadMeasure(a, StringTable.avjf(247201704), 0.0, 0);
    d = PackageSheetLoader.ReadMeasure(a, StringTable.avjf(247201684), 0.0, 0);
    // A missing left or right margin keeps the current value, which is passed in as the default.
    b.LeftMargin = PackageSheetLoader.ReadMeasure(a, StringTable.avjf(247201791), b.LeftMargin, 0);
    b.RightMargin = PackageSheetLoader.ReadMeasure(a, StringTable.avjf(247201768), b.RightMargin, 0);
    string firstPageNumber = a.GetAttribute(StringTable.avjf(247201746));
    // One keyword value means no explicit start page. Any other value must parse as an integer, or
    // Convert throws.
    if (firstPageNumber != null && firstPageNumber != StringTable.avjf(247201332))
    {
      b.UseStartPageNumber = true;
      b.StartPageNumber = Convert.ToInt32(firstPageNumber, (IFormatProvider) CultureInfo.InvariantCulture);
    }
    string pageOrder = a.GetAttribute(StringTable.avjf(247201319));
    if (pageOrder != null)
      b.PrintPagesInRows = pageOrder == StringTable.avjf(247062350);
    string printOptions = a.GetAttribute(StringTable.avjf(247201288));
    // The attribute holds a list of tokens. Each recognised token only switches an option on;
    // nothing here switches one off.
    if (printOptions != null)
    {
      if (printOptions.Contains(StringTable.avjf(247201398)))
      {
        b.PrintNotesSheetEnd = true;
        b.PrintCellNotes = true;
      }
      if (printOptions.Contains(StringTable.avjf(247201380)))
        b.PrintGridlines = true;
      if (printOptions.Contains(StringTable.avjf(247201371)))
        b.PrintHeadings = true;
    }
    string fitToWidth = a.GetAttribute(StringTable.avjf(247201357));
    if (fitToWidth != null)
      b.FitWorksheetWidthToPages = Convert.ToInt32(fitToWidth, (IFormatProvider) CultureInfo.InvariantCulture);
    string fitToHeight = a.GetAttribute(StringTable.avjf(247201460));
    if (fitToHeight != null)
      b.FitWorksheetHeightToPages = Convert.ToInt32(fitToHeight, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// Translates a number-format element into a format-code string and stores it under the style
  /// name, overwriting any earlier entry with that name. Each recognised child appends a fixed
  /// piece, and HasStyleFlag chooses between two forms of that piece. The builder comes from
  /// StringBuilderPool.cjbk and is turned into the final string by cjbm.
  /// </summary>
  private void ReadNumberFormat(XmlPartReader a, string b)
  {
    string styleName = a.GetAttribute(StringTable.avjf(247200006));
    StringBuilder stringBuilder = StringBuilderPool.cjbk(16);
    while (a.bqor(b))
    {
      string name = a.Name;
      if (name == StringTable.avjf(247200559))
        stringBuilder.Append(PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247384401) : StringTable.avjf(247384463));
      else if (name == StringTable.avjf(247199985))
      {
        // Copies raw node values until the text element ends, so literal text in the format keeps
        // its content.
        while (a.Read() && !a.bqot(StringTable.avjf(247199985)))
          stringBuilder.Append(a.Value);
      }
      else if (name == StringTable.avjf(247200639))
        stringBuilder.Append(a.GetAttribute(StringTable.avjf(247200618)) == StringTable.avjf(247282553) ? (PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247199681) : StringTable.avjf(247199691)) : (PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247199642) : StringTable.avjf(247226964)));
      else if (name == StringTable.avjf(247200685))
        stringBuilder.Append(PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247406190) : StringTable.avjf(247227724));
      else if (name == StringTable.avjf(247200750))
        stringBuilder.Append(StringTable.avjf(247406115));
      else if (name == StringTable.avjf(247200664))
        stringBuilder.Append(PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247420849) : StringTable.avjf(247227820));
      else if (name == StringTable.avjf(247200645))
      {
        stringBuilder.Append(PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247458896) : StringTable.avjf(247205118));
        int result;
        // Example: a decimal-places attribute of 2 appends ".00". A missing or non-numeric
        // attribute appends nothing.
        if (int.TryParse(a.GetAttribute(StringTable.avjf(247200183)), out result))
          stringBuilder.Append('.').Append('0', result);
      }
      else if (name == StringTable.avjf(247200700))
        stringBuilder.Append(PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247058021) : StringTable.avjf(247227756));
      else if (name == StringTable.avjf(247200599))
        stringBuilder.Append(PackageSheetLoader.HasStyleFlag(a) ? StringTable.avjf(247406539) : StringTable.avjf(247406132));
    }
    this.state.NumberFormats[styleName] = StringBuilderPool.cjbm(stringBuilder);
  }

  /// <summary>
  /// True only when the attribute equals one exact value; an absent attribute gives false.
  /// </summary>
  private static bool HasStyleFlag(XmlPartReader a)
  {
    return a.GetAttribute(StringTable.avjf(247200541)) == StringTable.avjf(247201439);
  }

  /// <summary>
  /// Returns the fallback c when the attribute is missing; otherwise parses it as a MeasureValue
  /// and converts it with cdgw(d).
  /// </summary>
  private static double ReadMeasure(XmlPartReader a, string b, double c, int d)
  {
    string attribute = a.GetAttribute(b);
    return attribute == null ? c : new MeasureValue(attribute).cdgw(d);
  }

  /// <summary>
  /// The top and bottom margins include the header and footer heights. Example: a header margin of
  /// 0.5 and a header height of 0.3 give HeaderMargin 0.5 and TopMargin 0.8.
  /// </summary>
  private static void ApplyMargins(
    double a,
    double b,
    double c,
    double d,
    ExcelPrintOptions e)
  {
    e.HeaderMargin = a;
    e.TopMargin = a + c;
    e.FooterMargin = b;
    e.BottomMargin = b + d;
  }

  /// <summary>
  /// Parses one style element into a StyleRecord stored under family, separator and name; a later
  /// style with the same key replaces it. Styles of an unknown family are dropped. b marks
  /// automatic styles, which are never added to the table context.
  /// </summary>
  private void ReadStyle(XmlPartReader a, bool b)
  {
    string name = a.bqou(StringTable.avjf(247200006));
    string className = a.GetAttribute(StringTable.avjf(247201427));
    string family = a.bqou(StringTable.avjf(247201118));
    string dataStyleName = a.GetAttribute(StringTable.avjf(247201528));
    StyleTarget target = StyleTargetNames.cgtz(family);
    if (target == StyleTarget.Unknown)
      return;
    CellStyle2 baseStyle = this.GetFile().Styles.cnwa();
    string parentName = a.GetAttribute(StringTable.avjf(247201500));
    StyleRecord parent;
    // A parent style that was already read is copied as the starting point, so properties the
    // child omits are inherited. An unknown or missing parent falls back to the workbook default
    // from cnwa.
    if (parentName != null && this.state.Styles.TryGetValue(family + StringTable.avjf(247204644) + parentName, out parent))
      baseStyle = parent.aoie().__n6f921277589e61fd47916a80();
    // Text-family styles carry no cell style, only a font (see the text-properties branch below).
    StyleRecord style = new StyleRecord(target, target != StyleTarget.Text ? baseStyle : null);
    string pageStyle = a.GetAttribute(StringTable.avjf(246677822));
    if (pageStyle != null)
    {
      if (style.aoic == null)
        style.aoic = new SheetFlags();
      style.aoic.ckyr = pageStyle;
    }
    string formatCode;
    // The data-style name must refer to a number format already stored; an unknown name is
    // ignored.
    if (!string.IsNullOrEmpty(dataStyleName) && this.state.NumberFormats.TryGetValue(dataStyleName, out formatCode))
      style.aoig().NumberFormat = formatCode;
    while (a.bqor(StringTable.avjf(247201136)))
    {
      string element = a.Name;
      if (element == StringTable.avjf(247201101))
      {
        // Styles with a cell style read the font straight into it. Text styles build a separate
        // ExcelFont wrapped in a FontReference, and only the first text-properties element counts.
        if (target != StyleTarget.Text)
        {
          this.ReadFontProperties(a, style.aoig().Font);
          continue;
        }
        ExcelFont font = new ExcelFont();
        this.ReadFontProperties(a, font);
        if (style.aoid == null)
          style.aoid = new FontReference(font);
      }
      else if (element == StringTable.avjf(246677795))
        PackageSheetLoader.ReadCellProperties(a, style.aoig());
      else if (element == StringTable.avjf(246677761))
        PackageSheetLoader.ReadParagraphProperties(a, style.aoig());
      else if (element == StringTable.avjf(246677854))
        style.aoib = PackageSheetLoader.ReadDimensionProperties(a, false);
      else if (element == StringTable.avjf(246677946))
        style.aoib = PackageSheetLoader.ReadDimensionProperties(a, true);
      else if (element == StringTable.avjf(246677915))
        PackageSheetLoader.ReadTableProperties(a, style);
    }
    // aoij runs once all properties are read, before the record is stored.
    style.aoij();
    this.state.Styles[family + StringTable.avjf(247204644) + name] = style;
    // Only non-automatic table-cell styles are recorded, and only when a TableContext is attached
    // to the file.
    if (b || target != StyleTarget.TableCell || !(this.GetFile().ddyq is TableContext context))
      return;
    context.chcp.Add(new TableContext.TableCellEntry()
    {
      chcq = name,
      chcr = className,
      chcs = parentName,
      chct = style
    });
  }

  /// <summary>
  /// Applies each attribute that is present to the font; absent ones leave it unchanged. Two weight
  /// keywords map to 400 and 700, and any other weight must be an integer. Size goes through
  /// cdgw(6) and is truncated to int. A name found among the font faces is replaced by that face's
  /// family.
  /// </summary>
  private void ReadFontProperties(XmlPartReader a, ExcelFont b)
  {
    string color = a.GetAttribute(StringTable.avjf(246678012));
    if (color != null)
      b.Color = PackageSheetLoader.ParseColor(color);
    string weight = a.GetAttribute(StringTable.avjf(246677999));
    if (weight != null)
    {
      if (weight == StringTable.avjf(247059719))
        b.Weight = 400;
      else if (weight == StringTable.avjf(247031998))
        b.Weight = 700;
      else
        b.Weight = Convert.ToInt32(weight, (IFormatProvider) CultureInfo.InvariantCulture);
    }
    string fontStyle = a.GetAttribute(StringTable.avjf(246677976));
    if (fontStyle != null)
      b.Italic = fontStyle == StringTable.avjf(247031560) || fontStyle == StringTable.avjf(247031635);
    string underline = a.GetAttribute(StringTable.avjf(246677956));
    if (underline != null)
    {
      if (underline == StringTable.avjf(247286035))
      {
        b.UnderlineStyle = UnderlineStyle.None;
      }
      else
      {
        string underlineWidth = a.GetAttribute(StringTable.avjf(246677541));
        string underlineType = a.GetAttribute(StringTable.avjf(246677506));
        // Any underline other than the none value is Single. It is Double when the width equals
        // the same keyword that maps weight to 700, or when the type equals the double keyword.
        b.UnderlineStyle = underlineWidth == StringTable.avjf(247031998) || underlineType == StringTable.avjf(247065879) ? UnderlineStyle.Double : UnderlineStyle.Single;
      }
    }
    string strikeout = a.GetAttribute(StringTable.avjf(246677602));
    if (strikeout != null)
      b.Strikeout = strikeout != StringTable.avjf(247286035);
    string size = a.GetAttribute(StringTable.avjf(246677694));
    if (size != null)
      b.Size = (int) new MeasureValue(size).cdgw(6);
    string fontName = a.GetAttribute(StringTable.avjf(246677677));
    if (fontName == null)
      return;
    string str;
    if (this.state.FontFaces.TryGetValue(fontName, out str))
      b.Name = str;
    else
      b.Name = fontName;
  }

  private static CellStyle ReadCellProperties(XmlPartReader a, CellStyle b)
  {
    string verticalAlign = a.GetAttribute(StringTable.avjf(246677655));
    if (verticalAlign != null)
    {
      if (verticalAlign == StringTable.avjf(247059586))
        b.VerticalAlignment = VerticalAlignmentStyle.Top;
      else if (verticalAlign == StringTable.avjf(247065488))
        b.VerticalAlignment = VerticalAlignmentStyle.Center;
      else if (verticalAlign == StringTable.avjf(247059704))
        b.VerticalAlignment = VerticalAlignmentStyle.Bottom;
    }
    string direction = a.GetAttribute(StringTable.avjf(246677754));
    if (direction != null)
      b.IsTextVertical = direction == StringTable.avjf(246677732);
    string background = a.GetAttribute(StringTable.avjf(246677722));
    // A background equal to one keyword leaves the fill alone; any other value becomes a solid
    // fill.
    if (background != null && background != StringTable.avjf(247423473))
      b.FillPattern.SetSolid(PackageSheetLoader.ParseColor(background));
    PackageSheetLoader.ReadBorders(a, b);
    string wrap = a.GetAttribute(StringTable.avjf(246677696));
    if (wrap != null)
      b.WrapText = wrap == StringTable.avjf(247060674);
    string rotation = a.GetAttribute(StringTable.avjf(246678317));
    if (rotation != null)
    {
      int num = Convert.ToInt32(rotation, (IFormatProvider) CultureInfo.InvariantCulture);
      // Folds the angle into the range -90 to 90. Examples: 45 stays 45, 120 becomes 90, 200
      // becomes -90, and 315 becomes -45 (315 - 360).
      b.Rotation = num < 270 ? (num <= 180 ? (num <= 90 ? num : 90) : -90) : num - 360;
    }
    string protection = a.GetAttribute(StringTable.avjf(246678288));
    // The none value clears both flags and one other value sets both. Any other value clears both,
    // then sets each flag whose token appears in the string. Because the first test is not chained
    // with else, the none value also passes through the last branch, which leaves both flags
    // false.
    if (protection != null)
    {
      if (protection == StringTable.avjf(247286035))
      {
        b.Locked = false;
        b.FormulaHidden = false;
      }
      if (protection == StringTable.avjf(246678393))
      {
        b.Locked = true;
        b.FormulaHidden = true;
      }
      else
      {
        b.Locked = false;
        b.FormulaHidden = false;
        if (protection.Contains(StringTable.avjf(246678364)))
          b.Locked = true;
        if (protection.Contains(StringTable.avjf(246678348)))
          b.FormulaHidden = true;
      }
    }
    // Convert.ToBoolean accepts only true or false text and throws on anything else.
    string shrinkToFit = a.GetAttribute(StringTable.avjf(246678457));
    if (shrinkToFit != null)
      b.ShrinkToFit = Convert.ToBoolean(shrinkToFit, (IFormatProvider) CultureInfo.InvariantCulture);
    return b;
  }

  private static CellStyle ReadParagraphProperties(XmlPartReader a, CellStyle b)
  {
    string textAlign = a.GetAttribute(StringTable.avjf(246678431));
    if (textAlign != null)
    {
      if (textAlign == StringTable.avjf(247248867) || textAlign == StringTable.avjf(247059599))
        b.HorizontalAlignment = HorizontalAlignmentStyle.Left;
      else if (textAlign == StringTable.avjf(247059693))
        b.HorizontalAlignment = HorizontalAlignmentStyle.Center;
      else if (textAlign == StringTable.avjf(247119303) || textAlign == StringTable.avjf(247059079))
        b.HorizontalAlignment = HorizontalAlignmentStyle.Right;
      else if (textAlign == StringTable.avjf(247124376))
      {
        string lastLine = a.GetAttribute(StringTable.avjf(246678411));
        // Justified text whose last line uses one specific value becomes Distributed; otherwise it
        // becomes Justify.
        b.HorizontalAlignment = lastLine == StringTable.avjf(246678512) ? HorizontalAlignmentStyle.Distributed : HorizontalAlignmentStyle.Justify;
      }
    }
    string indent = a.GetAttribute(StringTable.avjf(247201791));
    // Indent reads the same attribute name as the left page margin, converted with cdgw(7) and
    // truncated to int.
    if (indent != null)
      b.Indent = (int) new MeasureValue(indent).cdgw(7);
    return b;
  }

  /// <summary>
  /// A single attribute, when present, becomes ckys. ReadTable uses ckys to choose between Visible
  /// and Hidden for the worksheet.
  /// </summary>
  private static void ReadTableProperties(XmlPartReader a, StyleRecord b)
  {
    string attribute = a.GetAttribute(StringTable.avjf(246678497));
    if (attribute == null)
      return;
    if (b.aoic == null)
      b.aoic = new SheetFlags();
    b.aoic.ckys = Convert.ToBoolean(attribute, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// b true selects the attribute used for rows, which later becomes a Height; false selects the
  /// one used for columns, which becomes a Width. The size stays a MeasureValue until
  /// ReadColumnsOrRows converts it. ckiz is set only for one exact attribute value and makes
  /// ReadColumnsOrRows add a page break.
  /// </summary>
  private static DimensionOverride ReadDimensionProperties(XmlPartReader a, bool b)
  {
    DimensionOverride dimension = new DimensionOverride();
    string attributeName = b ? StringTable.avjf(246678066) : StringTable.avjf(246678477);
    string size = a.GetAttribute(attributeName);
    if (size != null)
      dimension.ckiy = new MeasureValue(size);
    if (a.GetAttribute(StringTable.avjf(246678045)) == StringTable.avjf(247420114))
      dimension.ckiz = true;
    return dimension;
  }

  private static void ReadBorders(XmlPartReader a, CellStyle b)
  {
    string attribute = a.GetAttribute(StringTable.avjf(246678023));
    // A combined border value other than none sets all four outside edges at once, and the
    // per-side attributes are then ignored. Diagonals are read in both cases.
    if (attribute != null && attribute != StringTable.avjf(247286035))
      b.Borders.SetBorders(MultipleBorders.Outside, PackageSheetLoader.ParseBorderColor(attribute), PackageSheetLoader.ParseLineStyle(attribute));
    else
    {
      PackageSheetLoader.ApplyBorder(b, IndividualBorder.Top, a.GetAttribute(StringTable.avjf(246678135)));
      PackageSheetLoader.ApplyBorder(b, IndividualBorder.Bottom, a.GetAttribute(StringTable.avjf(246678115)));
      PackageSheetLoader.ApplyBorder(b, IndividualBorder.Left, a.GetAttribute(StringTable.avjf(246678090)));
      PackageSheetLoader.ApplyBorder(b, IndividualBorder.Right, a.GetAttribute(StringTable.avjf(246678199)));
    }
    PackageSheetLoader.ApplyBorder(b, IndividualBorder.DiagonalUp, a.GetAttribute(StringTable.avjf(246678177)));
    PackageSheetLoader.ApplyBorder(b, IndividualBorder.DiagonalDown, a.GetAttribute(StringTable.avjf(246678148)));
  }

  /// <summary>
  /// A missing or none value leaves that edge as it is.
  /// </summary>
  private static void ApplyBorder(CellStyle a, IndividualBorder b, string c)
  {
    if (c == null || c == StringTable.avjf(247286035))
      return;
    CellBorder border = a.Borders[b];
    border.LineStyle = PackageSheetLoader.ParseLineStyle(c);
    border.LineColor = PackageSheetLoader.ParseBorderColor(c);
  }

  /// <summary>
  /// A border string holds width, style and color separated by spaces; at least two tokens are
  /// needed here. Dashed and dotted styles take priority over width. Otherwise the width chooses
  /// Thin (up to 1), Medium (up to 2) or Thick. Example: a width converting to 1.5 with a plain
  /// style gives Medium; 0.8 with the dashed style gives Dashed.
  /// </summary>
  private static LineStyle ParseLineStyle(string a)
  {
    string[] strArray = a.Split(' ');
    double width = PackageSheetLoader.ParseLineWidth(strArray[0]);
    string style = strArray[1];
    if (style == StringTable.avjf(247065890))
      return width <= 1.0 ? LineStyle.Dashed : LineStyle.MediumDashed;
    if (style == StringTable.avjf(247065905))
      return LineStyle.Dotted;
    if (style == StringTable.avjf(247065879))
      return LineStyle.DoubleLine;
    if (width <= 1.0)
      return LineStyle.Thin;
    return width <= 2.0 ? LineStyle.Medium : LineStyle.Thick;
  }

  /// <summary>
  /// A measurable width is converted with cdgw(4). Two keyword widths map to 1 and 3, and anything
  /// else counts as 0, which ParseLineStyle turns into Thin.
  /// </summary>
  private static double ParseLineWidth(string a)
  {
    MeasureValue res;
    if (MeasureValue.cdgs(a, out res))
      return res.cdgw(4);
    if (a == StringTable.avjf(247031989))
      return 1.0;
    if (a == StringTable.avjf(247065917))
      return 3.0;
    return 0.0;
  }

  /// <summary>
  /// The third space-separated token is the color, so the string needs at least three tokens.
  /// </summary>
  private static SpreadsheetColor ParseBorderColor(string a)
  {
    return PackageSheetLoader.ParseColor(a.Split(' ')[2]);
  }

  /// <summary>
  /// Builds the font-face name to family map used by ReadFontProperties. A family wrapped in quotes
  /// loses them, so 'My Font' with quotes becomes My Font. Entries without a name or family are
  /// skipped, and a duplicate name makes Add throw.
  /// </summary>
  private void ReadFontFaces(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(247200403)))
    {
      if (a.Name == StringTable.avjf(246678251))
      {
        string name = a.GetAttribute(StringTable.avjf(247200006));
        string family = a.GetAttribute(StringTable.avjf(246678229));
        if (family != null && family.Length > 1 && (family[0] == '\'' || family[0] == '"') && (family[family.Length - 1] == '\'' || family[family.Length - 1] == '"'))
          family = family.Substring(1, family.Length - 2);
        if (name != null && family != null)
          this.state.FontFaces.Add(name, family);
      }
    }
  }

  /// <summary>
  /// Returns null when the element has no style attribute. A named style that was never read throws
  /// from the dictionary indexer in LookupStyle.
  /// </summary>
  private StyleRecord GetStyle(XmlPartReader a, StyleTarget b)
  {
    string attribute = a.GetAttribute(StringTable.avjf(246678847));
    return attribute != null ? this.LookupStyle(b, attribute) : (StyleRecord) null;
  }

  /// <summary>
  /// Default cell style named by a row or column element; null when the attribute is absent.
  /// </summary>
  private StyleRecord GetDefaultCellStyle(XmlPartReader a)
  {
    string attribute = a.GetAttribute(StringTable.avjf(246678822));
    return this.LookupStyle(StyleTarget.TableCell, attribute);
  }

  private StyleRecord LookupStyle(StyleTarget a, string b)
  {
    // The key is the family name from cgty, a separator and the style name — the same shape
    // ReadStyle used when storing it.
    return b != null ? this.state.Styles[StyleTargetNames.cgty(a) + StringTable.avjf(247204644) + b] : (StyleRecord) null;
  }

  /// <summary>
  /// Reads the content part: its automatic styles go into the shared state, then the body is read.
  /// Other root children are ignored.
  /// </summary>
  private void ReadContent()
  {
    using (XmlPartReader reader = new XmlPartReader(this.OpenPart(StringTable.avjf(246678786))))
    {
      while (reader.bqor(StringTable.avjf(246678879)))
      {
        string name = reader.Name;
        if (name == StringTable.avjf(247200480))
          this.ReadAutomaticStyles(reader);
        else if (name == StringTable.avjf(246678897))
          this.ReadBody(reader);
      }
    }
  }

  private void ReadBody(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(246678897)))
    {
      string name = a.Name;
      if (name == StringTable.avjf(246678849))
        this.ReadProtection(a);
      else if (name == StringTable.avjf(246678950))
        this.ReadTable(a);
      else if (name == StringTable.avjf(246678932))
        this.ReadNamedExpressions(a);
    }
  }

  /// <summary>
  /// Workbook protection changes only when the attribute is present.
  /// </summary>
  private void ReadProtection(XmlPartReader a)
  {
    string attribute = a.GetAttribute(StringTable.avjf(246679030));
    if (attribute == null)
      return;
    this.GetFile().Protected = Convert.ToBoolean(attribute, (IFormatProvider) CultureInfo.InvariantCulture);
  }

  private void ReadTable(XmlPartReader a)
  {
    string sheetName = a.bqou(StringTable.avjf(246678998));
    // When csxw is false and five or more worksheets already exist, the limiter is reset with
    // bdks(0), and the table is skipped entirely if bdkt returns false.
    if (!SpreadsheetInfo.csxw && this.GetFile().Worksheets.Count >= 5)
    {
      this.GetWriteLimiter().bdks(0);
      if (!this.GetWriteLimiter().bdkt())
        return;
    }
    ExcelWorksheet worksheet = this.GetFile().Worksheets.Add(sheetName);
    string styleName = a.GetAttribute(StringTable.avjf(246678847));
    if (styleName != null)
    {
      // The table style is looked up under a fixed family prefix; an unknown name throws from the
      // indexer.
      StyleRecord style = this.state.Styles[StringTable.avjf(246678983) + styleName];
      if (style.aoic != null)
      {
        // ckys chooses Visible or Hidden. A style without aoic leaves visibility at its default.
        worksheet.Visibility = style.aoic.ckys ? SheetVisibility.Visible : SheetVisibility.Hidden;
        if (style.aoic.ckyr != null)
        {
          // The master page named by the style must already be in PageSetups.
          PackageSheetLoader.SheetPageSetup pageSetup = this.state.PageSetups[style.aoic.ckyr];
          worksheet.crjc = pageSetup.GetPrintOptions();
          worksheet.HeadersFooters = pageSetup.ogm;
        }
      }
    }
    string protectedValue = a.GetAttribute(StringTable.avjf(246678584));
    if (protectedValue != null)
      worksheet.Protected = Convert.ToBoolean(protectedValue, (IFormatProvider) CultureInfo.InvariantCulture);
    string printRange = a.GetAttribute(StringTable.avjf(246678562));
    if (printRange != null)
    {
      CellReference reference = new CellReference(printRange);
      // The print-range attribute becomes a named range on this sheet, from the start cell to the
      // end cell of the reference.
      worksheet.NamedRanges.Add(StringTable.avjf(247182852), worksheet.Cells.GetSubrange(reference.blsh(), reference.blsi()), false);
    }
    if (a.IsEmptyElement)
      return;
    // row and column are the next zero-based positions. rowCount is the repeat count of the last
    // row element, which ReadCell uses to find the rows it fills. Header bounds of -1 mean no
    // print-title columns or rows were seen.
    List<PackageSheetLoader.PendingPicture> pictures = new List<PackageSheetLoader.PendingPicture>();
    int row = 0;
    int column = 0;
    int rowCount = 1;
    int headerColumnStart = -1;
    int headerColumnEnd = -1;
    int headerRowStart = -1;
    int headerRowEnd = -1;
    Dictionary<int, StyleRecord> columnStyles = new Dictionary<int, StyleRecord>();
    Dictionary<int, StyleRecord> rowStyles = new Dictionary<int, StyleRecord>();
    int outlineLevel = 0;
    while (a.Read() && a.Name != StringTable.avjf(246678950))
    {
      if (a.NodeType == XmlNodeType.Element)
      {
        string name = a.Name;
        // This element only moves the column forward by its repeat count (default 1); no cell is
        // created.
        if (name == StringTable.avjf(246678704))
          column += Utilities.GetOptAttrInt32(a, StringTable.avjf(246679321), 1);
        else if (name == StringTable.avjf(246678675))
        {
          // Entering a column group marks the column before the current position as collapsed when
          // column is above 1, and raises the outline level given to the following columns.
          if (column > 1)
            worksheet.Columns[column - 1].Collapsed = true;
          ++outlineLevel;
        }
        else if (name == StringTable.avjf(246678539))
          this.ReadShapes(a, worksheet, pictures);
        else if (name == StringTable.avjf(246678646))
        {
          StyleRecord columnStyle;
          // Column styles are recorded per column index, so cells without their own style can fall
          // back to them.
          int count = this.ReadColumnsOrRows(a, false, worksheet.Columns, worksheet.VerticalPageBreaks, column, outlineLevel, out columnStyle);
          if (columnStyle != null)
          {
            for (int index = 0; index < count; ++index)
              columnStyles[column + index] = columnStyle;
          }
          column += count;
        }
        else if (name == StringTable.avjf(246678623))
        {
          StyleRecord rowStyle;
          // row moves past the whole repeated row group at once, and column restarts at 0. The
          // cells that follow belong to rows row - rowCount through row - 1.
          rowCount = this.ReadColumnsOrRows(a, true, worksheet.Rows, worksheet.HorizontalPageBreaks, row, outlineLevel, out rowStyle);
          if (rowStyle != null)
          {
            for (int index = 0; index < rowCount; ++index)
              rowStyles[row + index] = rowStyle;
          }
          row += rowCount;
          column = 0;
        }
        else if (name == StringTable.avjf(246678601))
        {
          // Under one fixed relation between cqrk and cqrl, cells past that row difference are
          // skipped when bdkt returns false; only the column moves forward.
          if (this.GetFile().cqrk - this.GetFile().cqrl - 8 == 142 && row > this.GetFile().cqrk - this.GetFile().cqrl && !this.GetWriteLimiter().bdkt())
          {
            column += Utilities.GetOptAttrInt32(a, StringTable.avjf(246679321), 1);
            continue;
          }
          // Example: a row element repeated 3 times starting at row 4 moves row to 7 with rowCount
          // 3, so this cell is written to rows 4, 5 and 6.
          column += this.ReadCell(a, worksheet, row - rowCount, row - 1, column, pictures, columnStyles, rowStyles);
        }
        else if (name == StringTable.avjf(246678770))
        {
          if (row > 1)
            worksheet.Rows[row - 1].Collapsed = true;
          ++outlineLevel;
        }
        else if (name == StringTable.avjf(246678742))
          headerColumnStart = column;
        else if (name == StringTable.avjf(246679351))
          headerRowStart = row;
      }
      else if (a.NodeType == XmlNodeType.EndElement)
      {
        // Both group end elements lower the outline level. Header ends use column - 1 and row - 1
        // because the position has already moved past the last header column or row.
        string name = a.Name;
        if (name == StringTable.avjf(246678675) || name == StringTable.avjf(246678770))
          --outlineLevel;
        else if (name == StringTable.avjf(246678742))
          headerColumnEnd = column - 1;
        else if (name == StringTable.avjf(246679351))
          headerRowEnd = row - 1;
      }
    }
    // Print titles are the quoted sheet name, a separator and a column-letter or row-number range;
    // when both exist, they are joined by a list separator. Example: header columns 0 to 1 give A
    // and B, and header rows 0 to 0 give row numbers 1 and 1.
    string printTitles = string.Empty;
    string quotedName = SheetNameQuoter.adgl(worksheet.Name);
    if (headerColumnStart != -1)
      printTitles = quotedName + StringTable.avjf(246679413) + ExcelColumnCollection.ColumnIndexToName(headerColumnStart) + StringTable.avjf(247405459) + ExcelColumnCollection.ColumnIndexToName(headerColumnEnd);
    if (headerRowStart != -1)
    {
      if (!string.IsNullOrEmpty(printTitles))
        printTitles += StringTable.avjf(247201898);
      printTitles = printTitles + quotedName + StringTable.avjf(246679413) + (headerRowStart + 1).ToString((IFormatProvider) CultureInfo.InvariantCulture) + StringTable.avjf(247405459) + (headerRowEnd + 1).ToString((IFormatProvider) CultureInfo.InvariantCulture);
    }
    // The defined name is scoped to the sheet just added, which is the last one in the collection.
    if (!string.IsNullOrEmpty(printTitles))
      this.GetFile().DefinedNames.AddDefinedName(StringTable.avjf(247180333), printTitles, this.GetFile().Worksheets.Count - 1);
    // Queued pictures are added only now, after all rows and columns exist. Without an anchor, the
    // extent supplies both position and size; with an anchor, only the size.
    foreach (PackageSheetLoader.PendingPicture picture in pictures)
    {
      AnchorExtent extent = picture.Extent;
      if (picture.Anchor == null)
        worksheet.Pictures.Add(picture.Stream, picture.Format, extent.cilw(), extent.cily(), extent.cima(), (double) extent.cimc(), LengthUnit.Pixel);
      else
        worksheet.Pictures.Add(picture.Stream, picture.Format, picture.Anchor, extent.cima(), (double) extent.cimc(), LengthUnit.Pixel);
    }
  }

  /// <summary>
  /// Frames here belong to no cell, so -1 for both row and column sends ReadFrame down its
  /// absolute-position path.
  /// </summary>
  private void ReadShapes(XmlPartReader a, ExcelWorksheet b, List<PackageSheetLoader.PendingPicture> c)
  {
    while (a.bqor(StringTable.avjf(246678539)))
    {
      if (a.Name == StringTable.avjf(246679402))
        this.ReadFrame(a, b, -1, -1, c);
    }
  }

  /// <summary>
  /// Applies one column or row element (b true for rows) to the indexes starting at e, and returns
  /// how many positions it covers for the caller to add. Visibility, size from the element's style,
  /// page breaks and the outline level f are set on each item. The default cell style is returned
  /// through g.
  /// </summary>
  private int ReadColumnsOrRows(
    XmlPartReader a,
    bool b,
    ExcelRowColumnCollectionBase c,
    PageBreakCollection d,
    int e,
    int f,
    out StyleRecord g)
  {
    string attributeName = b ? StringTable.avjf(246679387) : StringTable.avjf(246679321);
    string repeat = a.GetAttribute(attributeName);
    int count = repeat == null ? 1 : Convert.ToInt32(repeat, (IFormatProvider) CultureInfo.InvariantCulture);
    // Repeat counts above 100 become 2: only two items are created, and the caller advances by 2,
    // not by the original count.
    if (count > 100)
      count = 2;
    // Under one fixed relation between cqrk and cqrl, rows past that difference are left untouched
    // when bdkt returns false. Their count is still returned, so positions stay in step.
    if (b && this.GetFile().cqrk - this.GetFile().cqrl - 9 == 141 && e >= this.GetFile().cqrk - this.GetFile().cqrl && !this.GetWriteLimiter().bdkt())
    {
      g = (StyleRecord) null;
      return count;
    }
    g = this.GetDefaultCellStyle(a);
    string visibility = a.GetAttribute(StringTable.avjf(246679480));
    StyleTarget target = b ? StyleTarget.TableRow : StyleTarget.TableColumn;
    StyleRecord style = this.GetStyle(a, target);
    DimensionOverride dimension = style == null ? (DimensionOverride) null : style.aoib;
    // The loop covers only indexes inside the format's row or column limit; the returned count is
    // not clamped.
    int clampedCount = PackageSheetLoader.ClampCount(b, e, count);
    for (int index = e; index < e + clampedCount; ++index)
    {
      ExcelColumnRowBase item = c.__ncb6824fc5c8fdbf541d1cf7c(index);
      if (visibility != null)
      {
        if (visibility == StringTable.avjf(246679459))
          item.Hidden = true;
        else if (visibility == StringTable.avjf(247425653))
          item.Collapsed = true;
      }
      if (dimension != null)
      {
        if (dimension.ckiy != null)
        {
          if (b)
            ((ExcelRow) item).Height = (int) dimension.ckiy.cdgw(6);
          else
            ((ExcelColumn) item).Width = (int) dimension.ckiy.cdgw(8);
        }
        if (dimension.ckiz)
        {
          if (b)
            ((HorizontalPageBreakCollection) d).Add(e);
          else
            ((VerticalPageBreakCollection) d).Add(e);
        }
      }
      item.OutlineLevel = f;
    }
    return count;
  }

  /// <summary>
  /// Fills one cell element into rows c to d and into count columns from e, then returns the
  /// unclamped repeat count so the caller can advance the column. The first cell written takes its
  /// style, value, formula, text, comment and link from the element. Every other cell in the block
  /// copies these from that first cell.
  /// </summary>
  private int ReadCell(
    XmlPartReader a,
    ExcelWorksheet b,
    int c,
    int d,
    int e,
    List<PackageSheetLoader.PendingPicture> f,
    Dictionary<int, StyleRecord> g,
    Dictionary<int, StyleRecord> h)
  {
    StyleRecord style = this.GetStyle(a, StyleTarget.TableCell);
    int repeat = Utilities.GetOptAttrInt32(a, StringTable.avjf(246679321), 1);
    int count = PackageSheetLoader.ClampCount(false, e, repeat);
    int columnsSpanned = Utilities.GetOptAttrInt32(a, StringTable.avjf(246679442), 1);
    int rowsSpanned = Utilities.GetOptAttrInt32(a, StringTable.avjf(246679537), 1);
    if (columnsSpanned > 1 || rowsSpanned > 1)
    {
      // A spanning cell cannot be repeated: a repeat above 1, or c above d, throws.
      if (c - d > 0 || repeat > 1)
        throw new SpreadsheetException(StringTable.avjf(246679505));
      b.Cells.GetSubrangeRelative(c, e, columnsSpanned, rowsSpanned).Merged = true;
    }
    ExcelCell firstCell = (ExcelCell) null;
    StyleRecord firstStyle = (StyleRecord) null;
    for (int row = c; row <= d; ++row)
    {
      for (int column = e; column < e + count; ++column)
      {
        ExcelCell cell = b.Cells[row, column];
        // A cell without its own style takes the row style first, then the column style. Once
        // found, that style is kept for the rest of the block.
        if (style == null)
        {
          StyleRecord lineStyle;
          if (h.TryGetValue(row, out lineStyle) || g.TryGetValue(column, out lineStyle))
            style = lineStyle;
        }
        if (firstCell == (ExcelCell) null)
        {
          firstCell = cell;
          firstStyle = style;
          // The style is applied only when aoif returns true. Inside a merged range, it is applied
          // to the whole range.
          if (style != null && style.aoif())
          {
            CellRange mergedRange = cell.MergedRange;
            if (mergedRange != (CellRange) null)
              mergedRange.cnpr().cygd(style.aoie(), false);
            else
              cell.cqgj().__n085bd4e9734a8e05e94994e1(style.aoie());
          }
          string formula = a.GetAttribute(StringTable.avjf(246679059));
          bool hasFormula = !string.IsNullOrEmpty(formula);
          if (hasFormula)
            cell.Formula = formula.StartsWith(StringTable.avjf(246679167), StringComparison.Ordinal) ? formula.Substring(3) : formula.Substring(formula.IndexOf('='));
          string valueType = a.GetAttribute(StringTable.avjf(246679157));
          bool hasStringValue = !string.IsNullOrEmpty(a.GetAttribute(StringTable.avjf(246679133)));
          // The value comes from paragraph text when useCellText is set, when there is no value
          // type, or when the type is one specific value and the string-value attribute is empty.
          // Otherwise ParseValue reads it from the attributes.
          bool readText = this.useCellText || valueType == null || valueType == StringTable.avjf(247144395) && !hasStringValue;
          if (!readText)
          {
            object value = PackageSheetLoader.ParseValue(a, valueType);
            // A date produced by a formula is stored as its encoded serial number, which depends
            // on Use1904DateSystem, rather than as a DateTime.
            if (hasFormula && value is DateTime dateTime)
              value = Utilities.GetEncodedDateTime(dateTime, this.GetFile().Use1904DateSystem);
            cell.Value = value;
          }
          this.ReadCellContent(a, cell, c, e, readText, f);
          // When csxw is false, the sheet count is above 5 or the row is 150 or more, the cell is
          // a single unrepeated one and bdkt returns true, a countdown read by bdkr is lowered by
          // one. Once it drops below zero, the cell value becomes WriteLimiter.bdkk.
          if (!SpreadsheetInfo.csxw && (this.GetFile().Worksheets.Count > 5 || row >= 150) && (count == 1 && d - c == 0 && this.GetWriteLimiter().bdkt()))
          {
            WriteLimiter limiter = this.GetWriteLimiter();
            int remaining = limiter.bdkr() - 1;
            limiter.bdks(remaining);
            if (remaining < 0)
            {
              cell.Value = WriteLimiter.bdkk;
              // Next(19, 21) returns 19 or 20, so the countdown restarts from one of those two
              // values.
              this.GetWriteLimiter().bdks(this.GetWriteLimiter().bdkp().Next(19, 21));
            }
          }
        }
        else
        {
          if (firstStyle != null && firstStyle.aoif())
          {
            CellRange mergedRange = cell.MergedRange;
            if (mergedRange != (CellRange) null)
              mergedRange.cnpr().cygd(firstStyle.aoie(), false);
            else
              cell.cqgj().__n085bd4e9734a8e05e94994e1(firstStyle.aoie());
          }
          // Only a non-null value, a link or comment that exists (cqgn, cqgm) and a non-null
          // formula are copied. Parts missing from the first cell leave the copies untouched.
          if (firstCell.Value != null)
            cell.Value = firstCell.Value;
          if (firstCell.cqgn())
            cell.Hyperlink = firstCell.Hyperlink;
          if (firstCell.cqgm())
            cell.Comment = firstCell.Comment;
          if (firstCell.Formula != null)
            cell.Formula = firstCell.Formula;
        }
      }
    }
    // Returns repeat, not the clamped count, so the column position matches the source even past
    // the limit.
    return repeat;
  }

  /// <summary>
  /// Reads a cell's children. Annotations become the cell comment, frames become pictures anchored
  /// at row c and column d, and paragraphs become text only when e is true. Paragraphs after the
  /// first are joined by a separator. Text stays a plain string until a span appears; the result
  /// then goes to ddvp as rich text, or to Value if it is non-empty plain text.
  /// </summary>
  private void ReadCellContent(XmlPartReader a, ExcelCell b, int c, int d, bool e, List<PackageSheetLoader.PendingPicture> f)
  {
    bool flag = false;
    string text = string.Empty;
    RichTextBuilder builder = (RichTextBuilder) null;
    while (a.bqor(StringTable.avjf(246678601)))
    {
      string name = a.Name;
      if (name == StringTable.avjf(246679107))
        b.Comment.cqlx().__n36094a19cc35a81bddeb6294(new CommentContent(b.Parent, PackageSheetLoader.ReadAnnotation(a)));
      else if (name == StringTable.avjf(247200906))
      {
        // With e false, the value already came from ParseValue, so paragraph text is ignored.
        if (!e)
          continue;
        if (flag)
        {
          // Once rich text has started, the separator is added as its own run so it stays in order
          // with the spans.
          if (builder != null)
            builder.ciah(new RichTextRun(this.GetFile(), StringTable.avjf(247352637), (FontSpec) null));
          else
            text += StringTable.avjf(247352637);
        }
        else
          flag = true;
        this.ReadParagraph(a, b, ref text, ref builder);
      }
      else if (name == StringTable.avjf(246679402))
        this.ReadFrame(a, b.Parent, c, d, f);
    }
    if (!e)
      return;
    if (builder != null)
      b.ddvp = builder;
    else if (!string.IsNullOrEmpty(text))
      b.Value = (object) text;
  }

  /// <summary>
  /// Appends paragraph content to the plain string c, or to the builder d once that exists. Three
  /// elements add a separator, another fixed string and a run of spaces. A span switches to rich
  /// text, and a link is read only while the cell has no hyperlink location, so the first link
  /// wins.
  /// </summary>
  private void ReadParagraph(XmlPartReader a, ExcelCell b, ref string c, ref RichTextBuilder d)
  {
    if (a.IsEmptyElement)
      return;
    while (a.Read() && a.Name != StringTable.avjf(247200906))
    {
      if (a.NodeType == XmlNodeType.Text)
      {
        if (d != null)
          d.ciah(new RichTextRun(this.GetFile(), a.Value, (FontSpec) null));
        else
          c += a.Value;
      }
      else if (a.Name == StringTable.avjf(246679211) && a.NodeType == XmlNodeType.Element)
      {
        if (d != null)
          d.ciah(new RichTextRun(this.GetFile(), StringTable.avjf(247352637), (FontSpec) null));
        else
          c += StringTable.avjf(247352637);
      }
      else if (a.Name == StringTable.avjf(246679189) && a.NodeType == XmlNodeType.Element)
      {
        if (d != null)
          d.ciah(new RichTextRun(this.GetFile(), StringTable.avjf(247307992), (FontSpec) null));
        else
          c += StringTable.avjf(247307992);
      }
      else if (a.Name == StringTable.avjf(246679172) && a.NodeType == XmlNodeType.Element)
      {
        int count = 1;
        int result;
        // Example: a count of 4 adds four spaces. A missing, non-numeric, zero or negative count
        // adds one.
        if (int.TryParse(a.GetAttribute(StringTable.avjf(246679289)), out result) && result > 0)
          count = result;
        string str = new string(' ', count);
        if (d != null)
          d.ciah(new RichTextRun(this.GetFile(), str, (FontSpec) null));
        else
          c += str;
      }
      else if (a.Name == StringTable.avjf(246679274) && a.NodeType == XmlNodeType.Element)
      {
        if (d == null)
          d = new RichTextBuilder(this.GetFile());
        // Plain text gathered before the first span is flushed as its own run, which keeps it
        // ahead of the span in the final text.
        if (!string.IsNullOrEmpty(c))
        {
          d.ciah(new RichTextRun(this.GetFile(), c, (FontSpec) null));
          c = string.Empty;
        }
        d.ciah(this.ReadSpan(a));
      }
      else if (a.Name == StringTable.avjf(246679258) && a.NodeType == XmlNodeType.Element && string.IsNullOrEmpty(b.Hyperlink.Location))
        this.ReadLink(a, b);
    }
  }

  /// <summary>
  /// Returns one run made of every text node up to the span's end; nested markup contributes only
  /// its text. The font comes from the text style named on the span through its aoid. A style
  /// without aoid gives a null font, while a name missing from state throws.
  /// </summary>
  private RichTextRun ReadSpan(XmlPartReader a)
  {
    string text = string.Empty;
    FontSpec font = (FontSpec) null;
    string styleName = a.GetAttribute(StringTable.avjf(246679247));
    if (styleName != null)
      font = this.state.Styles[StringTable.avjf(246679865) + styleName]?.aoid?.cbib.cqwm().__n6f921277589e61fd47916a80();
    while (a.Read() && a.Name != StringTable.avjf(246679274))
    {
      if (a.NodeType == XmlNodeType.Text)
        text += a.Value;
    }
    return new RichTextRun(this.GetFile(), text, font);
  }

  private void ReadLink(XmlPartReader a, ExcelCell b)
  {
    SpreadsheetHyperlink hyperlink = b.Hyperlink;
    string target = a.GetAttribute(StringTable.avjf(246679853));
    if (string.IsNullOrEmpty(target))
      return;
    // A leading '#' marks a location inside the workbook; the '#' is removed before parsing.
    if (target[0] == '#')
    {
      target = target.Substring(1);
      // A reference using '!' or '.' as its sheet separator becomes the sheet name, a separator
      // and the cell part. A fixed default is used when the cell part is empty.
      if (ReferenceTextTests.cyqv(target, '!'))
      {
        CellReference reference = new CellReference(target, '!');
        hyperlink.Location = reference.blsg() + StringTable.avjf(247204636) + (string.IsNullOrEmpty(reference.blsh()) ? StringTable.avjf(247168901) : reference.blsh());
        return;
      }
      if (ReferenceTextTests.cyqv(target, '.'))
      {
        CellReference reference = new CellReference(target);
        hyperlink.Location = reference.blsg() + StringTable.avjf(247204636) + (string.IsNullOrEmpty(reference.blsh()) ? StringTable.avjf(247168901) : reference.blsh());
        return;
      }
      bool isCellReference;
      try
      {
        // Any exception from cnqv means the target is treated as something other than a cell
        // reference.
        isCellReference = CellRange.cnqv(target, out int _, out int _);
      }
      catch
      {
        isCellReference = false;
      }
      if (isCellReference)
      {
        // A bare cell reference points at the current sheet.
        hyperlink.Location = b.Parent.Name + StringTable.avjf(247204636) + target;
        return;
      }
      // Anything else is kept as it is and tracked. FixHyperlinkLocations later appends a suffix
      // if it equals a worksheet name.
      hyperlink.Location = target;
      this.hyperlinkFixer.TrackHyperlink(hyperlink);
      return;
    }
    // External targets lose a fixed three-character prefix when they start with it, and are marked
    // external.
    if (target.StartsWith(StringTable.avjf(246679834), StringComparison.Ordinal))
      hyperlink.Location = target.Substring(3);
    else
      hyperlink.Location = target;
    hyperlink.IsExternal = true;
  }

  private void ReadFrame(XmlPartReader a, ExcelWorksheet b, int c, int d, List<PackageSheetLoader.PendingPicture> e)
  {
    AnchorCell startAnchor = (AnchorCell) null;
    AnchorCell endAnchor = (AnchorCell) null;
    AnchorExtent extent = default (AnchorExtent);
    // The frame's width and height come first, converted with cdgw(3); a missing value gives 0.
    extent.cimb((int) PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679824), 0.0, 3));
    extent.cimd((int) PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679808), 0.0, 3));
    // c and d of -1, as passed from ReadShapes, mean an absolutely placed frame. Otherwise the
    // frame sits in row c, column d, with its offsets converted by cdgw(9).
    if (c != -1 && d != -1)
    {
      extent.cilt((int) PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679921), 0.0, 9));
      extent.cilv((int) PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679909), 0.0, 9));
      startAnchor = new AnchorCell(b.Columns[d], b.Rows[c], (long) extent.cils(), (long) extent.cilu());
      string endCell = a.GetAttribute(StringTable.avjf(246679897));
      if (endCell != null)
      {
        double endX = PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679994), 0.0, 9);
        double endY = PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679976), 0.0, 9);
        CellReference reference = new CellReference(endCell);
        int endRow;
        int endColumn;
        CellRange.PositionToRowColumn(reference.blsh(), out endRow, out endColumn);
        // The end offsets are truncated to int before they are widened to long.
        endAnchor = new AnchorCell(b.Columns[endColumn], b.Rows[endRow], (long) (int) endX, (long) (int) endY);
      }
    }
    else
    {
      string transform = a.GetAttribute(StringTable.avjf(246679958));
      if (transform != null)
      {
        extent = PackageSheetLoader.ParseTransform(extent, transform);
      }
      else
      {
        extent.cilt((int) PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679921), 0.0, 3));
        extent.cilv((int) PackageSheetLoader.ReadMeasure(a, StringTable.avjf(246679909), 0.0, 3));
      }
    }
    // Once the marker element has been seen, later images in the same frame are ignored.
    bool skipImages = false;
    while (a.bqor(StringTable.avjf(246679402)))
    {
      string name = a.Name;
      if (name == StringTable.avjf(246679939))
      {
        if (skipImages)
          continue;
        string path = a.GetAttribute(StringTable.avjf(246679853));
        if (path == null)
          continue;
        MemoryStream memoryStream;
        // The image is copied from the package only the first time its path appears.
        if (!this.pictureStreams.TryGetValue(path, out memoryStream))
        {
          // A path starting with one prefix has its first character dropped; any other path gets a
          // prefix added. A missing part then throws from OpenPart.
          Stream stream = this.OpenPart(path.StartsWith(StringTable.avjf(247463309), StringComparison.Ordinal) ? path.Substring(1) : StringTable.avjf(247204652) + path);
          try
          {
            memoryStream = new MemoryStream();
            stream.CopyTo((Stream) memoryStream);
            this.pictureStreams.Add(path, memoryStream);
          }
          finally
          {
            // Only the package stream is disposed. The MemoryStream copy stays in pictureStreams
            // for reuse.
            stream?.Dispose();
          }
        }
        if (c != -1 && d != -1)
        {
          // An end anchor that is not left of or above the start lets the picture be added at once
          // between the two cells, moving with them. Otherwise it is queued with its start anchor
          // and size.
          if (endAnchor != null && startAnchor.Column.Index <= endAnchor.Column.Index && startAnchor.Row.Index <= endAnchor.Row.Index)
          {
            b.Pictures.Add(memoryStream, ExcelPicture.crax(path, false), startAnchor, endAnchor).Position.Mode = PositioningMode.Move;
            continue;
          }
          e.Add(new PackageSheetLoader.PendingPicture(memoryStream, startAnchor, extent, ExcelPicture.crax(path, false)));
          continue;
        }
        // Absolute frames are always queued and placed later from the extent alone.
        e.Add(new PackageSheetLoader.PendingPicture(memoryStream, extent, ExcelPicture.crax(path, false)));
      }
      else if (name == StringTable.avjf(246680048))
        skipImages = true;
    }
  }

  /// <summary>
  /// Splitting on '(', ' ' and ')' turns K(x y) into K, x, y and empty pieces. State 0 waits for
  /// one keyword token. State 1 takes the first non-empty token that is not one skip value as X.
  /// State 2 takes the next non-empty token as Y and ends the loop by moving index past the end.
  /// Without the keyword, the extent comes back unchanged.
  /// </summary>
  private static AnchorExtent ParseTransform(AnchorExtent a, string b)
  {
    string[] strArray = b.Split(new char[3]{ '(', ' ', ')' });
    int num = 0;
    for (int index = 0; index < strArray.Length; ++index)
    {
      switch (num)
      {
        case 0:
          if (strArray[index] == StringTable.avjf(247429536))
            num = 1;
          continue;
        case 1:
          if (string.IsNullOrEmpty(strArray[index]) || strArray[index] == StringTable.avjf(247206326))
            continue;
          a.cilt((int) new MeasureValue(strArray[index]).cdgw(3));
          num = 2;
          continue;
        case 2:
          if (!string.IsNullOrEmpty(strArray[index]))
          {
            a.cilv((int) new MeasureValue(strArray[index]).cdgw(3));
            index = strArray.Length;
          }
          continue;
      }
    }
    return a;
  }

  /// <summary>
  /// Trims count so that start plus count stays within the row or column limit. Example with a
  /// limit of 256: start 250 and count 10 give 6. When start is already at or past the limit, count
  /// is returned unchanged.
  /// </summary>
  private static int ClampCount(bool isRow, int start, int count)
  {
    int length = isRow ? XlsSaveOptions.ctiz().MaxRows : XlsSaveOptions.ctiz().MaxColumns;
    if (start + count > length)
      return start < length ? length - start : count;
    return count;
  }

  /// <summary>
  /// Maps the value-type string to a value read from the matching attribute; a null or unknown type
  /// gives null. Dates use the invariant culture and durations go through ParseDuration. Two
  /// numeric types keep one special text value as a string; otherwise they become a double narrowed
  /// by TryCastingToInt. Booleans use bool.Parse, which accepts only true or false.
  /// </summary>
  private static object ParseValue(XmlPartReader a, string b)
  {
    object result = (object) null;
    if (b == null)
      return result;
    if (b == StringTable.avjf(247177041))
      result = (object) DateTime.Parse(a.GetAttribute(StringTable.avjf(246679599)), (IFormatProvider) CultureInfo.InvariantCulture);
    else if (b == StringTable.avjf(247177028))
      result = (object) PackageSheetLoader.ParseDuration(a.GetAttribute(StringTable.avjf(246679575)));
    else if (b == StringTable.avjf(247062521) || b == StringTable.avjf(246680030))
    {
      string value = a.GetAttribute(StringTable.avjf(246680015));
      if (value == StringTable.avjf(246679610))
        result = (object) value;
      else
        result = Utilities.TryCastingToInt(double.Parse(value, NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture));
    }
    else if (b == StringTable.avjf(247227579))
      result = Utilities.TryCastingToInt(double.Parse(a.GetAttribute(StringTable.avjf(246680015)), NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture));
    else if (b == StringTable.avjf(247370587))
      result = (object) bool.Parse(a.GetAttribute(StringTable.avjf(246679679)));
    else if (b == StringTable.avjf(247144395))
      result = (object) a.GetAttribute(StringTable.avjf(246679133));
    return result;
  }

  /// <summary>
  /// Walks the text one character at a time, collecting digits and applying them when a designator
  /// letter arrives; all other characters are dropped. M means months before the T marker and
  /// minutes after it. Example: P1DT2H30M adds 1 day, 2 hours and 30 minutes to the base date from
  /// cqth(false).
  /// </summary>
  private static DateTime ParseDuration(string a)
  {
    string empty = string.Empty;
    DateTime dateTime1 = ExcelFile.cqth(false);
    bool flag = false;
    foreach (char ch in a)
    {
      switch (ch)
      {
        case 'D':
          dateTime1 = dateTime1.AddDays(double.Parse(empty, (IFormatProvider) CultureInfo.InvariantCulture));
          empty = string.Empty;
          continue;
        case 'H':
          dateTime1 = dateTime1.AddHours(double.Parse(empty, (IFormatProvider) CultureInfo.InvariantCulture));
          empty = string.Empty;
          continue;
        case 'M':
          dateTime1 = flag ? dateTime1.AddMinutes(double.Parse(empty, (IFormatProvider) CultureInfo.InvariantCulture)) : dateTime1.AddMonths(int.Parse(empty, (IFormatProvider) CultureInfo.InvariantCulture));
          empty = string.Empty;
          continue;
        case 'S':
          dateTime1 = dateTime1.AddSeconds(double.Parse(empty, (IFormatProvider) CultureInfo.InvariantCulture));
          empty = string.Empty;
          continue;
        case 'T':
          flag = true;
          continue;
        case 'Y':
          dateTime1 = dateTime1.AddYears(int.Parse(empty, (IFormatProvider) CultureInfo.InvariantCulture));
          empty = string.Empty;
          continue;
        default:
          if (char.IsNumber(ch))
          {
            empty += ch.ToString();
            continue;
          }
          continue;
      }
    }
    return dateTime1;
  }

  /// <summary>
  /// Builds the comment content. An attribute, when present, goes to ayty as a bool, and one child
  /// element's typed string content goes to aytw. Paragraph texts are joined with a separator and
  /// passed to ayts.
  /// </summary>
  private static CommentContent ReadAnnotation(XmlPartReader a)
  {
    CommentContent comment = new CommentContent();
    string attribute = a.GetAttribute(StringTable.avjf(246679650));
    if (attribute != null)
      comment.ayty(Convert.ToBoolean(attribute, (IFormatProvider) CultureInfo.InvariantCulture));
    bool flag = false;
    string empty = string.Empty;
    while (a.bqor(StringTable.avjf(246679107)))
    {
      string name = a.Name;
      if (name == StringTable.avjf(246679631))
        comment.aytw((string) a.bqos(typeof (string)));
      else if (name == StringTable.avjf(247200906))
      {
        if (flag)
          empty += StringTable.avjf(247352637);
        else
          flag = true;
        empty += PackageSheetLoader.ReadParagraphText(a);
      }
    }
    comment.ayts(empty);
    return comment;
  }

  /// <summary>
  /// Concatenates the text nodes up to the paragraph end and ignores markup; an empty element gives
  /// an empty string.
  /// </summary>
  private static string ReadParagraphText(XmlPartReader a)
  {
    string str = string.Empty;
    if (a.IsEmptyElement)
      return str;
    while (a.Read() && a.Name != StringTable.avjf(247200906))
    {
      if (a.NodeType == XmlNodeType.Text)
        str += a.Value;
    }
    return str;
  }

  /// <summary>
  /// Each element's reference names its sheet through blsg; a sheet that does not exist throws from
  /// the worksheet indexer. The range runs from blsh to blsi on that sheet.
  /// </summary>
  private void ReadNamedExpressions(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(246678932)))
    {
      if (a.Name == StringTable.avjf(246679740))
      {
        CellReference reference = new CellReference(a.GetAttribute(StringTable.avjf(246679716)));
        ExcelWorksheet excelWorksheet = this.GetFile().Worksheets[reference.blsg()];
        excelWorksheet.NamedRanges.Add(a.GetAttribute(StringTable.avjf(246678998)), excelWorksheet.Cells.GetSubrange(reference.blsh(), reference.blsi()), true);
      }
    }
  }

  /// <summary>
  /// The settings part is optional, and only two named groups inside it are read.
  /// </summary>
  private void ReadSettings()
  {
    PackagePart2 part;
    if (!this.buil().zgt().vpa(StringTable.avjf(246679687), out part))
      return;
    using (XmlPartReader reader = new XmlPartReader(part.bnez()))
    {
      while (reader.bqor(StringTable.avjf(246680331)))
      {
        if (reader.Name == StringTable.avjf(246679795))
        {
          string name = reader.GetAttribute(StringTable.avjf(246679764));
          if (name == StringTable.avjf(246679746))
            this.ReadViewSettings(reader);
          else if (name == StringTable.avjf(246680362))
            this.ReadConfigurationSettings(reader);
        }
      }
    }
  }

  /// <summary>
  /// Flags at this level apply to every worksheet. The active sheet changes only when crqr finds a
  /// match.
  /// </summary>
  private void ReadViewSettings(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(246679795)))
    {
      if (a.Name == StringTable.avjf(246680426) && a.GetAttribute(StringTable.avjf(246679764)) == StringTable.avjf(246680393))
        this.ReadTableSettings(a);
      else if (a.Name == StringTable.avjf(246680506))
      {
        string name = a.GetAttribute(StringTable.avjf(246679764));
        if (name == StringTable.avjf(246680483))
        {
          bool flag = (bool) a.bqos(typeof (bool));
          foreach (ExcelWorksheet excelWorksheet in this.GetFile().Worksheets)
            excelWorksheet.ViewOptions.ShowInPageBreakPreview = flag;
        }
        else if (name == StringTable.avjf(246680454))
        {
          ExcelWorksheet activeWorksheet = this.GetFile().Worksheets.crqr((string) a.bqos(typeof (string)));
          if (activeWorksheet != null)
            this.GetFile().Worksheets.ActiveWorksheet = activeWorksheet;
        }
        else if (name == StringTable.avjf(246680564))
        {
          bool flag = (bool) a.bqos(typeof (bool));
          foreach (ExcelWorksheet excelWorksheet in this.GetFile().Worksheets)
            excelWorksheet.ViewOptions.ShowOutlineSymbols = flag;
        }
      }
    }
  }

  private void ReadTableSettings(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(246680426)))
    {
      if (a.Name == StringTable.avjf(246680538))
        this.ReadSheetViewSettings(a);
    }
  }

  /// <summary>
  /// Applies one sheet's view entries. Values are collected first and applied after the loop,
  /// because pane geometry depends on several entries together.
  /// </summary>
  private void ReadSheetViewSettings(XmlPartReader a)
  {
    string sheetName = a.GetAttribute(StringTable.avjf(246679764));
    // Entries for sheets that do not exist are ignored.
    if (!this.GetFile().Worksheets.Contains(sheetName))
      return;
    ExcelWorksheet worksheet = this.GetFile().Worksheets[sheetName];
    ExcelViewOptions viewOptions = worksheet.ViewOptions;
    PanesState? panesState = null;
    PanePosition pane = PanePosition.BottomRight;
    int horizontalSplitPosition = 0;
    int verticalSplitPosition = 0;
    int positionLeft = 0;
    int positionRight = 0;
    int positionTop = 0;
    int positionBottom = 0;
    // Both outline-button options start as false, and nothing below sets them back.
    viewOptions.OutlineColumnButtonsRight = false;
    viewOptions.OutlineRowButtonsBelow = false;
    while (a.bqor(StringTable.avjf(246680538)))
    {
      if (a.Name != StringTable.avjf(246680506))
        continue;
      string name = a.GetAttribute(StringTable.avjf(246679764));
      if (name == StringTable.avjf(246680121))
        viewOptions.Zoom = (int) a.bqos(typeof (int));
      else if (name == StringTable.avjf(246680105))
      {
        int zoom = (int) a.bqos(typeof (int));
        // A page-break zoom outside 10 to 400 is ignored; the normal zoom has no such range check.
        if (zoom >= 10 && zoom <= 400)
          viewOptions.PageBreakViewZoom = zoom;
      }
      else if (name == StringTable.avjf(246680081) || name == StringTable.avjf(246680185))
      {
        // 1 means split and 2 means frozen; other values leave panes unset. Either of two entry
        // names can supply this, and the later one wins.
        switch ((int) a.bqos(typeof (int)))
        {
          case 1:
            panesState = PanesState.Split;
            break;
          case 2:
            panesState = PanesState.Frozen;
            break;
        }
      }
      else if (name == StringTable.avjf(246680159))
        horizontalSplitPosition = (int) a.bqos(typeof (int));
      else if (name == StringTable.avjf(246680129))
        verticalSplitPosition = (int) a.bqos(typeof (int));
      else if (name == StringTable.avjf(246680229))
      {
        switch ((int) a.bqos(typeof (int)))
        {
          case 0:
            pane = PanePosition.TopLeft;
            break;
          case 1:
            pane = PanePosition.TopRight;
            break;
          case 2:
            pane = PanePosition.BottomLeft;
            break;
          case 3:
            pane = PanePosition.BottomRight;
            break;
        }
      }
      else if (name == StringTable.avjf(246680204))
        positionLeft = (int) a.bqos(typeof (int));
      else if (name == StringTable.avjf(246680315))
        positionRight = (int) a.bqos(typeof (int));
      else if (name == StringTable.avjf(246680295))
        positionTop = (int) a.bqos(typeof (int));
      else if (name == StringTable.avjf(246680277))
        positionBottom = (int) a.bqos(typeof (int));
    }
    worksheet.ViewOptions.FirstVisibleColumn = positionLeft;
    // Without panes, only the first visible column and row are set, and that row comes from the
    // bottom position.
    if (!panesState.HasValue)
    {
      worksheet.ViewOptions.FirstVisibleRow = positionBottom;
      return;
    }
    worksheet.ViewOptions.FirstVisibleRow = positionTop;
    // Frozen panes are counted in cells: the split position minus the first visible column, so a
    // split of 3 with left 0 gives 3. Split panes convert the stored length with cdgw(4) and
    // multiply it by 20.
    float width = panesState == PanesState.Frozen ? horizontalSplitPosition - positionLeft : (float) (new MeasureValue((double) horizontalSplitPosition, 3).cdgw(4) * 20.0);
    float height = panesState == PanesState.Frozen ? verticalSplitPosition - positionTop : (float) (new MeasureValue((double) verticalSplitPosition, 3).cdgw(4) * 20.0);
    // The top-left cell of the lower-right pane is built from positionBottom and positionRight.
    worksheet.Panes = new WorksheetPanes(panesState.Value, width, height, CellRange.RowColumnToPosition(positionBottom, positionRight), pane, false);
  }

  /// <summary>
  /// Each recognised entry sets one view flag on every worksheet.
  /// </summary>
  private void ReadConfigurationSettings(XmlPartReader a)
  {
    while (a.bqor(StringTable.avjf(246679795)))
    {
      string name = a.GetAttribute(StringTable.avjf(246679764));
      if (name == StringTable.avjf(246680894))
      {
        bool flag = (bool) a.bqos(typeof (bool));
        foreach (ExcelWorksheet excelWorksheet in this.GetFile().Worksheets)
          excelWorksheet.ViewOptions.ShowZeroValues = flag;
      }
      else if (name == StringTable.avjf(246680875))
      {
        bool flag = (bool) a.bqos(typeof (bool));
        foreach (ExcelWorksheet excelWorksheet in this.GetFile().Worksheets)
          excelWorksheet.ViewOptions.ShowSheetHeaders = flag;
      }
      else if (name == StringTable.avjf(246680849))
      {
        bool flag = (bool) a.bqos(typeof (bool));
        foreach (ExcelWorksheet excelWorksheet in this.GetFile().Worksheets)
          excelWorksheet.ViewOptions.ShowGridLines = flag;
      }
    }
  }

  /// <summary>
  /// The metadata part is optional; if it is absent, document properties stay untouched.
  /// </summary>
  private void ReadMetadata()
  {
    PackagePart2 part;
    this.buil().zgt().vpa(StringTable.avjf(246680832), out part);
    Stream stream = part?.bnez();
    if (stream == null)
      return;
    XmlDocument document = new XmlDocument();
    // A null XmlResolver stops loading from fetching external resources such as DTDs.
    document.XmlResolver = null;
    document.Load(stream);
    this.ApplyMetadata(document);
  }

  private void ApplyMetadata(XmlDocument a)
  {
    XmlNode metaNode = null;
    foreach (XmlNode childNode in a.DocumentElement.ChildNodes)
    {
      if (childNode.Name == StringTable.avjf(246680944))
        metaNode = childNode;
    }
    if (metaNode == null)
      return;
    DocumentProperties documentProperties = this.GetFile().DocumentProperties;
    IDictionary<BuiltInDocumentProperties, string> builtIn = documentProperties.BuiltIn;
    IDictionary<string, object> custom = documentProperties.Custom;
    string keywords = string.Empty;
    foreach (XmlNode childNode in metaNode.ChildNodes)
    {
      string name = childNode.Name;
      if (name == StringTable.avjf(246679631))
        builtIn[BuiltInDocumentProperties.LastSavedBy] = childNode.InnerText;
      else if (name == StringTable.avjf(246680901))
        builtIn[BuiltInDocumentProperties.Subject] = childNode.InnerText;
      else if (name == StringTable.avjf(246680926))
        builtIn[BuiltInDocumentProperties.Author] = childNode.InnerText;
      else if (name == StringTable.avjf(246681010))
        builtIn[BuiltInDocumentProperties.Title] = childNode.InnerText;
      else if (name == StringTable.avjf(246680997))
        keywords += string.Format((IFormatProvider) CultureInfo.InvariantCulture, StringTable.avjf(247416264), (object) (string.IsNullOrEmpty(keywords) ? string.Empty : StringTable.avjf(247205702)), (object) childNode.InnerText);
      else if (name == StringTable.avjf(246680976))
        builtIn[BuiltInDocumentProperties.Comments] = childNode.InnerText;
      else if (name == StringTable.avjf(246681085))
      {
        // Custom properties without a name attribute are skipped. The value keeps the element's
        // inner markup, not just its text.
        XmlAttribute attribute = childNode.Attributes[StringTable.avjf(246680614)];
        if (attribute == null)
          continue;
        custom[attribute.Value] = (object) childNode.InnerXml;
      }
      else if (name == StringTable.avjf(246681061))
        builtIn[BuiltInDocumentProperties.DateContentCreated] = childNode.InnerText;
      else if (name == StringTable.avjf(246681034))
        builtIn[BuiltInDocumentProperties.DateLastSaved] = childNode.InnerText;
      else if (name == StringTable.avjf(246680636))
        builtIn[BuiltInDocumentProperties.DateLastPrinted] = childNode.InnerText;
    }
    // All keyword elements are joined into one Keywords value, with a separator inserted after the
    // first.
    if (!string.IsNullOrEmpty(keywords))
      builtIn[BuiltInDocumentProperties.Keywords] = keywords;
    // The whole metadata document is also kept on the table context when one was requested.
    if (!this.collectTableContext)
      return;
    ((TableContext) this.GetFile().ddyq).chco = a;
  }

  private static void InitializeTableContext(TableContext context)
  {
  }

  /// <summary>
  /// Drops the first character of the color text and hands the rest to cswa.
  /// </summary>
  private static SpreadsheetColor ParseColor(string a)
  {
    return SpreadsheetColor.cswa(a.Substring(1));
  }

  /// <summary>
  /// Rounds both dimensions after cdgw(1) and orders them so that width is not above height, which
  /// makes landscape sizes match too. It then searches BorderPairTable.bden rows of width, height
  /// and code, and returns 0 when none matches.
  /// </summary>
  private static int FindPaperSize(MeasureValue a, MeasureValue b)
  {
    int width = (int) Math.Round(a.cdgw(1));
    int height = (int) Math.Round(b.cdgw(1));
    if (width > height)
      Utilities.Swap<int>(ref width, ref height);
    int[,] numArray = BorderPairTable.bden;
    for (int index = 0; index < numArray.GetLength(0); ++index)
    {
      if (numArray[index, 0] == width && numArray[index, 1] == height)
        return numArray[index, 2];
    }
    return 0;
  }

  /// <summary>
  /// Master-page setup holding the page-layout name in ogl and the headers and footers in ogm. Its
  /// print options are resolved only when GetPrintOptions is called.
  /// </summary>
  private sealed class SheetPageSetup : SheetPageSettings
  {
    private PackageSheetLoader.LoadState state;

    public SheetPageSetup(string name, PackageSheetLoader.LoadState state)
    {
      this.state = state;
    }

    public ExcelPrintOptions GetPrintOptions()
    {
      return this.ogl == null ? (ExcelPrintOptions) null : this.state.PrintOptions[this.ogl];
    }
  }

  /// <summary>
  /// Gives sheet-name links a suffix once all worksheet names are known.
  /// </summary>
  private sealed class HyperlinkFixer
  {
    private List<SpreadsheetHyperlink> hyperlinks = new List<SpreadsheetHyperlink>();

    public void TrackHyperlink(SpreadsheetHyperlink hyperlink) => this.hyperlinks.Add(hyperlink);

    public void FixHyperlinkLocations(ExcelWorksheetCollection worksheets)
    {
      // Names are sorted so BinarySearch can be used. Sort and BinarySearch use the same default
      // comparer, so the search follows the sort order.
      string[] array = new string[worksheets.Count];
      ArrayHelpers.daes<string>(worksheets.Select<ExcelWorksheet, string>(worksheet => worksheet.Name), array, 0);
      Array.Sort<string>(array);
      foreach (SpreadsheetHyperlink spreadsheetHyperlink in this.hyperlinks)
      {
        if (Array.BinarySearch<string>(array, spreadsheetHyperlink.Location) >= 0)
          spreadsheetHyperlink.Location += StringTable.avjf(247200338);
      }
    }
  }

  /// <summary>
  /// Styles are keyed by family, separator and name; FontFaces map a face name to its family.
  /// PageSetups and PrintOptions use master-page and page-layout names, and NumberFormats use
  /// data-style names.
  /// </summary>
  private sealed class LoadState
  {
    public Dictionary<string, StyleRecord> Styles = new Dictionary<string, StyleRecord>();
    public Dictionary<string, string> FontFaces = new Dictionary<string, string>();
    public Dictionary<string, PackageSheetLoader.SheetPageSetup> PageSetups = new Dictionary<string, PackageSheetLoader.SheetPageSetup>();
    public Dictionary<string, ExcelPrintOptions> PrintOptions = new Dictionary<string, ExcelPrintOptions>();
    public Dictionary<string, string> NumberFormats = new Dictionary<string, string>();
  }

  /// <summary>
  /// A picture waiting until its table ends. A null Anchor means it is placed by Extent's position;
  /// otherwise it is placed at Anchor with Extent's size.
  /// </summary>
  private struct PendingPicture
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public MemoryStream Stream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AnchorExtent Extent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ExcelPictureFormat Format;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AnchorCell Anchor;

    public PendingPicture(
      MemoryStream stream,
      AnchorCell anchor,
      AnchorExtent extent,
      ExcelPictureFormat format)
      : this(stream, extent, format)
    {
      this.Anchor = anchor;
    }

    public PendingPicture(MemoryStream stream, AnchorExtent extent, ExcelPictureFormat format)
    {
      this.Stream = stream;
      this.Extent = extent;
      this.Format = format;
      this.Anchor = (AnchorCell) null;
    }
  }
}
