/*
 * Declares a library-local ICloneable in the GemBox namespace, separate from System.ICloneable.
 */
namespace GemBox
{
    internal interface ICloneable
    {
        object Clone();
    }
}
