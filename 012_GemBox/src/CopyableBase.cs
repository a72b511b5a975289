/// <summary>
/// Base for copyable objects that records whether Initialize has run. Initialize calls the
/// OnInitialize hook first and sets the flag only after it returns, so a hook that throws leaves
/// the object uninitialized. ShallowCopy makes a memberwise clone and resets the clone's flag. It
/// calls OnCloned on the clone only when the source was never initialized. Subclasses must supply
/// Equals and GetHashCode, and AssignTracked and DisposeTracked forward ICopyable fields to
/// ReferenceExtensions.
/// </summary>
internal abstract class CopyableBase : ICopyable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool isInitialized;

    public abstract override bool Equals(object obj);

    public abstract override int GetHashCode();

    protected CopyableBase()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsInitialized() 
    {
        return isInitialized;
    }

    public void Initialize(object state) 
    {
        OnInitialize(state);
        isInitialized = true;
    }

    protected virtual void OnInitialize(object state)
    {
    }

    protected static void AssignTracked<TValue>(ref TValue value, object owner) where TValue : ICopyable 
    {
        ReferenceExtensions.ApplyOwner<TValue>(ref value, owner);
    }

    public CopyableBase ShallowCopy() 
    {
        CopyableBase copy = (CopyableBase)MemberwiseClone();
        // MemberwiseClone copies the flag too, so without this reset a copy of an initialized
        // object would report itself initialized before its own Initialize call.
        copy.isInitialized = false;

        if (!isInitialized)
        {
            copy.OnCloned();
        }

        return copy;
    }

    protected virtual void OnCloned()
    {
    }

    protected static void DisposeTracked<TValue>(ref TValue value) where TValue : ICopyable 
    {
        ReferenceExtensions.EnsureMutable<TValue>(ref value);
    }

    object ICopyable.Copy()
    {
        return ShallowCopy();
    }
}
