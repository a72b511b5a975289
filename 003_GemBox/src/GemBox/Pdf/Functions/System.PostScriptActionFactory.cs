using System;
using System.Linq;
using System.Reflection.Emit;

namespace GemBox.Pdf.Functions
{
    /// <exclude />
    internal static class PdfPostScriptActionFactory
    {
        /// <summary>
        /// The PostScript calculator method.
        /// </summary>
        /// <param name="context">The PostScript calculator context.</param>
        private delegate void PostScriptRunDelegate(IPdfPostScriptContext context);
        
        private static readonly System.Reflection.Module Module = typeof(PdfPostScriptCalculatorFunction).Module;
        private static readonly Type ReturnType = typeof(void);
        private static readonly Type[] ArgumentTypes = {typeof(double[]), typeof(double[])};

        /// <summary>
        /// Creates the compiled operations.
        /// </summary>
        /// <param name="function">The PostScript calculator function.</param>
        /// <returns>The compiled PostScript calculator function.</returns>
        /// <exception cref="InvalidPdfPostScriptCalculatorOperationException">
        /// The operand stack has grown too large; too many objects have been pushed on the stack and not
        /// popped off.
        /// </exception>
        public static Action<double[], double[]> CreateCompiledOperations(PdfPostScriptCalculatorFunction function)
        {
            // The unoptimised action is built first so that the stack-size check below sees every
            // push the program makes.
            var postScriptMethod = function.Operation.GetAction();

            // Check stack before optimization, since it might hide some of the overflow.
            var maxStackSize = CalculateMaxStackSize(function, postScriptMethod);
            // The limit of 100 mirrors the operand stack bound this calculator enforces; exceeding
            // it is reported as stackoverflow before any optimisation or compilation happens.
            if (maxStackSize > 100)
                throw new InvalidPdfPostScriptCalculatorOperationException(
                    PdfPostScriptCalculatorErrorType.stackoverflow,
                    "The operand stack has grown too large; too many objects have been pushed on the stack and not popped off.",
                    707);

            // From here on the optimised operation is used; constant folding can shrink the stack,
            // so its size is recomputed on every path.
            postScriptMethod = function.GetOptimizedOperation().GetAction();
            // With this flag set, the interpreted stack executor is always returned and the IL
            // path below is not reached.
            var possibleToILCompile = true;
            try
            {
                if (possibleToILCompile)
                {
                    maxStackSize = CalculateMaxStackSize(function, postScriptMethod);
                    // The recomputed size can be smaller than the unoptimised one, which lets the
                    // executor request a smaller stack.
                    return CreateActionCalls(function, postScriptMethod, maxStackSize);
                }

                return CreateILCompiledBasic(function, postScriptMethod);
            }
            catch (System.Security.SecurityException) // When running in trust levels that do not allow IL-compiling.
            {
                // Reached only when emitting or binding a dynamic method is refused; falls back to
                // the interpreted executor.
                maxStackSize = CalculateMaxStackSize(function, postScriptMethod);
                return CreateActionCalls(function, postScriptMethod, maxStackSize);
            }
        }

        /// <summary>
        /// Calculates the maximum size of the PostScript calculator's stack.
        /// </summary>
        /// <param name="function">The PostScript calculator function.</param>
        /// <param name="postScriptMethod">The PostScript method for calculating the maximum stack size.</param>
        /// <returns>The maximum size of the PostScript calculator's stack.</returns>
        private static int? CalculateMaxStackSize(PdfPostScriptCalculatorFunction function,
            Action<IPdfPostScriptContext> postScriptMethod)
        {
            // Runs the program once against a checker context that only tracks depth, so no real
            // inputs are needed.
            var stackSizeChecker = new PdfPostScriptStackSizeCheckerContext(
                new PdfPostScriptData(function.Domain.Count, function.Range.Count, function.Operation));
            postScriptMethod(stackSizeChecker);
            // Null means the checker could not settle a bound; the executor then receives null as
            // its size.
            return stackSizeChecker.MaxStackSize;
        }

        /// <summary>
        /// Determines whether the state of the PostScript calculator's stack is inconclusive.
        /// </summary>
        /// <param name="function">The PostScript calculator function.</param>
        /// <param name="postScriptMethod">The PostScript method for determining the inconclusiveness of the stack.</param>
        /// <returns>
        /// <c>true</c> if the the state of the PostScript calculator's stack is inconclusive; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsStackStateInconclusive(PdfPostScriptCalculatorFunction function,
            Action<IPdfPostScriptContext> postScriptMethod)
        {
            // Same dry-run idea as the size check, but the analyzer only reports whether the stack
            // shape can be known in advance.
            var stackStateAnalyzer = new PdfPostScriptStackStateAnalyzerContext(
                new PdfPostScriptData(function.Domain.Count, function.Range.Count, function.Operation));
            postScriptMethod(stackStateAnalyzer);
            return stackStateAnalyzer.IsStackStateInconclusive;
        }

        /// <summary>
        /// Creates the IL compiled basic version of the PostScript calculator method.
        /// </summary>
        /// <param name="function">The PostScript calculator function.</param>
        /// <param name="postScriptMethod">The PostScript method of which IL compiled basic method is based on.</param>
        /// <returns>The IL compiled basic version of the PostScript calculator method.</returns>
        private static Action<double[], double[]> CreateILCompiledBasic(PdfPostScriptCalculatorFunction function,
            Action<IPdfPostScriptContext> postScriptMethod)
        {
            // The dynamic method is attached to this assembly's module with visibility checks
            // skipped, so the emitted IL can reach internal members; its signature is (inputs,
            // outputs).
            var postScriptCompiledAction = new DynamicMethod(string.Empty, ReturnType, ArgumentTypes, Module, true);

            var compilerContext = new PdfPostScriptCompilerContext(new PdfPostScriptILData(
                postScriptCompiledAction.GetILGenerator(), function.Domain.Count, function.Range.Count,
                function.Operation));

            // Running the program against a compiler context emits IL instead of computing values.
            postScriptMethod(compilerContext);
            return
                (Action<double[], double[]>)postScriptCompiledAction.CreateDelegate(
                    typeof(Action<double[], double[]>));
        }

        /// <summary>
        /// Creates the version of the PostScript calculator method that executes the operations on a stack
        /// with the given maximum size.
        /// </summary>
        /// <param name="function">The PostScript calculator function.</param>
        /// <param name="postScriptMethods">The PostScript methods.</param>
        /// <param name="maxStackSize">The maximum size of the PostScript calculator's stack.</param>
        /// <returns>The version of the PostScript calculator method.</returns>
        private static Action<double[], double[]> CreateActionCalls(PdfPostScriptCalculatorFunction function,
            Action<IPdfPostScriptContext> postScriptMethods, int? maxStackSize)
        {
            // The data is built once and shared by every call of the returned delegate.
            var data = new PdfPostScriptData(function.Domain.Count, function.Range.Count, function.Operation);
            return (inputs, outputs) =>
            {
                // A fresh executor per call keeps concurrent evaluations from sharing stack state.
                var stackExecutor = new PdfPostScriptStackExecutorContext(data, inputs, outputs, maxStackSize);
                postScriptMethods(stackExecutor);
            };
        }
    }
}
