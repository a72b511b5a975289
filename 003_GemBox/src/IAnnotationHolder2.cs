/// <summary>
/// Holds annotations and actions as Value2 values with paired getters and setters, plus a settable
/// Title and an appearance chain.
/// </summary>
internal interface IAnnotationHolder2
{
    Value2 GetAnnotations();
    void SetAnnotations(Value2 annotations);
    Value2 GetActions();
    void SetActions(Value2 actions);
    Deleter Title
    {
        get;
        set;
    }
    NodeChain GetAppearance();
}
