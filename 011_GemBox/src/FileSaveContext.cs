internal sealed partial class FileSaveContext : PartHandler
{
    public PartContent Document
    {
        get
        {
            return document;
        }
        private set
        {
            document = value;
        }
    }

    public void SaveAsFile(LayerDocument layer)
    {
        // The new content is marked with the file relationship kind before it is stored and
        // written.
        PartContent content = new PartContent();
        content.SetKind(RelationshipKind.File);
        Document = content;
        Write(layer);
    }

    public void SaveAs(LayerDocument layer)
    {
        Document = new PartContent();
        // Reads into a fresh content, discarding whatever Document held before.
        Read(layer, Document, StringLookup.Get(-1326222120));
    }

    public void SaveWithFallback(LayerDocument layer)
    {
        Document = new PartContent();
        // When the read fails, SaveAsFile replaces Document with a new file-kind content and
        // writes it.
        if (!TryRead(layer, Document, StringLookup.Get(-1326222120)))
        {
            SaveAsFile(layer);
        }
    }

    public override void SaveDocument(LayerDocument layer)
    {
        // Writing is skipped when no document content has been created.
        if (Document != null)
        {
            Write(layer, Document, StringLookup.Get(-1326222120));
        }
    }
}
