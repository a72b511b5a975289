/// <summary>
/// Holds a chart source, a brush scope and a canvas cache that are set only in the constructor and
/// can afterwards only be read through getters.
/// </summary>
sealed class EvaluationBinding : Operation
{
    private readonly Brush _scope;
    private readonly Canvas _cache;
    private readonly Chart2 _source;
    public EvaluationBinding(Chart2 source, Brush scope, Canvas cache)
    {
        _cache = cache;
        _scope = scope;
        _source = source;
    }

    public Brush GetScope()
    {
        return _scope;
    }

    public Canvas GetCache()
    {
        return _cache;
    }

    public Chart2 GetSource()
    {
        return _source;
    }
}
