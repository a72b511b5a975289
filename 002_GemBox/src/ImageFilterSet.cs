/// <summary>
/// Builds and holds a full set of setting grids for a width-by-height area, all parsed from the
/// same arguments. The constructor first installs a default for option 'Q' taken from the codec
/// label table. It then creates the grids in an order where later ones receive earlier ones:
/// pattern takes constraints, the bidi rule validator takes pattern, and sampling takes storage and
/// gridState. Most grids get 2 as their third argument. The bidi rule, contrast and brightness get
/// 1.
/// </summary>
internal sealed class ImageFilterSet
{
    public CellTable table;
    public ConstraintGrid constraints;
    public KernelParser kernel;
    public TableSpecParser2 tableSpec2;
    public PatternGrid pattern;
    public BidiRuleBase bidiRule;
    public GridState gridState;
    public FeatureSettingsParser dilate;
    public FeatureSettingsParser erode;
    public FeatureSettingsParser invert;
    public FeatureSettingsParser setting1;
    public FeatureSettingsParser setting2;
    public FeatureSettingsParser setting3;
    public FeatureSettingsParser setting4;
    public SamplingGrid sampling;
    public FeatureSettingsParser contrast;
    public FeatureSettingsParser brightness;
    public BorderGrid borders;
    public TableSpecParser tableSpec;
    /// <summary>
    /// Stored as given; every grid below is built from this same width and height pair.
    /// </summary>
    public int width;
    public int height;

    public ImageFilterSet(int width, int height, ArrayStorage storage, Arguments arguments)
    {
        this.width = width;
        this.height = height;
        table = new CellTable(width, height, 2);
        // Set before any grid is built, so every constructor below sees this default for 'Q'.
        arguments.SetDefault('Q', Arguments.FromLabelTable(CodecBase2.GetLabelTable()));
        constraints = new ConstraintGrid(width, height, 2, arguments);
        kernel = new KernelParser(width, height, 2, arguments);
        tableSpec2 = new TableSpecParser2(width, height, 2, arguments);
        pattern = new PatternGrid(width, height, 2, constraints, arguments);
        gridState = new GridState(width, height, 2, arguments, ResourceStrings.ResolveString(1898374520));
        // Must come after pattern, which it receives.
        bidiRule = new BidiRuleValidator(width, height, 1, pattern, arguments);
        // Each parser gets its own list of allowed values. The dilate and erode lists share their
        // first entry. Invert, the four numbered settings, contrast and brightness all reuse the
        // same two-entry list.
        string[] dilateValues = new string[] { ResourceStrings.ResolveString(1898374515), ResourceStrings.ResolveString(1898374498), ResourceStrings.ResolveString(1898374546) };
        dilate = new FeatureSettingsParser(width, height, 2, ResourceStrings.ResolveString(1898374533), dilateValues, arguments);
        string[] erodeValues = new string[] { ResourceStrings.ResolveString(1898374515), ResourceStrings.ResolveString(1898374581), ResourceStrings.ResolveString(1898373448), ResourceStrings.ResolveString(1898374568) };
        erode = new FeatureSettingsParser(width, height, 2, ResourceStrings.ResolveString(1898374563), erodeValues, arguments);
        string[] toggleValues = new string[] { ResourceStrings.ResolveString(1898396541), ResourceStrings.ResolveString(1898382185) };
        invert = new FeatureSettingsParser(width, height, 2, ResourceStrings.ResolveString(1898374604), toggleValues, arguments);
        setting1 = new FeatureSettingsParser(width, height, 2, ResourceStrings.ResolveString(1898374654), toggleValues, arguments);
        setting2 = new FeatureSettingsParser(width, height, 2, ResourceStrings.ResolveString(1898374636), toggleValues, arguments);
        setting3 = new FeatureSettingsParser(width, height, 2, ResourceStrings.ResolveString(1898355229), toggleValues, arguments);
        setting4 = new FeatureSettingsParser(width, height, 2, ResourceStrings.ResolveString(1898355212), toggleValues, arguments);
        borders = new BorderGrid(width, height, 2, arguments);
        // Must come after gridState, which it receives together with the storage.
        sampling = new SamplingGrid(width, height, 2, storage, gridState, arguments);
        contrast = new FeatureSettingsParser(width, height, 1, ResourceStrings.ResolveString(1898369227), toggleValues, arguments);
        brightness = new FeatureSettingsParser(width, height, 1, ResourceStrings.ResolveString(1898369278), toggleValues, arguments);
    }
}
