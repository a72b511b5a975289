/*
 * Simplifies a PostScript calculator procedure ahead of time: literal operands collect on an
 * operand stack, and each operator whose inputs are all known is computed at once, with its result
 * pushed back. An operator that cannot be computed is written to an output list after the operands
 * pending before it. ActionDispatcher calls the visitor methods node by node while position
 * follows the node being handled, so fallbacks can re-emit it. Nested procedures are simplified
 * recursively, and if and ifelse with a known condition splice the chosen branch into the current
 * walk.
 */
using System.Collections.Generic;
using GemBox.Pdf.Functions;

internal sealed class PostScriptFunctionEvaluator
   : PostScriptVisitor
{
   /// <summary>
   /// The node list being walked. DispatchBranch swaps it for a branch's items and then restores
   /// it, so fallbacks index into whichever list is being dispatched.
   /// </summary>
   private IList<PostScriptNode> nodes;
   /// <summary>
   /// Given to the operand stack on every literal push and to Copy. Nested procedures get this
   /// value plus the number of operands pending where they appear.
   /// </summary>
   private readonly int depth;
   /// <summary>
   /// Index of the node being handled. Each handler adds one at its end, so nodes[position] is the
   /// current operator and position - 1 and position - 2 are the nodes just before it.
   /// </summary>
   private int position;
   /// <summary>
   /// Set once any operator is folded, a branch is resolved or a nested procedure reports a change.
   /// EvaluateProcedure builds a new node only when this is set.
   /// </summary>
   private bool changed;

   /// <summary>
   /// The rewritten sequence: operators that could not be computed, each preceded by the operands
   /// that were pending when it was reached.
   /// </summary>
   private readonly List<PostScriptNode> output = new List<PostScriptNode>();

   /// <summary>
   /// Operands known at this point of the walk. Folded results go back onto it so later operators
   /// can consume them.
   /// </summary>
   private readonly PdfPostScriptCalculatorOperandStack stack = new PdfPostScriptCalculatorOperandStack();

   /// <summary>
   /// Private, so evaluators are created only by EvaluateProcedure, one per procedure or nested
   /// procedure.
   /// </summary>
   private PostScriptFunctionEvaluator(IList<PostScriptNode> nodes, int depth)
   {
      this.nodes = nodes;
      this.depth = depth;
   }

   /// <summary>
   /// Walks a branch with its own nodes and position, so fallbacks write back the branch's
   /// operators and the outer position is left where it was.
   /// </summary>
   private void DispatchBranch(PostScriptNode procedure)
   {
      var savedNodes = this.nodes;
      int savedPosition = this.position;
      this.nodes = procedure.GetItems();
      this.position = 0;
      // The branch runs on this same stack and output, so values it leaves and operators it cannot
      // fold join the enclosing sequence as if written inline.
      ActionDispatcher.Dispatch(this.nodes, this);
      // Restoring matters because the branch's handlers advanced position; the calling if or
      // ifelse handler then steps the restored position past itself.
      this.nodes = savedNodes;
      this.position = savedPosition;
   }

   /// <summary>
   /// Returns a rewritten procedure node, or node itself when nothing could be folded, and changed
   /// tells the caller which. Example: the items 2 3 add fold to one result on the stack, which is
   /// moved into output, giving a procedure that holds only that result.
   /// </summary>
   public static PostScriptNode EvaluateProcedure(PostScriptNode node, int depth, out bool changed)
   {
      IList<PostScriptNode> nodes = node.GetItems();
      var evaluator = new PostScriptFunctionEvaluator(nodes, depth);
      // ActionDispatcher hands each node to the matching visitor method, starting from an empty
      // stack for every procedure.
      ActionDispatcher.Dispatch(nodes, evaluator);

      // The assignment both sets the out parameter and picks the path; when nothing changed, the
      // output gathered during the walk is discarded.
      if (changed = evaluator.changed)
      {
         // Operands still pending at the end were never consumed by an operator, so they become
         // the procedure's trailing values.
         evaluator.stack.Move(evaluator.output);
         return new PostScriptNode(evaluator.output);
      }

      return node;
   }

   public void Unknown(PostScriptNode node)
   {
      // An operator this class does not fold: pending operands are moved out first so they stay in
      // front of it.
      this.stack.Move(this.output);
      this.output.Add(node);
      this.position++;
   }

   public void Number(PostScriptNode node)
   {
      // Literals only stack up; pushing them alone does not set changed.
      this.stack.Push(node.GetOperand(), this.depth);
      this.position++;
   }

   public void Expression(PostScriptNode node)
   {
      // The nested procedure is simplified first, with a depth that counts the operands already
      // pending here. It is then kept on the stack as an expression so if and ifelse can pop it.
      this.stack.PushExpression(EvaluateProcedure(node, this.depth + this.stack.Count, out var changed));
      if (changed)
         this.changed = true;

      this.position++;
   }

   public void add()
   {
      // Folding needs both inputs known. The arguments are evaluated left to right, so the
      // calculator receives the top operand first: 2 5 add calls add(5, 2).
      if (this.stack.Count >= 2)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.add(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber),
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         // Too few known inputs: pending operands go out first, then this operator node, leaving
         // the work for run time.
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void sub()
   {
      if (this.stack.Count >= 2)
      {
         // For 3 1 sub the call is sub(1, 3): the top operand comes first.
         this.stack.PushUnsafe(PdfPostScriptCalculator.sub(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber),
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void mul()
   {
      if (this.stack.Count >= 2)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.mul(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber),
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void div()
   {
      if (this.stack.Count >= 2)
      {
         // div takes the plain values and the result is wrapped as a Number, so even two integer
         // inputs give a real result.
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.div(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value,
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void idiv()
   {
      if (this.stack.Count >= 2)
      {
         // idiv requires both operands to be integers and reads their IntegerValue, wrapping the
         // result as an Integer; 7 2 idiv becomes idiv(2, 7).
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Integer(PdfPostScriptCalculator.idiv(
            this.stack.Pop().VerifyType(OperandTypes.Integer).IntegerValue,
            this.stack.Pop().VerifyType(OperandTypes.Integer).IntegerValue)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void mod()
   {
      if (this.stack.Count >= 2)
      {
         // The same integer-only rule as idiv; 7 3 mod reaches the calculator as mod(3, 7).
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Integer(PdfPostScriptCalculator.mod(
            this.stack.Pop().VerifyType(OperandTypes.Integer).IntegerValue,
            this.stack.Pop().VerifyType(OperandTypes.Integer).IntegerValue)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void neg()
   {
      if (this.stack.Count >= 1)
      {
         // One known value is enough here. Unlike sqrt and the trigonometric operators, the
         // operand object itself is passed rather than its Value.
         this.stack.PushUnsafe(PdfPostScriptCalculator.neg(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void abs()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.abs(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void ceiling()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.ceiling(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void floor()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.floor(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void round()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.round(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void truncate()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.truncate(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void sqrt()
   {
      if (this.stack.Count >= 1)
      {
         // sqrt, sin, cos, ln and log pass the raw Value and wrap the result as a Number, so an
         // integer input gives a real result.
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.sqrt(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void sin()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.sin(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void cos()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.cos(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void atan()
   {
      if (this.stack.Count >= 2)
      {
         // atan and exp take two operands with the top popped first, so 1 0 atan becomes atan(0,
         // 1).
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.atan(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value,
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void exp()
   {
      if (this.stack.Count >= 2)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.exp(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value,
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void ln()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.ln(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void log()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Number(PdfPostScriptCalculator.log(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber).Value)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void cvi()
   {
      if (this.stack.Count >= 1)
      {
         // cvi and cvr hand the whole operand to the calculator and push back the operand it
         // returns.
         this.stack.PushUnsafe(PdfPostScriptCalculator.cvi(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void cvr()
   {
      if (this.stack.Count >= 1)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.cvr(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void eq()
   {
      if (this.stack.Count >= 2)
      {
         // eq and ne skip VerifyType, so operands of any type reach the calculator unchecked.
         this.stack.PushUnsafe(PdfPostScriptCalculator.eq(
            this.stack.Pop(), this.stack.Pop()));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void ne()
   {
      if (this.stack.Count >= 2)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.ne(
            this.stack.Pop(), this.stack.Pop()));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void gt()
   {
      if (this.stack.Count >= 2)
      {
         // Ordering comparisons accept only integers or numbers; 1 2 lt calls lt(2, 1).
         this.stack.PushUnsafe(PdfPostScriptCalculator.gt(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber),
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void ge()
   {
      if (this.stack.Count >= 2)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.ge(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber),
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void lt()
   {
      if (this.stack.Count >= 2)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.lt(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber),
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void le()
   {
      if (this.stack.Count >= 2)
      {
         this.stack.PushUnsafe(PdfPostScriptCalculator.le(
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber),
            this.stack.Pop().VerifyType(OperandTypes.IntegerOrNumber)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void and()
   {
      if (this.stack.Count >= 2)
      {
         // The first popped operand fixes the type, and the second is verified as that same type,
         // so a boolean cannot be paired with an integer.
         var first = this.stack.Pop().VerifyType(OperandTypes.BooleanOrInteger);
         this.stack.PushUnsafe(PdfPostScriptCalculator.and(
            first, this.stack.Pop().VerifyType(first.OperandType)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void or()
   {
      if (this.stack.Count >= 2)
      {
         var first = this.stack.Pop().VerifyType(OperandTypes.BooleanOrInteger);
         this.stack.PushUnsafe(PdfPostScriptCalculator.or(
            first, this.stack.Pop().VerifyType(first.OperandType)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void xor()
   {
      if (this.stack.Count >= 2)
      {
         var first = this.stack.Pop().VerifyType(OperandTypes.BooleanOrInteger);
         this.stack.PushUnsafe(PdfPostScriptCalculator.xor(
            first, this.stack.Pop().VerifyType(first.OperandType)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void not()
   {
      if (this.stack.Count >= 1)
      {
         // not accepts a boolean or an integer.
         this.stack.PushUnsafe(PdfPostScriptCalculator.not(
            this.stack.Pop().VerifyType(OperandTypes.BooleanOrInteger)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void bitshift()
   {
      if (this.stack.Count >= 2)
      {
         // Both operands must be integers, and the top is popped first, so 1 3 bitshift becomes
         // bitshift(3, 1).
         this.stack.PushUnsafe(PdfPostScriptCalculatorOperand.Integer(PdfPostScriptCalculator.bitshift(
            this.stack.Pop().VerifyType(OperandTypes.Integer).IntegerValue,
            this.stack.Pop().VerifyType(OperandTypes.Integer).IntegerValue)));
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void @true()
   {
      // Boolean literals are pushed like numbers and, like them, do not set changed.
      this.stack.Push(PdfPostScriptCalculatorOperand.True, this.depth);
      this.position++;
   }

   public void @false()
   {
      this.stack.Push(PdfPostScriptCalculatorOperand.False, this.depth);
      this.position++;
   }

   public void @if()
   {
      // The procedure is popped before the condition is checked, so it is off the stack on both
      // paths; the fallback writes it back explicitly.
      var procedure = this.stack.PopExpression();
      if (this.stack.Count >= 1)
      {
         // The condition is popped as a boolean; when it is true, the procedure's items run inline
         // through DispatchBranch.
         if (this.stack.PopBoolean())
            DispatchBranch(procedure);

         // This is set for both outcomes, because even a false condition removes the procedure and
         // the if from the result.
         this.changed = true;
      }
      else
      {
         // Condition unknown: pending operands, then the procedure, then the if are emitted so the
         // test still runs later.
         this.stack.Move(this.output);
         this.output.Add(procedure);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void ifelse()
   {
      // The procedures come off in reverse order: the else procedure is on top, so it is popped
      // before the then procedure.
      var elseProcedure = this.stack.PopExpression();
      var thenProcedure = this.stack.PopExpression();

      if (this.stack.Count >= 1)
      {
         if (this.stack.PopBoolean())
            DispatchBranch(thenProcedure);
         else
            DispatchBranch(elseProcedure);

         this.changed = true;
      }
      else
      {
         // The fallback restores source order: then procedure, else procedure, then ifelse.
         this.stack.Move(this.output);
         this.output.Add(thenProcedure);
         this.output.Add(elseProcedure);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void pop()
   {
      if (this.stack.Count >= 1)
      {
         // Dropping a known operand removes both that operand and the pop from the result.
         this.stack.Pop();
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void exch()
   {
      if (this.stack.Count >= 2)
      {
         // Swaps the two known top operands instead of emitting exch.
         this.stack.Exchange();
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void dup()
   {
      if (this.stack.Count >= 2)
      {
         this.stack.Duplicate();
         this.changed = true;
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void copy()
   {
      if (this.stack.Count >= 1)
      {
         // n is taken off the stack before its range is checked.
         var n = this.stack.PopInteger();
         // Example: 1 2 2 copy pops 2, finds two operands left and calls Copy(2, depth).
         if (this.stack.Count >= n)
         {
            this.stack.Copy(n, this.depth);
            this.changed = true;
         }
         else
         {
            // n is already popped, so the node just before copy is re-emitted in its place.
            // Example: 1 2 3 copy moves 1 2 out, then emits 3 and copy.
            this.stack.Move(this.output);
            this.output.Add(this.nodes[this.position - 1]);
            this.output.Add(this.nodes[this.position]);
         }
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void index()
   {
      if (this.stack.Count >= 1)
      {
         var n = this.stack.PopInteger();
         // n itself was popped, and n + 1 values must remain below it, so 5 0 index needs one
         // remaining value.
         if (this.stack.Count >= n + 1)
         {
            this.stack.Index(n);
            this.changed = true;
         }
         else
         {
            // As with copy, the preceding node stands in for the popped n.
            this.stack.Move(this.output);
            this.output.Add(this.nodes[this.position - 1]);
            this.output.Add(this.nodes[this.position]);
         }
      }
      else
      {
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }

   public void roll()
   {
      if (this.stack.Count >= 2)
      {
         // j is on top and popped first, then n, so a b c 3 1 roll gives n = 3 and j = 1 and calls
         // Roll(1, 3).
         var j = this.stack.PopInteger();
         var n = this.stack.PopInteger();
         if (this.stack.Count >= n)
         {
            this.stack.Roll(j, n);
            this.changed = true;
         }
         else
         {
            // Both popped values are replaced by the two nodes before roll, followed by roll
            // itself.
            this.stack.Move(this.output);
            this.output.Add(this.nodes[this.position - 2]);
            this.output.Add(this.nodes[this.position - 1]);
            this.output.Add(this.nodes[this.position]);
         }
      }
      else
      {
         // With fewer than two known values nothing was popped, so only roll is emitted.
         this.stack.Move(this.output);
         this.output.Add(this.nodes[this.position]);
      }

      this.position++;
   }
}
