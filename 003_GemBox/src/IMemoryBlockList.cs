
/// <summary>
/// GetTotalLength returns long because the summed length of all blocks can exceed int.MaxValue even
/// when every block fits in a Memory&lt;T0&gt;.
/// </summary>
internal interface IMemoryBlockList<T0> : System.Collections.Generic.IReadOnlyList<System.Memory<T0>>, System.Collections.Generic.IEnumerable<System.Memory<T0>>, System.Collections.IEnumerable, System.Collections.Generic.IReadOnlyCollection<System.Memory<T0>>
     where T0 : struct {
    
    int GetRowCount();
    
    long GetTotalLength();
    
    bool IsEmpty();
    
    erv<T0> GetSequence();
}
