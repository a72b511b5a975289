/*
 * Holds a report node's items, child collection, attributes, name and hint. The constructor
 * creates the root OwnedItemCollection from this node and the given length, and no public member
 * replaces it afterwards. ToString concatenates the string form of every item in the root, in
 * order.
 */
using System.Collections.Generic;
using System.Text;

#nullable disable
internal sealed class ReportNode
{
  private OwnedItemCollection root;
  private NodeCollection<SectionLayoutEngine> children;
  private ICollection<KeyValuePair<string, object>> attributes;
  private string name;
  private string hint;

  public ReportNode(int length)
  {
    this.SetRoot(new OwnedItemCollection(this, length));
  }

  public OwnedItemCollection GetRoot() => this.root;

  private void SetRoot(OwnedItemCollection value) => this.root = value;

  public NodeCollection<SectionLayoutEngine> GetChildren() => this.children;

  public void SetChildren(NodeCollection<SectionLayoutEngine> value) => this.children = value;

  public ICollection<KeyValuePair<string, object>> Attributes
  {
    get => attributes;
    set => attributes = value;
  }

  public string GetName() => this.name;

  public void SetName(string value) => this.name = value;

  public string GetHint() => this.hint;

  public void SetHint(string value) => this.hint = value;

  public override string ToString()
  {
    var t = new StringBuilder();
    foreach (OwnedItem item in this.GetRoot())
    {
      // Append(object) adds each item's ToString result with no separator.
      t.Append((object) item);
    }
    return t.ToString();
  }
}
