/// <summary>
/// Base for objects that can be locked with Freeze and copied back into a mutable state. Freeze
/// runs the FreezeMutableFields hook before setting the flag, so overrides still see the object
/// unfrozen. CreateMutableCopy makes a shallow MemberwiseClone with the flag cleared. It calls
/// CloneMutableFields only when the source is not frozen, so copies of a frozen object share its
/// field references.
/// </summary>
internal abstract class Freezable : goa
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool frozen;

    /// <summary>
    /// Subclasses must define equality and hashing themselves.
    /// </summary>
    public abstract override bool Equals(object obj);

    public abstract override int GetHashCode();

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFrozen()
    {
        return this.frozen;
    }

    public void Freeze(object context)
    {
        this.FreezeMutableFields(context);
        this.frozen = true;
    }

    protected virtual void FreezeMutableFields(object context)
    {
    }

    protected static void AssignField<TValue>(ref TValue field, object context) where TValue : goa
    {
        dje_zGPSYWLUUB9BKCER2K4M3UAYEFTJA_ejd.csqa(ref field, context);
    }

    public Freezable CreateMutableCopy()
    {
        Freezable copy = (Freezable)this.MemberwiseClone();
        copy.frozen = false;
        if (!this.frozen)
        {
            copy.CloneMutableFields();
        }

        return copy;
    }

    protected virtual void CloneMutableFields()
    {
    }

    protected static void UnshareField<TValue>(ref TValue field) where TValue : goa
    {
        dje_zGPSYWLUUB9BKCER2K4M3UAYEFTJA_ejd.csqb(ref field);
    }

    object goa.__nd877e7753c94ce28df2d920c()
    {
        return this.CreateMutableCopy();
    }
}
