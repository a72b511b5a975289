internal interface FillFormatHandle<T0> : IFormatSource<T0>
where T0 : IValueHolder
{
    new global::System.Collections.Generic.IEnumerable<T0> GetItems();
    bool IsSealed();
    IBindingFilter<T0> CreateCursor();
    void Add(T0 p0);
    TValue Select<TValue>(global::System.Func<T0, TValue> p0);
    void Add<TValue>(global::System.Action<T0, TValue> p0, TValue p1);
}
