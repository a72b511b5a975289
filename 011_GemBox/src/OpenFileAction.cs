internal sealed partial class OpenFileAction : PdfDictionaryBase {
    /// <summary>
    /// Defines the file-path entry and registers a factory with ObjectSource, so stored
    /// dictionaries of this kind can be wrapped in OpenFileAction.
    /// </summary>
    static OpenFileAction()
    {
        FilePathEntry = new VersionedName(StringTable.bvwc(-1060730242), (PdfObjectType) 80, 0x1AE, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<OpenFileAction>(storage => new OpenFileAction(storage)));
    }

    private OpenFileAction(PdfDictionary storage) : base(storage) {
    }

    /// <summary>
    /// Create wraps fresh storage and then runs ConfigureAction to write the action type; the
    /// private constructor alone does not do this.
    /// </summary>
    internal static OpenFileAction Create()
    {
        OpenFileAction action = new OpenFileAction(PdfDictionaryBase.CreateStorage());
        action.ConfigureAction();
        return action;
    }

    internal override void ConfigureAction()
    {
        SetContent(LinkActionType.OpenFile);
    }

    public override LinkActionType GetActionType()
    {
        return LinkActionType.OpenFile;
    }

    public string GetFilePath()
    {
        return FileSpecification.azvo(bpcx.biky(FilePathEntry));
    }

    /// <summary>
    /// Stores the path through a FileSpecification; GetFilePath reads it back through
    /// FileSpecification.azvo.
    /// </summary>
    public void SetFilePath(string path)
    {
        bpcx.bikz(FilePathEntry, FileSpecification.Create(path).GetStorage().blgy(false));
    }
}
