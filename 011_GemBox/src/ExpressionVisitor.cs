/// <summary>
/// For each visited node, emits a new builder holding a Strict or Loose marker from the settings
/// plus one binary node; CreateHeader returns that marker on its own.
/// </summary>
internal sealed class ExpressionVisitor : VisitorBase<SyntaxInput, NodeBuilder, VisitContext>
{
   public ExpressionVisitor()
   {
   }

   public override NodeList CreateHeader()
   {
      NodeList header = new NodeList();
      header.Add(GetSettings().IsStrict ? NodeKind.Strict : NodeKind.Loose);
      return header;
   }

   public override void VisitNode(Node node, VisitContext context)
   {
      NodeBuilder builder = new NodeBuilder(GetSettings());
      builder.GetNodes().Add(GetSettings().IsStrict ? NodeKind.Strict : NodeKind.Loose);
      // Both operands come from two separate Clone calls on the visited node, and both operator
      // slots are None.
      builder.GetNodes().Add(new BinaryNode(node.Clone(), node.Clone(), OperatorKind.None, OperatorKind.None));
      Emit(builder);
   }

   public override void Reset()
   {
   }
}
