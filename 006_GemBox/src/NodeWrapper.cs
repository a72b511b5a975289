/*
 * Binds ElementWrapper to a SectionBreak with a ShapeContext and adds no members.
 */
#pragma warning disable 1591

internal sealed class NodeWrapper : ElementWrapper<SectionBreak, ShapeContext>
{
    #region Constructors

    public NodeWrapper(SectionBreak section) : base(section)
    {
    }

    #endregion
}
