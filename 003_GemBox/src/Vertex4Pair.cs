/// <summary>
/// Mutable pair of Vector4 values that can be accumulated and blended with two weights.
/// </summary>
internal struct Vertex4Pair : System.IEquatable<Vertex4Pair> {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Numerics.Vector4 first;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public System.Numerics.Vector4 second;
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void Add(Vertex4Pair other) {
        // Adds in place, component by component; called on a copy of the struct, it changes only
        // that copy.
        first += other.first;
        second += other.second;
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public System.Numerics.Vector4 Blend(float firstWeight, float secondWeight) {
        // Weighted sum of the two vectors, with the weights not normalized. For example, first
        // (1,0,0,0) and second (0,1,0,0) with weights 0.25 and 0.75 give (0.25,0.75,0,0).
        return (first * firstWeight) + (second * secondWeight);
    }
    public bool Equals(Vertex4Pair other) {
        return first.Equals(other.first) && second.Equals(other.second);
    }
    public override bool Equals(object obj) {
        if (obj is Vertex4Pair) {
            Vertex4Pair other = (Vertex4Pair) obj;
            return Equals(other);
        }
        return false;
    }
    public override int GetHashCode() {
        // Multiplies the first hash by 397 before combining it with XOR, so swapping first and
        // second usually changes the hash.
        return (first.GetHashCode() * 397) ^ second.GetHashCode();
    }
}
