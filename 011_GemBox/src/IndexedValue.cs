internal readonly struct IndexedValue<T0> {

    private readonly int index;
    private readonly T0 value;

    internal IndexedValue(int a, T0 b) {
        index = a;
        value = b;
    }

    
    public int GetIndex() {
        
        return index;
    }

    public T0 GetValue() {
        
        return value;
    }
}
