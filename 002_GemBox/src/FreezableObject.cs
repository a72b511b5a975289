/*
 * Object that stays mutable until SetValue runs FreezeMutableFields, where subclasses call
 * FreezeField on owned fields, and then marks it frozen. CreateClone makes a shallow copy that is
 * always unfrozen. Only when the source is not frozen does the copy run CloneMutableFields, where
 * subclasses call ResetField. A clone of a frozen object therefore shares those fields through the
 * shallow copy.
 */
using System.Diagnostics;

internal abstract class FreezableObject : FormatDataOwner {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isFrozen;

    protected FreezableObject() {
    }

    /// <summary>
    /// Returns the frozen flag, which becomes true after SetValue.
    /// </summary>
    public bool HasChanges() => isFrozen;

    public abstract override bool Equals(object obj);

    public abstract override int GetHashCode();

    public void SetValue(object root) {
        FreezeMutableFields(root);
        // The flag is set after the hook, so FreezeMutableFields still runs on an unfrozen object.
        isFrozen = true;
    }

    protected virtual void FreezeMutableFields(object root) { }

    protected static void FreezeField<TValue>(ref TValue value, object root) where TValue : FormatDataOwner =>
        PdfObjectExtensions2.ResolveInPlace(ref value, root);

    public FreezableObject CreateClone() {
        FreezableObject result = (FreezableObject)MemberwiseClone();

        result.isFrozen = false;

        if (!isFrozen)
            result.CloneMutableFields();

        return result;
    }

    protected virtual void CloneMutableFields() { }

    protected static void ResetField<TValue>(ref TValue value) where TValue : FormatDataOwner =>
        PdfObjectExtensions2.CloneInPlace(ref value);

    /// <summary>
    /// Reading the value through the interface yields a fresh unfrozen clone, not this instance.
    /// </summary>
    object FormatDataOwner.GetValue() => CreateClone();
}
