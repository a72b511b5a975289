/*
 * Runs a PDF PostScript calculator function against a value stack. LoadInputs rents a stack from
 * PdfPostScriptStackProvider and pushes the inputs. Each operator method then pops its operands
 * off that shared stack and pushes its result. Expression, If and Ifelse hand this same context to
 * nested procedures, so those work on the same stack. SaveToOutputs pops the results into the
 * outputs array and gives the stack back. LoadInputs has to run before any operator, because the
 * stack field is null until then; SaveToOutputs clears it again whenever it writes outputs.
 */
using System;

namespace GemBox.Pdf.Functions
{
    internal sealed class PdfPostScriptStackExecutorContext : IPdfPostScriptContext
    {
        /// <summary>
        /// Converts degrees to radians. Sin and Cos multiply by it because their operands are in
        /// degrees, and Atan divides by it to return degrees.
        /// </summary>
        private const double RadianCoefficient = Math.PI / 180;

        private readonly double[] inputs, outputs;
        private readonly int maxStackSize;
        /// <summary>
        /// LoadInputs rents this for each run and SaveToOutputs returns it. Every operator method
        /// reads and writes through it.
        /// </summary>
        private PdfPostScriptStack stack;

        public PdfPostScriptData Data { get; }

        /// <summary>
        /// The arrays are stored as given, not copied. LoadInputs reads the first Data.InputCount
        /// entries and SaveToOutputs writes the first Data.OutputCount, so each array must be at
        /// least that long. When maxStackSize is not given, the stack limit is 100.
        /// </summary>
        public PdfPostScriptStackExecutorContext(PdfPostScriptData data, double[] inputs, double[] outputs, int? maxStackSize = null)
        {
            this.Data = data;

            this.inputs = inputs;
            this.outputs = outputs;
            this.maxStackSize = maxStackSize ?? 100;
        }

        #region PdfPostScriptCalculatorFunction

        public void LoadInputs()
        {
            // A stack is taken even when there are no inputs, so a program that only pushes
            // constants still has a stack to work on.
            this.stack = PdfPostScriptStackProvider.Get(this.maxStackSize);

            if (this.Data.InputCount == 0)
                return;

            // Inputs are pushed in array order, so the last input ends up on top: inputs {0.2,
            // 0.7} leave 0.7 at the top.
            for (int i = 0; i < this.Data.InputCount; i++)
            {
                this.stack.Push(this.inputs[i]);
            }
        }

        public void SaveToOutputs()
        {
            if (this.Data.OutputCount == 0)
                return;

            // Popping from the last index down reverses the stack order. With 1 and then 2 pushed
            // and two outputs, outputs[1] gets 2 and outputs[0] gets 1.
            for (int i = this.Data.OutputCount - 1; i >= 0; i--)
            {
                this.outputs[i] = (double)this.stack.Pop();
            }

            // The stack goes back to the provider only after every output has been popped. The
            // field is then cleared so that no later call uses the pooled instance.
            PdfPostScriptStackProvider.Return(this.stack);
            this.stack = null;
        }

        #endregion

        #region IPdfPostScriptContext

        /// <summary>
        /// Unrecognized operators leave the stack untouched.
        /// </summary>
        public void Unknown()
        {
        }

        /// <summary>
        /// Whole numbers are pushed as integers and all others as reals, so 3.0 becomes the integer
        /// 3 while 2.5 stays real. The Real type check in Exp depends on this.
        /// </summary>
        public void Number(double value)
        {
            int integerValue = (int)value;

            if (value == integerValue)
            {
                this.stack.Push(integerValue);
                return;
            }

            this.stack.Push(value);
        }

        /// <summary>
        /// Runs the procedure's operators in order against this same context and stack.
        /// </summary>
        public void Expression(Action<IPdfPostScriptContext>[] actions)
        {
            foreach (var action in actions)
            {
                action(this);
            }
        }

        #endregion

        #region Arithmetic operators

        public void Add()
        {
            // The top of the stack is the second operand, so 5 2 sub leaves 3. Every two-operand
            // method in this class pops in this order.
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 + operand2);
        }

        public void Sub()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 - operand2);
        }

        public void Mul()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 * operand2);
        }

        public void Div()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            // Only an exact zero divisor is refused. Both operands have already been popped when
            // the exception is thrown.
            if (operand2 == 0.0)
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, "A numeric computation produced a meaningless result or one that cannot be represented as a number.");

            this.stack.Push(operand1 / operand2);
        }

        public void Idiv()
        {
            // Both operands are cast to int before dividing, and C# integer division truncates
            // toward zero: 7 -2 idiv gives -3.
            int operand2 = (int)this.stack.Pop();
            int operand1 = (int)this.stack.Pop();

            if (operand2 == 0)
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, "A numeric computation produced a meaningless result or one that cannot be represented as a number.");

            this.stack.Push(operand1 / operand2);
        }

        public void Mod()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 % operand2);
        }

        public void Neg()
        {
            var operand = this.stack.Pop();
            this.stack.Push(-operand);
        }

        public void Abs()
        {
            var operand = this.stack.Pop();
            this.stack.Push(operand.Abs());
        }

        public void Ceiling()
        {
            // The value is rounded as a real and then pushed as an int, so 2.3 ceiling gives the
            // integer 3 and -2.7 ceiling gives -2.
            var operand = (double)this.stack.Pop();
            this.stack.Push((int)Math.Ceiling(operand));
        }

        public void Floor()
        {
            var operand = (double)this.stack.Pop();
            this.stack.Push((int)Math.Floor(operand));
        }

        public void Round()
        {
            var operand = (double)this.stack.Pop();
            // Math.Round sends halves to the nearest even number: 2.5 gives 2 and 3.5 gives 4.
            this.stack.Push((int)Math.Round(operand));
        }

        public void Truncate()
        {
            var operand = (double)this.stack.Pop();
            this.stack.Push((int)Math.Truncate(operand));
        }

        public void Sqrt()
        {
            var operand = (double)this.stack.Pop();

            // Negative operands raise rangecheck. Zero is allowed and gives 0.
            if (operand < 0.0)
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.rangecheck, "A numeric operand's value is outside the range expected by an operator—for example, a negative number appears where a nonnegative number is required.");

            this.stack.Push(Math.Sqrt(operand));
        }

        public void Sin()
        {
            var operand = (double)this.stack.Pop();
            // The operand is in degrees, so 90 sin gives 1.
            this.stack.Push(Math.Sin(operand * RadianCoefficient));
        }

        public void Cos()
        {
            var operand = (double)this.stack.Pop();
            this.stack.Push(Math.Cos(operand * RadianCoefficient));
        }

        public void Atan()
        {
            var operand2 = (double)this.stack.Pop();
            var operand1 = (double)this.stack.Pop();
            // The result is turned back into degrees: 1 1 atan gives 45.
            var angle = Math.Atan2(operand1, operand2) / RadianCoefficient;
            // Atan2 returns angles from -180 to 180. Adding 360 to negative results gives a range
            // from 0 up to 360: 0 -1 atan gives 180 and -1 0 atan gives 270.
            this.stack.Push(angle < 0.0 ? angle + 360.0 : angle);
        }

        public void Exp()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            double exponent = (double)operand2;
            double baseValue = (double)operand1;

            // Only a real-typed, fractional exponent with a negative base is refused. For example,
            // -8 0.5 exp throws, while -8 2 exp gives 64 because 2 was pushed as an integer.
            if (operand2.Type == PdfPostScriptStackDataType.Real && exponent != (int)exponent && baseValue < 0.0)
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, "A numeric computation produced a meaningless result or one that cannot be represented as a number.");

            this.stack.Push(Math.Pow(baseValue, exponent));
        }

        public void Ln()
        {
            var operand = (double)this.stack.Pop();
            // There is no range check here. Math.Log gives NaN for negative numbers and negative
            // infinity for 0, and that value is pushed. Log behaves the same way with Math.Log10.
            this.stack.Push(Math.Log(operand));
        }

        public void Log()
        {
            var operand = (double)this.stack.Pop();
            this.stack.Push(Math.Log10(operand));
        }


        public void Cvi()
        {
            // Cvi and Cvr pop the value, convert it through the stack value's cast and push it
            // back, so the value's type is what changes.
            var operand = (int)this.stack.Pop();
            this.stack.Push(operand);
        }

        public void Cvr()
        {
            var operand = (double)this.stack.Pop();
            this.stack.Push(operand);
        }

        #endregion

        #region Relational, boolean, and bitwise operators

        public void Eq()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            // Each comparison pushes the integer 1 or 0, not a boolean. The comparison itself is
            // done by the stack value's operator.
            this.stack.Push(operand1 == operand2 ? 1 : 0);
        }

        public void Ne()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 != operand2 ? 1 : 0);
        }

        public void Gt()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 > operand2 ? 1 : 0);
        }

        public void Ge()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 >= operand2 ? 1 : 0);
        }

        public void Lt()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 < operand2 ? 1 : 0);
        }

        public void Le()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 <= operand2 ? 1 : 0);
        }

        public void And()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            // Uses the & operator of the two popped stack values. Or, Xor and Not likewise use the
            // values' own operators.
            this.stack.Push(operand1 & operand2);
        }

        public void Or()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 | operand2);
        }

        public void Xor()
        {
            var operand2 = this.stack.Pop();
            var operand1 = this.stack.Pop();

            this.stack.Push(operand1 ^ operand2);
        }

        public void Not()
        {
            var operand = this.stack.Pop();
            this.stack.Push(!operand);
        }

        public void Bitshift()
        {
            int operand2 = (int)this.stack.Pop();
            int operand1 = (int)this.stack.Pop();

            // A zero shift count pushes the value back unchanged.
            if (operand2 == 0)
            {
                this.stack.Push(operand1);
                return;
            }

            // A negative count shifts right by its magnitude and a positive one shifts left: 1 3
            // bitshift gives 8 and 16 -2 bitshift gives 4. C# >> on an int keeps the sign, so -16
            // -2 bitshift gives -4.
            if (operand2 < 0)
            {
                this.stack.Push(operand1 >> -operand2);
                return;
            }

            this.stack.Push(operand1 << operand2);
        }

        #endregion

        #region Conditional operators

        public void True()
        {
            // These push real booleans, whereas the comparisons push 1 or 0.
            this.stack.Push(true);
        }

        public void False()
        {
            this.stack.Push(false);
        }

        public void If(Action<IPdfPostScriptContext> trueCase)
        {
            // The condition is popped before the procedure runs, so the procedure sees the stack
            // without it. A false condition only removes it.
            var condition = (bool)this.stack.Pop();

            if (condition)
            {
                trueCase(this);
            }
        }

        public void Ifelse(Action<IPdfPostScriptContext> trueCase, Action<IPdfPostScriptContext> falseCase)
        {
            // Exactly one of the two procedures runs, and it runs on this same context.
            var condition = (bool)this.stack.Pop();

            if (condition)
            {
                trueCase(this);
            }
            else
            {
                falseCase(this);
            }
        }

        #endregion

        #region Stack operators

        public void Pop()
        {
            this.stack.Pop();
        }

        public void Exch()
        {
            // The top value is popped first and pushed first, so a b exch leaves b a.
            var value1 = this.stack.Pop();
            var value2 = this.stack.Pop();

            this.stack.Push(value1);
            this.stack.Push(value2);
        }

        public void Dup()
        {
            // Pushing the popped value twice leaves two copies of it on top.
            var value = this.stack.Pop();

            this.stack.Push(value);
            this.stack.Push(value);
        }

        public void Copy()
        {
            // The count n comes off the stack first, and the stack's own Copy uses it.
            var n = (int)this.stack.Pop();
            this.stack.Copy(n);
        }

        public void Index()
        {
            var n = (int)this.stack.Pop();
            this.stack.Index(n);
        }

        public void Roll()
        {
            // j is on top and n below it. Popping j first keeps the n j operand order when both
            // are passed to the stack's Roll.
            var j = (int)this.stack.Pop();
            var n = (int)this.stack.Pop();

            this.stack.Roll(n, j);
        }

        #endregion

    }
}
