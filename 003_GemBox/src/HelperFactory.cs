/// <summary>
/// Declares two abstract members: one reports a System.Type, the other turns an
/// ObjectCollectionBase into an IPackageSource.
/// </summary>
internal abstract class HelperFactory {

    public abstract System.Type GetNativeType();
    public abstract IPackageSource ConvertValue(ObjectCollectionBase source);
}
