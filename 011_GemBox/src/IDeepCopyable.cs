/*
 * Clones an object for a new owner, or copies state from a source within a CloneContext.
 */
using GemBox.Presentation;

internal interface IDeepCopyable
{
	IDeepCopyable Clone(object owner);

	void CopyFrom(IDeepCopyable source, CloneContext context);
}
