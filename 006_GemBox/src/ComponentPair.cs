/// <summary>
/// Abstract base that pairs a T0 container with a T1 sized element and exposes both through typed
/// getters and through the sealed PrimaryValue and SecondaryValue overrides of DrawOptions2. The
/// one-argument constructor creates a fresh T1 through the new() constraint, and the setters are
/// private, so only the constructors assign the pair.
/// </summary>
internal abstract class ComponentPair<T0, T1>
    : DrawOptions2
    where T0 : ContainerNode where T1 : SizedElementBase, new()
{
    #region Constructors
    protected ComponentPair( T0 geometry) : this(geometry, new T1())
    {
    }

    protected ComponentPair( T0 geometry,  T1 anchor)
    {
        SetPrimary(geometry);
        SetSecondary(anchor);
    }
    #endregion

    #region Public properties

    public T0 GetPrimary() => primary;

    private void SetPrimary( T0 value)
    {
        primary = value;
    }

    public T1 GetSecondary() => secondary;

    private void SetSecondary( T1 value)
    {
        secondary = value;
    }

    #endregion

    #region Explicit interface implementations

    [System.Runtime.CompilerServices.SpecialName]
    protected sealed override ContainerNode PrimaryValue() =>
        GetPrimary();
    [System.Runtime.CompilerServices.SpecialName]
    protected sealed override SizedElementBase SecondaryValue() => GetSecondary();
    #endregion

    #region Private fields and backing-fields
    private
        T0 primary;
    private
        T1 secondary;
    #endregion
}
