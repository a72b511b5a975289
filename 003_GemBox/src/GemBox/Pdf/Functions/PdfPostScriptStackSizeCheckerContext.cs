/*
 * Dry-runs a PostScript calculator expression to find how deep its operand stack gets, without
 * computing any values. Each operator only adjusts a running depth, pops first and then pushes, so
 * underflow is caught before the result is counted, and the highest depth is kept. Calls are
 * expected in program order: LoadInputs, then the expression's actions, then SaveToOutputs. Once
 * If, Ifelse, Copy, Index or Roll is seen, counting stops for good and MaxStackSize reports null.
 * For example, two inputs followed by add peak at 2 and drop to 1, and one output brings the depth
 * back to 0.
 */
using System;

namespace GemBox.Pdf.Functions
{
    internal sealed class PdfPostScriptStackSizeCheckerContext : IPdfPostScriptContext
    {
        /// <summary>
        /// Current operand count. It must stay within 0 to 100, or OnPush and OnPop throw.
        /// </summary>
        private int counter;
        /// <summary>
        /// Set by a value-dependent operator and never cleared; after that, pushes and pops are
        /// ignored.
        /// </summary>
        private bool ignoreCounter;
        private int maxStackSize;

        public PdfPostScriptStackSizeCheckerContext(PdfPostScriptData data)
        {
            Data = data;
        }

        public PdfPostScriptData Data { get; }

        private void OnPush(int count = 1)
        {
            if (ignoreCounter)
            {
                return;
            }

            counter += count;

            if (maxStackSize < counter)
            {
                maxStackSize = counter;
            }

            // The peak is recorded before this check. The limit is exceeded only at 101 entries,
            // so 100 is still allowed.
            if (counter > 100)
            {
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.stackoverflow, "The operand stack has grown too large; too many objects have been pushed on the stack and not popped off.", 707);
            }
        }

        private void OnPop(int count = 1)
        {
            if (ignoreCounter)
            {
                return;
            }

            counter -= count;

            // Checked after subtracting, so popping two with one entry on the stack throws; for
            // example, add right after a single number.
            if (counter < 0)
            {
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.stackunderflow, "An attempt has been made to remove an object from the operand stack when it is empty.", 707);
            }
        }

        public int? MaxStackSize
        {
            // Null means the peak is unknown, because the depth after a value-dependent operator
            // was not followed.
            get => ignoreCounter ? (int?)null : maxStackSize;
            [param: System.Diagnostics.CodeAnalysis.DisallowNull]
            set => maxStackSize = value.Value;
        }

        public void LoadInputs() => OnPush(Data.InputCount);

        public void SaveToOutputs() => OnPop(Data.OutputCount);

        public void Unknown()
        {
        }

#pragma warning disable CA1822 // Mark members as static
        public void Number(double value) => OnPush();
#pragma warning restore CA1822 // Mark members as static

        /// <summary>
        /// Nested procedures are counted inline, in order, against the same counter.
        /// </summary>
        public void Expression(Action<IPdfPostScriptContext>[] actions)
        {
            foreach (var action in actions) action(this);
        }

        public void Add() { OnPop(2); OnPush(1); }
        public void Sub() { OnPop(2); OnPush(1); }
        public void Mul() { OnPop(2); OnPush(1); }
        public void Div() { OnPop(2); OnPush(1); }
        public void Idiv() { OnPop(2); OnPush(1); }
        public void Mod() { OnPop(2); OnPush(1); }
        public void Neg() { OnPop(1); OnPush(1); }
        public void Abs() { OnPop(1); OnPush(1); }
        public void Ceiling() { OnPop(1); OnPush(1); }
        public void Floor() { OnPop(1); OnPush(1); }
        public void Round() { OnPop(1); OnPush(1); }
        public void Truncate() { OnPop(1); OnPush(1); }
        public void Sqrt() { OnPop(1); OnPush(1); }
        public void Sin() { OnPop(1); OnPush(1); }
        public void Cos() { OnPop(1); OnPush(1); }
        public void Atan() { OnPop(2); OnPush(1); }
        public void Exp() { OnPop(2); OnPush(1); }
        public void Ln() { OnPop(1); OnPush(1); }
        public void Log() { OnPop(1); OnPush(1); }
        public void Cvi() { OnPop(1); OnPush(1); }

#pragma warning disable CA1822 // Mark members as static
        public void Cvr()
        {
            /* no-op */
        }
#pragma warning restore CA1822 // Mark members as static

        public void Eq() { OnPop(2); OnPush(1); }
        public void Ne() { OnPop(2); OnPush(1); }
        public void Gt() { OnPop(2); OnPush(1); }
        public void Ge() { OnPop(2); OnPush(1); }
        public void Lt() { OnPop(2); OnPush(1); }
        public void Le() { OnPop(2); OnPush(1); }
        public void And() { OnPop(2); OnPush(1); }
        public void Or() { OnPop(2); OnPush(1); }
        public void Xor() { OnPop(2); OnPush(1); }
        public void Not() { OnPop(1); OnPush(1); }
        public void Bitshift() { OnPop(2); OnPush(1); }
        public void True() => OnPush();
        public void False() => OnPush();
        /// <summary>
        /// Neither branch is run. The depth afterwards depends on the condition's value, so
        /// counting stops here.
        /// </summary>
        public void If(Action<IPdfPostScriptContext> trueCase) => ignoreCounter = true;
        public void Ifelse(Action<IPdfPostScriptContext> trueCase, Action<IPdfPostScriptContext> falseCase) => ignoreCounter = true;
        public void Pop() => OnPop();
        /// <summary>
        /// The net change is zero, but popping two first still requires at least two entries.
        /// </summary>
        public void Exch() { OnPop(2); OnPush(2); }
        /// <summary>
        /// Needs one entry and leaves one more than before.
        /// </summary>
        public void Dup() { OnPop(); OnPush(2); }
        public void Copy() => ignoreCounter = true;
        public void Index() => ignoreCounter = true;
        public void Roll() => ignoreCounter = true;
    }
}
