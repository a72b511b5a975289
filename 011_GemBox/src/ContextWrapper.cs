internal sealed partial class ContextWrapper : dqs
{
    public ContextWrapper(BreakKind context)
    {
        // Stores the break kind as given; nothing else is set here.
        this.context = context;
    }
}
