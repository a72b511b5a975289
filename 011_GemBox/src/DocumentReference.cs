/// <summary>
/// Ties one document component's host entity, project, resource, selection item and region together
/// and keeps their names in step: Rename writes one name into each part, and the Name setter stores
/// a caption in the host headers. Clone copies each part for a deep copy, remapping them by index
/// into a target workbook when both workbooks are given, or rebuilds from name, caption and kind
/// for a shallow one.
/// </summary>
sealed class DocumentReference
{
    ConfigFile.Item selection = null!;
    readonly MimeEntity host;
    readonly jdx project;
    readonly IWritableItem resource;
    readonly ConfigFile.Region context;
    hur? designer = null;

    internal DocumentReference(MimeEntity host, jdx project, IWritableItem resource, ConfigFile.Item selection, ConfigFile.Region context)
    {
        this.host = host;
        this.project = project;
        this.resource = resource;
        // SetSelection reads the project, so project must already be assigned; context is resolved
        // afterwards from the project's name when the caller passes null.
        SetSelection(selection);
        this.context = context ?? ConfigFile.Region.Named(project.bywd().tjo());
    }

    /// <summary>
    /// The default parts are built with name everywhere, then Rename pushes it through again and
    /// Name stores caption, which also runs the setter's resets.
    /// </summary>
    internal DocumentReference(string name, string caption, ComponentKind kind) : this(MimeEntity.CreateDefault(), jdx.bywx(), new IWritableItem(name, name), ConfigFile.Item.Create(kind, name), ConfigFile.Region.Named(name)) { Rename(name); Name = caption; }

    public MimeEntity GetHost() => host;
    public jdx GetProject() => project;
    public IWritableItem GetResource() => resource;
    public ConfigFile.Region GetContext() => context;
    public hur? Designer2 { get => designer; set => designer = value; }
    public ConfigFile.Item GetSelection() => selection;
    /// <summary>
    /// Kind value 0 writes 0x21 to the project and any other kind writes 0x22.
    /// </summary>
    public void SetSelection(ConfigFile.Item value) { selection = value; GetProject().bywr().__n592ff25a8c100359db146ec6((ushort)(value.GetKind() == 0 ? 0x21 : 0x22)); }
    /// <summary>
    /// The name is read from the project only; Rename is what keeps the other parts matching it.
    /// </summary>
    public string GetName() => GetProject().bywd().tjo();
    public void Rename(string name) { GetProject().bywd().tjp(name); GetProject().cfyw.attd(name); GetProject().bywh().bqmw(name); GetProject().bywh().bqmy(name); GetHost().GetHeaders().aatv(name); GetResource().bdcf(name); GetResource().bdch(name); GetSelection().SetName(name); GetContext().SetName(name); }
    /// <summary>
    /// The setter calls pyb(0) on the project, empties the revision's byte data and sets beee to 0
    /// before storing the caption; the getter reads the same header field.
    /// </summary>
    public string Name { get => GetHost().GetHeaders().cffc; set { GetProject().bywl().pyb(0); GetHost().GetRevision().beeg(System.Array.Empty<byte>()); GetHost().GetRevision().beee(0); GetHost().GetHeaders().cffc = value; } }
    public ComponentKind GetKind() => GetSelection().GetKind();
    public void SetKind(ComponentKind kind) => SetSelection(ConfigFile.Item.Create(kind, GetName()));
    public DocumentReference Clone(bool deep, Workbook? sourceWorkbook, Workbook? targetWorkbook)
    {
        DocumentReference copy;
        if (deep)
        {
            if (sourceWorkbook == null || targetWorkbook == null)
                copy = new(GetHost().Clone(), GetProject().__nf21c58efe01c5c85484fb365(), GetResource().__nf21c58efe01c5c85484fb365(), GetSelection().Clone(), GetContext()?.Copy());
            else
            {
                try
                {
                    ViewContext sourceContext = sourceWorkbook.alcs();
                    ViewContext targetContext = targetWorkbook.alcs();
                    IWritableItem targetResource = targetContext.GetTheme().aiyb()[sourceContext.GetTheme().aiyb().IndexOf(GetResource())];
                    // Each part is found by its index in the source workbook's collection and
                    // taken from the same index in the target's; any exception here falls back to
                    // independent copies.
                    ConfigFile.Item targetSelection = targetContext.GetOptions().GetSections()[sourceContext.GetOptions().GetSections().IndexOf(GetSelection())];
                    ConfigFile.Region targetRegion = targetContext.GetOptions().GetRegions()[sourceContext.GetOptions().GetRegions().IndexOf(GetContext())];
                    jdx targetProject = targetWorkbook.alcu().pib().awnr()[sourceWorkbook.alcu().pib().awnr().IndexOf(GetProject())];
                    copy = new(GetHost().Clone(), targetProject, targetResource, targetSelection, targetRegion);
                }
                catch { copy = new(GetHost().Clone(), GetProject().__nf21c58efe01c5c85484fb365(), GetResource().__nf21c58efe01c5c85484fb365(), GetSelection().Clone(), GetContext()?.Copy()); }
            }
        }
        else
        {
            // A shallow copy gets fresh parts from the name constructor and takes only the aaup()
            // result of this reference's headers.
            copy = new(GetName(), Name, GetKind());
            copy.GetHost().SetHeaders(GetHost().GetHeaders().aaup());
        }
        // Designer components also copy their designer object, so Designer2 must be set on the
        // source before cloning.
        if (GetKind() == ComponentKind.Designer)
            copy.Designer2 = (hur)Designer2!.__nf21c58efe01c5c85484fb365();
        return copy;
    }
}
