using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal abstract class CurveSetBase : IEquatable<CurveSetBase> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CurveKind identity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FixedDataKind kind;
    protected CurveSetBase(CurveKind identity)
        : this(identity, FixedDataKind.Unknown) {
    }
    protected CurveSetBase(CurveKind identity, FixedDataKind kind) {
        this.identity = identity;
        this.SetKind(kind);
    }
    public CurveKind GetIdentity() {
        return this.identity;
    }
    public FixedDataKind GetKind() {
        return this.kind;
    }
    public void SetKind(FixedDataKind value) {
        this.kind = value;
    }
    /// <summary>
    /// Equality and hash use only identity. Kind is mutable, so changing it never moves an instance
    /// in a hash set.
    /// </summary>
    public override bool Equals(object obj) {
        CurveSetBase other = obj as CurveSetBase;
        return other != null && this.Equals(other);
    }
    public virtual bool Equals(CurveSetBase other) {
        if (other == null) {
            return false;
        }
        if (object.ReferenceEquals(this, other)) {
            return true;
        }
        return this.GetIdentity() == other.GetIdentity();
    }
    public override int GetHashCode() {
        return this.GetIdentity().GetHashCode();
    }
}
