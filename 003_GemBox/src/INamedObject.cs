
internal interface INamedObject : IDocumentObject
{
    string GetName();

    void SetName(string name);
}
