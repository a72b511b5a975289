/*
 * Walks a PostScript calculator expression and tracks the data type, not the value, of each
 * operand stack slot, so callers can learn what kind of value each position holds. Inputs are
 * assumed real. Literal numbers are typed integer or real depending on whether they are whole.
 * Each operator pops its operand types and pushes the type its result would have. When the result
 * type or stack shape cannot be known without running the code (integer add, sub or mul,
 * conditionals, copy, index, roll), IsStackStateInconclusive is set and stays set; from then on
 * pushes are dropped and pops report real. Calls run in program order, from LoadInputs through
 * SaveToOutputs.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Pdf.Functions
{
    internal sealed class PdfPostScriptStackStateAnalyzerContext : IPdfPostScriptContext
    {
        /// <summary>
        /// Types of the current operand slots, with the last pushed on top. While the state is
        /// still conclusive, popping an empty stack makes Stack.Pop throw
        /// InvalidOperationException.
        /// </summary>
        private readonly Stack<PdfPostScriptStackDataType> stack;

        public PdfPostScriptStackStateAnalyzerContext(PdfPostScriptData data)
        {
            Data = data;
            stack = new Stack<PdfPostScriptStackDataType>();
        }

        public PdfPostScriptData Data { get; }

        /// <summary>
        /// One-way flag: the operators below set it and nothing clears it, so the tracked types are
        /// not meaningful once it is true.
        /// </summary>
        public bool IsStackStateInconclusive { get; private set; }

        private void PushToStack(PdfPostScriptStackDataType dataType)
        {
            if (IsStackStateInconclusive)
            {
                return;
            }

            stack.Push(dataType);
        }

        private PdfPostScriptStackDataType PopFromStack()
        {
            if (IsStackStateInconclusive)
            {
                // Workaround for false (rare) positive case where, due to a rare situation, we cannot analyze the stack state and we ignore it.
                return PdfPostScriptStackDataType.Real;
            }

            return stack.Pop();
        }

        /// <summary>
        /// Pushes InputCount real slots; for example, three inputs give [Real, Real, Real].
        /// </summary>
        public void LoadInputs()
        {
            for (var i = 0; i < Data.InputCount; i++)
            {
                // Fake loading input values with a suitable type.
                PushToStack(PdfPostScriptStackDataType.Real);
            }
        }

        /// <summary>
        /// Removes only OutputCount slots from the top; any slots below them are left where they
        /// are.
        /// </summary>
        public void SaveToOutputs()
        {
            for (var i = 0; i < Data.OutputCount; i++)
            {
                PopFromStack();
            }
        }

        public void Unknown()
        {
        }

#pragma warning disable CA1822 // Mark members as static
        /// <summary>
        /// A value equal to its int truncation counts as integer. For example, 3.0 gives Integer,
        /// while 2.5 truncates to 2 and so gives Real.
        /// </summary>
        public void Number(double value) => PushToStack(value == (int)value ? PdfPostScriptStackDataType.Integer : PdfPostScriptStackDataType.Real);
#pragma warning restore CA1822 // Mark members as static

        public void Expression(Action<IPdfPostScriptContext>[] actions)
        {
            foreach (var action in actions) action(this);
        }

        public void Add()
        {
            var firstType = PopFromStack();
            var secondType = PopFromStack();

            if (firstType == PdfPostScriptStackDataType.Integer && secondType == PdfPostScriptStackDataType.Integer)
            {
                // The result type is impossible to determine because of possible overflow here.
                IsStackStateInconclusive = true;
            }

            // Also reached after the flag is set, but then PushToStack drops it. Otherwise a mixed
            // or real pair always yields Real, as in 1.5 2 add.
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Sub()
        {
            var firstType = PopFromStack();
            var secondType = PopFromStack();

            if (firstType == PdfPostScriptStackDataType.Integer && secondType == PdfPostScriptStackDataType.Integer)
            {
                // The result type is impossible to determine because of possible overflow here.
                IsStackStateInconclusive = true;
            }

            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Mul()
        {
            var firstType = PopFromStack();
            var secondType = PopFromStack();

            if (firstType == PdfPostScriptStackDataType.Integer && secondType == PdfPostScriptStackDataType.Integer)
            {
                // The result type is impossible to determine because of possible overflow here.
                IsStackStateInconclusive = true;
            }

            PushToStack(PdfPostScriptStackDataType.Real);
        }

        /// <summary>
        /// Division always yields a real, even for two integers such as 4 2 div.
        /// </summary>
        public void Div()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        /// <summary>
        /// Typed integer whatever the operand types.
        /// </summary>
        public void Idiv()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

        public void Mod()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

#pragma warning disable CA1822 // Mark members as static
        /// <summary>
        /// The top slot keeps its current type; nothing is popped or checked.
        /// </summary>
        public void Neg()
        {
            /* no-op */
        }

        public void Abs()
        {
            /* no-op */
        }
#pragma warning restore CA1822 // Mark members as static

        /// <summary>
        /// Ceiling, Floor, Round and Truncate are all tracked as producing an integer, whatever the
        /// operand type.
        /// </summary>
        public void Ceiling()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

        public void Floor()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

        public void Round()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

        public void Truncate()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

        public void Sqrt()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Sin()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Cos()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Atan()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Exp()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Ln()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Log()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        public void Cvi()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

        public void Cvr()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Real);
        }

        /// <summary>
        /// Comparisons pop two slots and leave one Boolean.
        /// </summary>
        public void Eq()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Ne()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Gt()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Ge()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Lt()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Le()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void And()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Or()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Xor()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        public void Not()
        {
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Boolean);
        }

        /// <summary>
        /// Typed integer whatever the operand types.
        /// </summary>
        public void Bitshift()
        {
            PopFromStack();
            PopFromStack();
            PushToStack(PdfPostScriptStackDataType.Integer);
        }

#pragma warning disable CA1822 // Mark members as static
        public void True() => PushToStack(PdfPostScriptStackDataType.Boolean);
        public void False() => PushToStack(PdfPostScriptStackDataType.Boolean);
#pragma warning restore CA1822 // Mark members as static

        // We'll just say the resulting state is inconclusive because we don't want to execute both actions here.
        public void If(Action<IPdfPostScriptContext> trueCase) => IsStackStateInconclusive = true;

        // We'll just say the resulting state is inconclusive because we don't want to execute both actions here.
        public void Ifelse(Action<IPdfPostScriptContext> trueCase, Action<IPdfPostScriptContext> falseCase) => IsStackStateInconclusive = true;

        /// <summary>
        /// Discards the type of the top slot.
        /// </summary>
        public void Pop() => PopFromStack();

#pragma warning disable CA1822 // Mark members as static
        public void Exch()
        {
            /* no-op */
        }
#pragma warning restore CA1822 // Mark members as static

        /// <summary>
        /// Copies the top type, so [Real, Integer] becomes [Real, Integer, Integer].
        /// </summary>
        public void Dup()
        {
            var type = PopFromStack();
            PushToStack(type);
            PushToStack(type);
        }

        /// <summary>
        /// How many slots copy, index and roll touch depends on operand values, which this analyzer
        /// does not track, so the state becomes inconclusive.
        /// </summary>
        public void Copy() => IsStackStateInconclusive = true;

        public void Index() => IsStackStateInconclusive = true;

        public void Roll() => IsStackStateInconclusive = true;
    }
}
