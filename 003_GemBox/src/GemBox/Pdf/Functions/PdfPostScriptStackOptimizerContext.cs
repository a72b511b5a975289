/*
 * Folds constant parts of a PostScript calculator program on its list of operations instead of on
 * a value stack. The Operations stack holds PdfPostScriptCalculatorOperation entries. Each folding
 * operator method pops the top entry together with the one or two entries below it. If the lower
 * entries are literal true, false or Number entries, the method replaces all of them with whatever
 * its fold computes. Otherwise it pushes them back unchanged. If and Ifelse work the same way with
 * a constant condition: they splice in the operations of the chosen procedure. Number, Expression,
 * True, False, Copy, Index, Roll, Unknown and the input and output hooks leave Operations
 * untouched.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Functions
{
    internal sealed class PdfPostScriptStackOptimizerContext : IPdfPostScriptContext
    {
        private const double RadianCoefficient = Math.PI / 180;

        public PdfPostScriptData Data { get; }

        /// <summary>
        /// Nothing in this class fills this stack. Folds only rewrite entries at its top, so the
        /// most recent entries are the only ones they can merge.
        /// </summary>
        public Stack<PdfPostScriptCalculatorOperation> Operations { get; private set; }

        public PdfPostScriptStackOptimizerContext(PdfPostScriptData data)
        {
            this.Data = data;
            this.Operations = new Stack<PdfPostScriptCalculatorOperation>();
        }

        #region Construct constant operation

        /// <summary>
        /// Drops count entries from the top. Stack&lt;T&gt;.Pop throws InvalidOperationException if
        /// fewer entries remain.
        /// </summary>
        private void RemoveOperations(int count)
        {
            for (int i = 0; i < count; i++)
            {
                this.Operations.Pop();
            }
        }

        /// <summary>
        /// None-typed entries, such as the default that PopOperation returns from an empty stack,
        /// are not pushed. Restoring popped entries therefore never adds placeholders.
        /// </summary>
        private void PushOperation(PdfPostScriptCalculatorOperation operation)
        {
            if (operation.Type == PdfPostScriptCalculatorOperationType.None)
                return;

            this.Operations.Push(operation);
        }

        private void PushOperation(PdfPostScriptStackValue value)
        {
            // A default stack value adds nothing. Any other value becomes a literal entry through
            // GetOperation.
            if (value == default)
                return;

            var operation = this.GetOperation(value);
            this.Operations.Push(operation);
        }

        private PdfPostScriptCalculatorOperation PopOperation()
        {
            // An empty stack gives a None-typed default instead of throwing. A fold near the
            // bottom then fails TryGetValue and restores whatever it took.
            if (this.Operations.Count == 0)
                return default;

            return this.Operations.Pop();
        }

        /// <summary>
        /// Pairs a stack value with a constant-or-variable flag. ToString shows the flag as a word
        /// followed by the value.
        /// </summary>
        private struct StackValue
        {
            public PdfPostScriptStackValue Value;
            public bool IsConstant;

            public StackValue(PdfPostScriptStackValue value, bool isConstant)
            {
                this.Value = value;
                this.IsConstant = isConstant;
            }

            public override string ToString()
            {
                string constant = this.IsConstant ? "constant" : "variable";
                return $"{constant} {this.Value}";
            }
        }

        #endregion

        #region Stack operations

        private static bool TryGetValue(PdfPostScriptCalculatorOperation operation, out PdfPostScriptStackValue result)
        {
            // Only true, false and Number entries count as constants. Any other operator, or a
            // None entry, makes the fold give up.
            if (operation.Type == PdfPostScriptCalculatorOperationType.None)
            {
                result = default;
                return false;
            }

            switch (operation.Operator)
            {
                case PdfPostScriptCalculatorOperator.@true:
                    result = true;
                    return true;
                case PdfPostScriptCalculatorOperator.@false:
                    result = false;
                    return true;
                case PdfPostScriptCalculatorOperator.Number:
                    var doubleValue = operation.Number;
                    var integerValue = (int)doubleValue;
                    // Numbers are typed by the same rule as on the executing stack: 4.0 becomes
                    // the integer 4 and 4.5 stays real. Type-sensitive folds such as the casts
                    // therefore see the same types that a run would.
                    if (doubleValue == integerValue)
                        result = integerValue;
                    else
                        result = doubleValue;
                    return true;
                default:
                    result = default;
                    return false;
            }
        }

        #endregion

        #region Construct operation

        private PdfPostScriptCalculatorOperation GetOperation(PdfPostScriptStackValue value)
        {
            switch (value.Type)
            {
                // None gives the default entry, which the PushOperation overload that takes an
                // operation skips.
                case PdfPostScriptStackDataType.None:
                    return default;
                case PdfPostScriptStackDataType.Boolean:
                    // A boolean becomes a true or false operator entry. An integer or real becomes
                    // a Number entry that carries the value.
                    return new PdfPostScriptCalculatorOperation(value.Boolean ? PdfPostScriptCalculatorOperator.@true : PdfPostScriptCalculatorOperator.@false);
                case PdfPostScriptStackDataType.Integer:
                    return new PdfPostScriptCalculatorOperation(value.Integer);
                case PdfPostScriptStackDataType.Real:
                    return new PdfPostScriptCalculatorOperation(value.Real);
                default:
                    // Any other value type is rejected with ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        private void OptimizeOne(Action<PdfPostScriptStackValue> operationAction)
        {
            // The top entry comes off first, then the one below it. Only the lower entry has to be
            // a constant.
            var operand = this.PopOperation();
            var operator1 = this.PopOperation();

            // On success, the top entry and the constant are both consumed and the action decides
            // what goes back. On failure, both are pushed back in their original order.
            if (TryGetValue(operator1, out var value1))
            {
                operationAction(value1);
            }
            else
            {
                this.PushOperation(operator1);
                this.PushOperation(operand);
            }
        }

        private void OptimizeOne(Func<PdfPostScriptStackValue, PdfPostScriptStackValue> operationFunc)
        {
            // Wraps a value function so that its result is pushed back as a single literal entry.
            this.OptimizeOne((value) =>
            {
                var result = operationFunc(value);
                this.PushOperation(result);
            });
        }

        private void OptimizeTwo(Action<PdfPostScriptStackValue, PdfPostScriptStackValue> operationAction)
        {
            // Three entries come off: the top, then the second operand, then the first. For Number
            // 2 and Number 3 with the add entry on top, both lower entries are constants. All
            // three are then replaced by one Number entry holding the result of 2 + 3.
            var operand = this.PopOperation();
            var operator2 = this.PopOperation();
            var operator1 = this.PopOperation();

            if (TryGetValue(operator1, out var value1) && TryGetValue(operator2, out var value2))
            {
                operationAction(value1, value2);
            }
            else
            {
                // The entries are restored from the bottom up so the list reads as it did before.
                // Placeholders from an empty stack are skipped.
                this.PushOperation(operator1);
                this.PushOperation(operator2);
                this.PushOperation(operand);
            }
        }

        private void OptimizeTwo(Func<PdfPostScriptStackValue, PdfPostScriptStackValue, PdfPostScriptStackValue> operationFunc)
        {
            this.OptimizeTwo((a, b) =>
            {
                var result = operationFunc(a, b);
                this.PushOperation(result);
            });
        }

        #endregion

        #region PdfPostScriptCalculatorFunction

        public void LoadInputs()
        {
        }

        public void SaveToOutputs()
        {
        }

        #endregion

        #region IPdfPostScriptContext

        public void Unknown()
        {
        }

        public void Number(double value)
        {
        }

        public void Expression(Action<IPdfPostScriptContext>[] actions)
        {
        }

        #endregion

        #region Arithmetic operators

        public void Add()
        {
            this.OptimizeTwo((a, b) => a + b);
        }

        public void Sub()
        {
            this.OptimizeTwo((a, b) => a - b);
        }

        public void Mul()
        {
            this.OptimizeTwo((a, b) => a * b);
        }

        public void Div()
        {
            this.OptimizeTwo((a, b) => a / b);
        }

        public void Idiv()
        {
            // Both values are cast to int before dividing, so 7 and 2 fold to 3.
            this.OptimizeTwo((a, b) => (int)a / (int)b);
        }

        public void Mod()
        {
            this.OptimizeTwo((a, b) => a % b);
        }

        public void Neg()
        {
            this.OptimizeOne((a) => -a);
        }

        public void Abs()
        {
            this.OptimizeOne((a) => a.Abs());
        }

        public void Ceiling()
        {
            // The rounding folds produce ints, so they become integer Number entries.
            this.OptimizeOne((a) => (int)Math.Ceiling((double)a));
        }

        public void Floor()
        {
            this.OptimizeOne((a) => (int)Math.Floor((double)a));
        }

        public void Round()
        {
            this.OptimizeOne((a) => (int)Math.Round((double)a));
        }

        public void Truncate()
        {
            this.OptimizeOne((a) => (int)Math.Truncate((double)a));
        }

        public void Sqrt()
        {
            this.OptimizeOne((a) => Math.Sqrt((double)a));
        }

        public void Sin()
        {
            // The operand is in degrees, as at run time: 30 folds to about 0.5.
            this.OptimizeOne((a) => Math.Sin((double)a * RadianCoefficient));
        }

        public void Cos()
        {
            this.OptimizeOne((a) => Math.Cos((double)a * RadianCoefficient));
        }

        public void Atan()
        {
            this.OptimizeTwo((a, b) =>
            {
                var angle = Math.Atan2((double)a, (double)b) / RadianCoefficient;
                // Negative angles wrap into the range from 0 up to 360. The pair 0 and -1 folds to
                // 180, and the pair -1 and 0 folds to 270.
                if (angle < 0)
                    angle += 360;
                return angle;
            });
        }

        public void Exp()
        {
            this.OptimizeTwo((a, b) => Math.Pow((double)a, (double)b));
        }

        public void Ln()
        {
            this.OptimizeOne((a) => Math.Log((double)a));
        }

        public void Log()
        {
            this.OptimizeOne((a) => Math.Log10((double)a));
        }

        public void Cvi()
        {
            this.OptimizeOne((a) => (int)a);
        }

        public void Cvr()
        {
            this.OptimizeOne((a) => (double)a);
        }

        #endregion

        #region Relational, boolean, and bitwise operators

        public void Eq()
        {
            // Both sides are compared as doubles, so the integer 1 and the real 1.0 are equal. The
            // boolean result folds into a true or false entry.
            this.OptimizeTwo((a, b) => (double)a == (double)b);
        }

        public void Ne()
        {
            this.OptimizeTwo((a, b) => (double)a != (double)b);
        }

        public void Gt()
        {
            this.OptimizeTwo((a, b) => (double)a > (double)b);
        }

        public void Ge()
        {
            this.OptimizeTwo((a, b) => (double)a >= (double)b);
        }

        public void Lt()
        {
            this.OptimizeTwo((a, b) => (double)a < (double)b);
        }

        public void Le()
        {
            this.OptimizeTwo((a, b) => (double)a <= (double)b);
        }

        public void And()
        {
            // Uses the & operator of the stack values. Or, Xor and Not likewise use the values'
            // own operators.
            this.OptimizeTwo((a, b) => a & b);
        }

        public void Or()
        {
            this.OptimizeTwo((a, b) => a | b);
        }

        public void Xor()
        {
            this.OptimizeTwo((a, b) => a ^ b);
        }

        public void Not()
        {
            this.OptimizeOne((a) => !a);
        }

        public void Bitshift()
        {
            this.OptimizeTwo((a, b) =>
            {
                int intIntA = (int)a;
                int intB = (int)b;

                // A zero count returns the value unchanged. A negative count shifts right and a
                // positive one shifts left, so 1 and 3 fold to 8, and 16 and -2 fold to 4.
                if (intB == 0)
                {
                    return intIntA;
                }

                if (intB < 0)
                {
                    return intIntA >> -intB;
                }

                return intIntA << intB;
            });
        }

        #endregion

        #region Conditional operators

        public void True()
        {
        }

        public void False()
        {
        }

        public void If(Action<IPdfPostScriptContext> _)
        {
            // Pops three entries: the top one (procedure), then ifop, then the condition beneath
            // them.
            var procedure = this.PopOperation();
            var ifop = this.PopOperation();
            var condition = this.PopOperation();

            // A constant condition removes all three entries. If it is true, the operations of
            // ifop's Expression are pushed in the order it yields them; if it is false, nothing
            // replaces the three entries.
            if (TryGetValue(condition, out var value))
            {
                var condValue = (bool)value;

                if (condValue)
                {
                    foreach (var operation in ifop.Expression)
                    {
                        this.Operations.Push(operation);
                    }
                }
            }
            else
            {
                // A condition that is not constant puts all three entries back unchanged.
                this.PushOperation(condition);
                this.PushOperation(ifop);
                this.PushOperation(procedure);
            }
        }

        public void Ifelse(Action<IPdfPostScriptContext> _, Action<IPdfPostScriptContext> __)
        {
            // Four entries come off: procedure2 on top, then procedure1, then ifop, then the
            // condition.
            var procedure2 = this.PopOperation();
            var procedure1 = this.PopOperation();
            var ifop = this.PopOperation();
            var condition = this.PopOperation();

            if (TryGetValue(condition, out var value))
            {
                var condValue = (bool)value;
                // A true condition splices in ifop's operations and a false one splices in
                // procedure1's. procedure2 is not pushed back in either case.
                var resultProcedure = condValue ? ifop : procedure1;

                foreach (var operation in resultProcedure.Expression)
                {
                    this.Operations.Push(operation);
                }
            }
            else
            {
                // Otherwise all four entries go back in their original order.
                this.PushOperation(condition);
                this.PushOperation(ifop);
                this.PushOperation(procedure1);
                this.PushOperation(procedure2);
            }
        }

        #endregion

        #region Stack operators

        public void Pop()
        {
            // Pushes nothing itself; the operator and literal that OptimizeOne already took off
            // are simply dropped.
            this.OptimizeOne((_) => { });
        }

        public void Exch()
        {
            // Only constants are swapped. With 1 and 2 below the top entry, they come back as 2
            // then 1, and the top entry is not pushed back.
            this.OptimizeTwo((a, b) =>
            {
                this.PushOperation(b);
                this.PushOperation(a);
            });
        }

        public void Dup()
        {
            // A constant below the top entry is pushed twice, and the two copies replace both it
            // and the top entry.
            this.OptimizeOne((a) =>
            {
                this.PushOperation(a);
                this.PushOperation(a);
            });
        }

        /// <summary>
        /// Copy, Index and Roll do no folding, so the entries stay as they are.
        /// </summary>
        public void Copy()
        {
        }

        public void Index()
        {
        }

        public void Roll()
        {
        }

        #endregion

    }
}
