/// <summary>
/// Builds layout nodes whose orientation follows the owner's horizontal flag: the root list holds
/// only that mode, and each populated element adds a group with the mode plus a Rect taking the
/// element's offset twice and two zeros; Reset keeps no state.
/// </summary>
internal sealed class LayoutBuilder : NodeBuilder<IOwner, Group, IContext> {
  public LayoutBuilder() {
  }

  [System.Runtime.CompilerServices.SpecialName]
  public override NodeList CreateRoot() {
    NodeList list = new NodeList();
    list.Add(GetOwner().IsHorizontal() ? LayoutMode.Horizontal : LayoutMode.Vertical);

    return list;
  }

  public override void Populate(IElement element, IContext context) {
    Group group = new Group(GetOwner());
    group.GetNodes().Add(GetOwner().IsHorizontal() ? LayoutMode.Horizontal : LayoutMode.Vertical);

    group.GetNodes().Add(new Rect(element.GetOffset(), element.GetOffset(), 0, 0));
    AddGroup(group);
  }

  public override void Reset() {
  }
}
