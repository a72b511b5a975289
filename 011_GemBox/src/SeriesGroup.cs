/*
 * Wraps a series expression as the first item of a node collection labelled by a group name.
 * Inputs and outputs are those of that first series. Whether the group is read-only, and whether
 * visiting children also passes each output's data with the inputs to SetOperations.bswh, depends
 * on the name matching entries from StringTable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class SeriesGroup : NodeCollection, IExpression, INode, IEnumerable<INode>, IEnumerable {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string groupName;

    public SeriesGroup(IExpression series, string groupName) {
        // The series must also be an INode, or the cast throws InvalidCastException. It becomes
        // item 0, which GetFirstSeries reads.
        GetItems().Add((INode)series);
        this.groupName = groupName;
    }

    public IExpression GetFirstSeries() {
        return (IExpression)this[0];
    }

    public string GetGroupName() {
        return groupName;
    }

    [SpecialName]
    public override bool IsReadOnly() {
        string name = GetGroupName();
        // True only when the name matches one of two StringTable entries. The first of them is
        // also checked in VisitChildren.
        return name == StringTable.bvwc(-1060750686) || name == StringTable.bvwc(-1060750662);
    }

    [SpecialName]
    public HashSet<INode> GetInputs() =>
        GetFirstSeries().GetInputs();

    [SpecialName]
    public HashSet<INode> GetOutputs() =>
        GetFirstSeries().GetOutputs();

    public override void VisitChildren() {
        base.VisitChildren();

        string name = GetGroupName();
        // Runs after the base visit, and only for two names. The call receives each output's
        // __nec989a51958d9da69adab9e5 value together with the group's inputs.
        if (name == StringTable.bvwc(-1060750686) || name == StringTable.bvwc(-1060721954)) {
            foreach (var node in GetOutputs()) {
                SetOperations.bswh(node.__nec989a51958d9da69adab9e5(),
                    GetInputs());
            }
        }
    }

    public override INode CreateNode() {
        // The copy carries only a node created from the first series, under the same group name.
        return new SeriesGroup((IExpression)GetFirstSeries()
            .CreateNode(),
            GetGroupName());
    }
}
