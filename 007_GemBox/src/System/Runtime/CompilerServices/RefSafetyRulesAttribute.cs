/*
 * Module-level attribute recording one integer version; at most one per module, not inherited.
 */
namespace System.Runtime.CompilerServices
{
    [System.AttributeUsage(System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed partial class RefSafetyRulesAttribute : System.Attribute
    {
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
