/// <summary>
/// Abstract tree node that holds a payload, target expression, source scope, enabled flag, metadata
/// and owner behind plain getter/setter pairs. Each instance gets fresh metadata on construction,
/// and presence depends only on whether a target is set. All visitor and query dispatch is sealed
/// here, so every subclass is handled through the same visitor calls with the record itself passed
/// in.
/// </summary>
internal abstract class RecordBase : Node
{
    private object payload;
    private Expression target;
    private Scope source;
    private bool enabled;
    private Metadata context;
    private Owner owner;

    private protected RecordBase()
    {
        // SetContext is used rather than a field initializer; context stays non-null until a
        // caller passes null.
        SetContext(new Metadata());
    }

    public object GetPayload()
    {
        return payload;
    }

    public void SetPayload(object value)
    {
        payload = value;
    }

    public Expression GetTarget()
    {
        return target;
    }

    public void SetTarget(Expression value)
    {
        target = value;
    }

    public Scope GetSource()
    {
        return source;
    }

    public void SetSource(Scope value)
    {
        source = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public Metadata GetContext()
    {
        return context;
    }

    public void SetContext(Metadata value)
    {
        context = value;
    }

    public Owner GetOwner()
    {
        return owner;
    }

    public void SetOwner(Owner value)
    {
        owner = value;
    }

    public bool HasTarget()
    {
        return GetTarget() != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public sealed override bool IsPresent()
        => HasTarget();

    public sealed override Visitor.ato Accept(Visitor visitor)
        => visitor.rce(this);

    public sealed override void Emit(Visitor visitor, Writer writer)
        => visitor.rce(writer, this);

    public sealed override double Measure(Visitor visitor)
        => visitor.rch(this);

    public sealed override bool Match(IQueryVisitor visitor)
        => visitor.auqo(this);
}
