/*
 * Deep-clone contract, taking a plain object context or a typed CloneContext.
 */
using GemBox.Presentation;

internal interface IDeepCloneable
{
    IDeepCloneable DeepClone(object context);
    void CopyTo(IDeepCloneable clone, CloneContext context);
}
