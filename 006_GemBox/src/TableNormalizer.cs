/*
 * Rearranges the children of a table element so structure elements sit in the containers the walk
 * expects and stray content is inserted into target. ProcessChildren walks a snapshot of each
 * child list under a section state and routes elements by name to handlers, each of which calls
 * EnsureParent to leave the element, hand it to a container found or created on demand, or lift it
 * past an ancestor. The fields state and current are shared by all calls; state is saved and
 * restored around nested walks.
 */
#nullable disable

using System;
using System.Collections.Generic;

internal sealed class TableNormalizer
{
    private readonly ConfigNode table;
    /// <summary>
    /// Either the table's parent, with insertIndex at the table's own position so inserted nodes
    /// land before it, or the given row, with insertIndex at its end; when null, AddNode inserts
    /// nothing.
    /// </summary>
    private readonly ConfigNode target;
    /// <summary>
    /// Advances with each insertion so inserted nodes keep their original order.
    /// </summary>
    private int insertIndex;
    private TableSection state;
    /// <summary>
    /// Last container a resolver returned, reused while its name matches what the next resolver
    /// needs, so consecutive misplaced elements share one container.
    /// </summary>
    private ConfigNode current;

    public TableNormalizer(ConfigNode tableElem)
    {
        this.table = tableElem;
        this.target = tableElem.GetParent() as ConfigNode;
        if (this.target != null)
            this.insertIndex = this.target.GetChildren().IndexOf(tableElem);
    }

    public TableNormalizer(ConfigNode tableElem, ConfigNode rowElem)
    {
        this.table = tableElem;
        this.target = rowElem;
        if (this.target != null)
            this.insertIndex = rowElem.GetChildren().Count;
    }

    private static readonly string[] TableSiblingNames = { ResourceStrings.GetString(-1865410443) };
    private static readonly string[] ColumnGroupSiblingNames = { ResourceStrings.GetString(-1865341227) };
    private static readonly string[] BodySiblingNames = { ResourceStrings.GetString(-1865341215), ResourceStrings.GetString(-1865341250), ResourceStrings.GetString(-1865341278) };
    private static readonly string[] RowSiblingNames = { ResourceStrings.GetString(-1865400074) };

    /// <summary>
    /// Nodes whose parent is an element go into collection, which ProcessChildren hands to cvzg on
    /// that parent's child list once its loop ends.
    /// </summary>
    private void AddNode(DomNode xNode, ICollection<DomNode> collection)
    {
        if (xNode.GetParent() is ConfigNode)
            collection.Add(xNode);

        if (this.target != null)
        {
            int count = this.target.GetChildren().Count;
            // Text headed for the end of target is given to ColorNames.chss instead of being
            // inserted.
            if (xNode.GetNodeType() == NodeKind.Text && this.insertIndex >= count)
                ColorNames.chss(this.target, (TextStringObject)xNode);
            else
                this.target.GetChildren().Insert(this.insertIndex, xNode);
            // Measured by child count, so a call that adds nothing leaves the index alone: with 3
            // children and insertIndex 1, an insert gives 4 children and index 2.
            this.insertIndex += this.target.GetChildren().Count - count;
        }
    }

    /// <summary>
    /// Climbs through element ancestors to the first whose name is in nextSiblingTagNames, or that
    /// carries the TableSiblingNames name, and hands xElem to chsr just after the branch it came
    /// from; with no match nothing changes. The first test runs first, so with TableSiblingNames
    /// the second branch never runs.
    /// </summary>
    private void MoveAfterAncestor(ConfigNode xElem, string[] nextSiblingTagNames)
    {
        ConfigNode parent = null, child = xElem;
        while ((parent = child.GetParent() as ConfigNode) != null)
        {
            if (Array.IndexOf(nextSiblingTagNames, parent.GetName()) >= 0)
            {
                ColorNames.chsr(xElem, parent, parent.GetChildren().IndexOf(child) + 1);
                break;
            }
            else if (parent.GetName() == ResourceStrings.GetString(-1865410443))
            {
                ColorNames.chsr(xElem, parent, parent.GetChildren().IndexOf(child) + 1);

                // The placed element is then reprocessed in the Table section with a fresh set,
                // and the previous state is restored.
                var oldState = this.state;
                this.state = TableSection.Table;
                this.ProcessElement(xElem, new HashSet<DomNode>());
                this.state = oldState;

                break;
            }

            child = parent;
        }
    }

    /// <summary>
    /// Maps a required section to the ancestor names it may be lifted after; EnsureParent only asks
    /// for Table, ColumnGroup, Body or Row, and other values throw.
    /// </summary>
    private static string[] GetSiblingNames(TableSection state)
        => state switch
        {
            TableSection.Table => TableSiblingNames,
            TableSection.ColumnGroup => ColumnGroupSiblingNames,
            TableSection.Body => BodySiblingNames,
            TableSection.Row => RowSiblingNames,
            _ => throw new NotSupportedException(),
        };

    /// <summary>
    /// Three outcomes: already in the required section, nothing moves; inside an unrecognized
    /// element, it is lifted by MoveAfterAncestor; otherwise chsr receives it with the resolver's
    /// container, which may be created on the spot.
    /// </summary>
    private void EnsureParent(ConfigNode xElem, TableSection state, CellResolver parentSelector)
    {
        if (this.state == state)
            return;

        if (this.state == TableSection.Invalid)
            this.MoveAfterAncestor(xElem, GetSiblingNames(state));
        else
            ColorNames.chsr(xElem, parentSelector());
    }

    private void ProcessTable(ConfigNode xElem)
    {
        this.EnsureParent(xElem, TableSection.Table, delegate
        {
            if (this.current?.GetName() == ResourceStrings.GetString(-1865410443))
                return this.current;

            return this.current = this.table;
        });
    }

    private void ProcessColumnGroup(ConfigNode xElem)
    {
        // The column group must sit directly in the table; its children are then walked as
        // ColumnGroup so columns stay inside it.
        this.EnsureParent(xElem, TableSection.Table, this.GetTableForColumnGroup);
        this.ProcessChildren(xElem, TableSection.ColumnGroup);
    }

    private void ProcessColumn(ConfigNode xElem)
    {
        this.EnsureParent(xElem, TableSection.ColumnGroup, this.GetOrCreateColumnGroup);
        this.ProcessChildren(xElem, TableSection.Column);
    }

    private void ProcessBody(ConfigNode xElem)
    {
        this.EnsureParent(xElem, TableSection.Table, this.GetTableForBody);
        this.ProcessChildren(xElem, TableSection.Body);
    }

    private void ProcessRow(ConfigNode xElem)
    {
        this.EnsureParent(xElem, TableSection.Body, this.GetOrCreateBody);
        this.ProcessChildren(xElem, TableSection.Row);
    }

    private void ProcessCell(ConfigNode xElem)
    {
        this.EnsureParent(xElem, TableSection.Row, this.GetOrCreateRow);
    }

    private void ProcessOther(ConfigNode xElem, ICollection<DomNode> collection)
    {
        // Children are walked as Invalid, so text directly inside stays put and structure elements
        // inside are lifted out; the element itself goes to AddNode only when met inside a table
        // section, while one nested in another unrecognized element travels with that ancestor.
        bool addToCol = this.state != TableSection.Invalid;
        this.ProcessChildren(xElem, TableSection.Invalid);

        if (addToCol)
            this.AddNode(xElem, collection);
    }

    /// <summary>
    /// Exact name comparison: three names go to ProcessBody, two to ProcessCell, and any other name
    /// is treated as foreign content.
    /// </summary>
    private void ProcessElement(ConfigNode xElem, ICollection<DomNode> collection)
    {
        string name = xElem.GetName();

        if (name == ResourceStrings.GetString(-1865341364)) { this.ProcessTable(xElem); return; }
        if (name == ResourceStrings.GetString(-1865341227)) { this.ProcessColumnGroup(xElem); return; }
        if (name == ResourceStrings.GetString(-1865408138)) { this.ProcessColumn(xElem); return; }
        if (name == ResourceStrings.GetString(-1865341250)
            || name == ResourceStrings.GetString(-1865341215)
            || name == ResourceStrings.GetString(-1865341278)) { this.ProcessBody(xElem); return; }
        if (name == ResourceStrings.GetString(-1865400074)) { this.ProcessRow(xElem); return; }
        if (name == ResourceStrings.GetString(-1865288775)
            || name == ResourceStrings.GetString(-1865341011)) { this.ProcessCell(xElem); return; }

        this.ProcessOther(xElem, collection);
    }

    /// <summary>
    /// The snapshot lets handlers insert, move and remove nodes in the live list without disturbing
    /// this loop.
    /// </summary>
    private void ProcessChildren(ConfigNode xElem, TableSection state)
    {
        if (xElem.GetChildren() == null)
            return;

        var oldState = this.state;
        this.state = state;

        var nodes = new DomNode[xElem.GetChildren().Count];
        xElem.GetChildren().CopyTo(nodes, 0);
        var collection = new HashSet<DomNode>();

        foreach (var node in nodes)
        {
            switch (node.GetNodeType())
            {
                case NodeKind.Comment:
                    break;

                case NodeKind.Element:
                    this.ProcessElement((ConfigNode)node, collection);
                    break;

                case NodeKind.Text:
                    // Text stays in place in the Caption and Invalid sections and goes to AddNode
                    // elsewhere, such as between rows.
                    switch (state)
                    {
                        case TableSection.Caption:
                        case TableSection.Invalid:
                            break;
                        default:
                            this.AddNode(node, collection);
                            break;
                    }

                    break;

                default:
                    xElem.GetChildren().Remove(node);
                    break;
            }
        }

        xElem.GetChildren().cvzg(collection);

        this.state = oldState;
    }

    /// <summary>
    /// The walk starts at the table's own children in the Table section; on the first call current
    /// is null.
    /// </summary>
    public void Normalize()
        => this.ProcessChildren(this.table, TableSection.Table);

    private ConfigNode GetTableForColumnGroup()
    {
        if (this.current?.GetName() == ResourceStrings.GetString(-1865410443))
            return this.current;

        return this.current = this.table;
    }

    private ConfigNode GetOrCreateColumnGroup()
    {
        if (this.current?.GetName() == ResourceStrings.GetString(-1865341227))
            return this.current;

        var columnGroupElem = new ConfigNode(ResourceStrings.GetString(-1865341227), Array.Empty<DomNode>());
        this.table.GetChildren().Add(columnGroupElem);
        return this.current = columnGroupElem;
    }

    private ConfigNode GetTableForBody()
    {
        if (this.current?.GetName() == ResourceStrings.GetString(-1865410443))
            return this.current;

        return this.current = this.table;
    }

    private ConfigNode GetOrCreateBody()
    {
        if (this.current?.GetName() == ResourceStrings.GetString(-1865341215))
            return this.current;

        // A new body goes one past the index bsqh reports for children named with the column-group
        // name or the second entry of BodySiblingNames.
        var bodyElem = new ConfigNode(ResourceStrings.GetString(-1865341215), Array.Empty<DomNode>());
        var names = new[] { ResourceStrings.GetString(-1865341250), ResourceStrings.GetString(-1865341227) };
        int index = ItemHelper.bsqh<DomNode>(this.table.GetChildren(), node => node is ConfigNode elem &&
            StringExtensions.cviw<string>(names, elem.GetName())) + 1;
        this.table.GetChildren().Insert(index, bodyElem);
        return this.current = bodyElem;
    }

    private ConfigNode GetOrCreateRow()
    {
        if (this.current?.GetName() == ResourceStrings.GetString(-1865400074))
            return this.current;

        var rowElem = new ConfigNode(ResourceStrings.GetString(-1865400074), Array.Empty<DomNode>());
        // Under a current body the row is appended there; otherwise it is wrapped in a new body
        // placed by the GetOrCreateBody rule, and current becomes the row itself.
        if (this.current?.GetName() == ResourceStrings.GetString(-1865341215))
        {
            this.current.GetChildren().Add(rowElem);
        }
        else
        {
            var names = new[] { ResourceStrings.GetString(-1865341250), ResourceStrings.GetString(-1865341227) };
            int index = ItemHelper.bsqh<DomNode>(this.table.GetChildren(), node => node is ConfigNode elem &&
                StringExtensions.cviw<string>(names, elem.GetName())) + 1;

            this.table.GetChildren().Insert(index, new ConfigNode(ResourceStrings.GetString(-1865341215), new DomNode[] { rowElem }));
        }
        return this.current = rowElem;
    }

    #region Nested types

    private delegate ConfigNode CellResolver();

    private enum TableSection
    {
        Table,
        Caption,
        ColumnGroup,
        Column,
        Body,
        Row,
        Cell,
        Invalid
    }
    #endregion
}
