/*
 * Lists two application kinds with fixed integer values, zero and one.
 */
namespace Contracts.Data.Auth
{
    public enum ApplicationTypes
    {
        JavaScript = 0,
        NativeConfidential = 1
    }
}
