/*
 * Holds two integer constants visible within the assembly.
 */
namespace GemBox.Licensing
{
    internal class Verification
    {
        internal const int FactorA = 47;
        internal const int FactorB = 59;
    }
}
