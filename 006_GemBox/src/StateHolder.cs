internal sealed class StateHolder : ComponentBase, IHandlerProvider
{
    public Handler handler;

    public CallbackTarget target;

    /// <summary>
    /// Starts false until SetEnabled is called.
    /// </summary>
    public bool enabled;

    public StateHolder()
    {
        // The handler is bound to this instance and must exist before the next step, which reads
        // it back through GetHandler.
        handler = new Handler(this);

        atnm((IHandlerOwner)GetHandler());
    }

    public Handler GetHandler()
    {
        return handler;
    }

    public CallbackTarget GetTarget()
    {
        return target;
    }

    public void SetTarget(CallbackTarget a)
    {
        target = a;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool a)
    {
        enabled = a;
    }
}
