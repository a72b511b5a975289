/// <summary>
/// PDF action whose static constructor registers a factory that builds instances from a dictionary;
/// CreateSource parses the action type from ActionName.
/// </summary>
internal sealed class DeferredRegistration : PdfActionBase
{
    static DeferredRegistration()
    {
        IContentSource2.Register(TypeFactory.Create<DeferredRegistration>(dictionary => new DeferredRegistration(dictionary)));
    }

    private DeferredRegistration(PdfDictionary dictionary) : base(dictionary)
    {
    }

    public override ActionType CreateSource()
    {
        return PdfActionBase.ParseActionType(ActionName);
    }
}
