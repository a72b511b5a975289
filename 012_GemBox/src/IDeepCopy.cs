/// <summary>
/// Covariant holder of a reference-type value; out T lets IDeepCopy&lt;Derived&gt; be used as
/// IDeepCopy&lt;Base&gt;.
/// </summary>
internal interface IDeepCopy<out T> where T : class
{
    T GetValue();
}
