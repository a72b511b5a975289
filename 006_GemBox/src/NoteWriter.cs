/// <summary>
/// Imports notes of one type from a named part. The constructor registers the part's blocks, and
/// CreateNote imports an element's content into a new note. FinishImport, run through FlushNotes
/// once finalized, files every block not flagged as used under the footnote list or the other list.
/// </summary>
internal sealed class NoteWriter : ContentImporter {
    readonly GemBox.Document.NoteType noteType;
    public NoteWriter(DocumentPartLoader loader, GemBox.Document.NoteType noteType, string partName) : base(loader, int.MaxValue) {
        this.noteType = noteType;
        this.source.AppendRelatedParts(ResourceStrings.GetString(-1864990614) + partName, this.GetBlocks());
    }
    protected override void FinishImport() {
        var registry = (ResourceRegistry)this.source.GetDocumentModel().cjzm();
        foreach (FontKey4 key in this.GetBlocks()) {
            // A block counts as unused when its resolved name is missing from the feature flags or
            // is flagged false.
            if (!this.GetFeatureFlags().TryGetValue(DocumentPartLoader.ResolvePartName(key), out var used) || !used) {
                if (this.noteType == GemBox.Document.NoteType.Footnote)
                    registry.AddFirstItem(key);
                else
                    registry.AddSecondItem(key);
            }
        }
    }
    public GemBox.Document.Note CreateNote(dje_z6SXQFYRFH7FV8Z24VZE7YGMFUVMQ_ejd element) {
        var note = new GemBox.Document.Note(this.source.GetDocumentModel(), this.noteType, false);
        note.czed = element[ResourceStrings.GetString(-1865214328)];
        var buffer = this.GetBlockBuffer();
        // buvh gets the note's block collection before the import, and buvi runs after the
        // builder's utk, so these calls bracket the import.
        buffer.buvh(note.Blocks);
        this.ImportContent(element, null, ResourceStrings.GetString(-1865404500), static child => true);
        this.GetBuilder().utk();
        buffer.buvi();
        return note;
    }
    public void FlushNotes() {
        if (this.IsFinalized())
            this.FinishImport();
    }
}
