internal partial class WrappedObject : ObjectBase
{
    /// <summary>
    /// Runs once before the type is first used, registering a factory so dictionaries can be
    /// wrapped as WrappedObject.
    /// </summary>
    static WrappedObject()
    {
        ObjectSource.Register(PdfObjectFactory.ForDictionary<WrappedObject>(dictionary => new WrappedObject(dictionary)));
    }

    private protected WrappedObject(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        // Setting Owner links the dictionary back to this wrapper.
        this.dictionary.Owner = this;
    }

    internal sealed override ObjectSource Source
    {
        get { return this.dictionary; }
    }

    internal sealed override PdfDictionary GetDocumentObject()
    {
        return this.dictionary;
    }
}
