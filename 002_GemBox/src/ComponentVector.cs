/// <summary>
/// Immutable value holding a ComponentKind tag and seven float slots. The public constructors take
/// one, three, four, five or seven values and set the matching kind. Each of them passes everything
/// to the private constructor, which zero-fills the slots the caller did not supply. Equality and
/// hashing look at the kind and all seven slots, so two vectors are equal only when they were built
/// with the same kind and the same values.
/// </summary>
internal sealed class ComponentVector : System.IEquatable<ComponentVector> {
    /// <summary>
    /// The kind is what separates vectors whose slots match after zero-filling, such as (1, 2, 3)
    /// built with three values and (1, 2, 3, 0) built with four.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ComponentKind kind;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float component1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float component2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float component3;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float component4;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float component5;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float component6;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float component7;
    public ComponentVector(float first) : this(ComponentKind.One, first, 0, 0, 0, 0, 0, 0) { }
    public ComponentVector(float first, float second, float third) : this(ComponentKind.Three, first, second, third, 0, 0, 0, 0) { }
    public ComponentVector(float first, float second, float third, float fourth) : this(ComponentKind.Four, first, second, third, fourth, 0, 0, 0) { }
    public ComponentVector(float first, float second, float third, float fourth, float fifth) : this(ComponentKind.Five, first, second, third, fourth, fifth, 0, 0) { }
    public ComponentVector(float first, float second, float third, float fourth, float fifth, float sixth, float seventh) : this(ComponentKind.Seven, first, second, third, fourth, fifth, sixth, seventh) { }
    /// <summary>
    /// This is the single place where fields are assigned; each public constructor chains here with
    /// its kind and zeros for the remaining slots.
    /// </summary>
    private ComponentVector(ComponentKind kind, float first, float second, float third, float fourth, float fifth, float sixth, float seventh) {
        this.kind = kind;
        component1 = first;
        component2 = second;
        component3 = third;
        component4 = fourth;
        component5 = fifth;
        component6 = sixth;
        component7 = seventh;
    }
    public ComponentKind GetKind() => kind;
    public float GetComponent1() => component1;
    public float GetComponent2() => component2;
    public float GetComponent3() => component3;
    public float GetComponent4() => component4;
    public float GetComponent5() => component5;
    public float GetComponent6() => component6;
    public float GetComponent7() => component7;
    /// <summary>
    /// Reference equality short-circuits first, and because &amp;&amp; binds tighter than ||, a
    /// null other yields false. Components are compared with float.Equals, under which NaN equals
    /// NaN, unlike the == operator.
    /// </summary>
    public bool Equals(ComponentVector other) => (object)this == other || other != null && GetKind() == other.GetKind() && GetComponent1().Equals(other.GetComponent1()) && GetComponent2().Equals(other.GetComponent2()) && GetComponent3().Equals(other.GetComponent3()) && GetComponent4().Equals(other.GetComponent4()) && GetComponent5().Equals(other.GetComponent5()) && GetComponent6().Equals(other.GetComponent6()) && GetComponent7().Equals(other.GetComponent7());
    public override bool Equals(object obj) => Equals(obj as ComponentVector);
    /// <summary>
    /// Combines the kind with each slot's hash, so vectors that Equals finds equal over the same
    /// eight values hash alike.
    /// </summary>
    public override int GetHashCode() => System.HashCode.Combine(GetKind(), GetComponent1().GetHashCode(), GetComponent2().GetHashCode(), GetComponent3().GetHashCode(), GetComponent4().GetHashCode(), GetComponent5().GetHashCode(), GetComponent6().GetHashCode(), GetComponent7().GetHashCode());
}
