using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace GemBox.Pdf.Functions
{
    /// <exclude />
    internal static class PdfPostScriptCalculatorOperationExtensions
    {
        /// <summary>
        /// Gets the method's information for operators.
        /// </summary>
        /// <returns>The method's information for operators.</returns>
        private static MethodInfo[] GetMethodInfosForOperators()
        {
            var executorType = typeof(IPdfPostScriptContext);
            // Names are matched ignoring case because operator enum names such as "add" differ in
            // case from method names such as "Add".
            var operatorMethodInfos =
                new System.Collections.Generic.Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var method in executorType.GetMethods())
            {
                // Add throws on a duplicate name, so the context interface must not overload a
                // method name.
                operatorMethodInfos.Add(method.Name, method);
            }

            var operators = (PdfPostScriptCalculatorOperator[])Enum.GetValues(
                typeof(PdfPostScriptCalculatorOperator));
            var postScriptOperationMethods = new MethodInfo[operators.Length];
            foreach (var op in operators)
            {
                // Operators with no matching method leave a null slot; those are handled by the
                // special cases in Optimize and GetPostScriptMethod.
                if (operatorMethodInfos.TryGetValue(op.ToString(), out var mi))
                    postScriptOperationMethods[(int)op] = mi;
            }

            return postScriptOperationMethods;
        }

        /// <summary>
        /// Gets the operators actions.
        /// </summary>
        /// <returns>The operators actions.</returns>
        private static Action<IPdfPostScriptContext>[] GetOperatorActions()
        {
            var result = new Action<IPdfPostScriptContext>[methodInfosForOperators.Length];
            for (var i = 0; i < methodInfosForOperators.Length; i++)
            {
                // Methods that take arguments, such as Number, If and Ifelse, cannot become
                // parameterless open delegates.
                var mi = methodInfosForOperators[i];
                // Only binding methods without parameters.
                if (mi != null && mi.GetParameters().Length == 0)
                    result[i] = (Action<IPdfPostScriptContext>)Delegate.CreateDelegate(
                        typeof(Action<IPdfPostScriptContext>), null, mi);
            }

            return result;
        }

        /// <summary>
        /// Optimizes a function.
        /// </summary>
        /// <param name="function">The PostScript calculator function to optimize.</param>
        /// <returns>The optimized operation of the PostScript calculator function.</returns>
        public static PdfPostScriptCalculatorOperation GetOptimizedOperation(this PdfPostScriptCalculatorFunction function)
        {
            return function.Operation.GetOptimizedOperation(function.Domain.Count, function.Range.Count);
        }

        /// <summary>
        /// Optimizes a operation.
        /// </summary>
        /// <param name="operation">The PostScript calculator operation to optimize.</param>
        /// <param name="domainCount">The domain count of the PostScript calculator function.</param>
        /// <param name="rangeCount">The range count of the PostScript calculator function.</param>
        /// <returns>The optimized PostScript calculator operation.</returns>
        private static PdfPostScriptCalculatorOperation GetOptimizedOperation(this PdfPostScriptCalculatorOperation operation,
            int domainCount, int rangeCount)
        {
            var optimizer = new PdfPostScriptStackOptimizerContext(new PdfPostScriptData(domainCount, rangeCount,
                operation));
            System.Collections.Generic.IList<PdfPostScriptCalculatorOperation> operationsToOptimize =
                operation.Expression.ToList();
            System.Collections.Generic.IList<PdfPostScriptCalculatorOperation> previousOptimizedOperations;
            do
            {
                // The previous list is kept so the loop can stop once a pass changes nothing.
                previousOptimizedOperations = operationsToOptimize;
                // Each Optimize run may optimize additional values, so run it until there is no more optimizations.
                operationsToOptimize = operationsToOptimize.Optimize(optimizer);
            } while (!previousOptimizedOperations.SequenceEqual(operationsToOptimize));

            return new PdfPostScriptCalculatorOperation(operationsToOptimize);
        }

        /// <summary>
        /// Optimizes operations on the stack.
        /// </summary>
        /// <param name="operations">The operations that are on the stack.</param>
        /// <param name="optimizer">The  PostScript calculator stack optimizer.</param>
        /// <returns>The optimized operations that are on the stack.</returns>
        private static System.Collections.Generic.IList<PdfPostScriptCalculatorOperation> Optimize(
            this System.Collections.Generic.IList<PdfPostScriptCalculatorOperation> operations,
            PdfPostScriptStackOptimizerContext optimizer)
        {
            // The optimizer's operation stack is shared; each Optimize call pops and pushes on it
            // to fold constants in place.
            var stack = optimizer.Operations;
            foreach (var op in operations)
            {
                // The operation is pushed before it is optimised so that its handler can pop it
                // together with earlier operands it folds.
                stack.Push(op);
                op.Optimize(optimizer);
            }

            if (stack.Count == 0)
                return Empty<PdfPostScriptCalculatorOperation>.List;
            var optimizedOperations = new PdfPostScriptCalculatorOperation[stack.Count];
            // Reverse order again.
            for (var i = optimizedOperations.Length - 1; i >= 0; i--)
                optimizedOperations[i] = stack.Pop();

            return optimizedOperations;
        }

        /// <summary>
        /// Optimizes an operation.
        /// </summary>
        /// <param name="operation">The PostScript calculator operation to optimize.</param>
        /// <param name="optimizer">The PostScript calculator stack optimizer.</param>
        public static void Optimize(this PdfPostScriptCalculatorOperation operation,
            PdfPostScriptStackOptimizerContext optimizer)
        {
            switch (operation.Operator)
            {
                // Special cases.
                case PdfPostScriptCalculatorOperator.Expression:
                    // The unoptimised nested expression is replaced by its own recursively
                    // optimised form.
                    optimizer.Operations.Pop();
                    optimizer.Operations.Push(operation.GetOptimizedOperation(optimizer.Data.InputCount,
                        optimizer.Data.OutputCount));
                    break;

                case PdfPostScriptCalculatorOperator.Number:
                    optimizer.Number(operation.Number);
                    break;

                case PdfPostScriptCalculatorOperator.@if:
                    // Null bodies are passed because the optimizer decides on the already-pushed
                    // procedure operations, not on actions.
                    optimizer.If(null);
                    break;

                case PdfPostScriptCalculatorOperator.ifelse:
                    optimizer.Ifelse(null, null);
                    break;

                // Every other operator can just call its action.
                default:
                    // Relies on every operator that reaches here having a bound action; a null
                    // slot would throw here.
                    operatorActions[(int)operation.Operator](optimizer);
                    break;
            }
        }

        /// <summary>
        /// Tries to get the bool value of an operation.
        /// </summary>
        /// <param name="operation">The PostScript calculator operation.</param>
        /// <param name="value">The bool value of the operation.</param>
        /// <returns><c>true</c> if the operation has a bool value; otherwise, <c>false</c>.</returns>
        private static bool TryGetBoolValue(this PdfPostScriptCalculatorOperation operation, out bool value)
        {
            switch (operation.Operator)
            {
                case PdfPostScriptCalculatorOperator.@true:
                    value = true;
                    break;

                case PdfPostScriptCalculatorOperator.@false:
                    value = false;
                    break;

                case PdfPostScriptCalculatorOperator.Number:
                    // Any non-zero number counts as true, as a folded comparison result may appear
                    // as a number.
                    value = operation.Number != 0;
                    break;

                default:
                    // The out value must be assigned even when the operation has no known boolean
                    // value.
                    value = false;
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The method infos for operators.
        /// </summary>
        private static readonly MethodInfo[] methodInfosForOperators = GetMethodInfosForOperators();

        /// <summary>
        /// The operator actions.
        /// </summary>
        private static readonly Action<IPdfPostScriptContext>[] operatorActions = GetOperatorActions();

        /// <summary>
        /// Gets the action of a PostScript calculator operation.
        /// </summary>
        /// <param name="operation">The PostScript calculator operation.</param>
        /// <returns>The action of the PostScript calculator operation.</returns>
        public static Action<IPdfPostScriptContext> GetAction(this PdfPostScriptCalculatorOperation operation)
        {
            // Inputs are loaded before the program body and outputs saved after it; multicast
            // delegates run in this order.
            Action<IPdfPostScriptContext> loadInputs = executor => executor.LoadInputs();
            // A null stack is passed because a top-level expression is wrapped as a whole and
            // never pops a procedure.
            return loadInputs + operation.GetPostScriptMethod(null) + (executor => executor.SaveToOutputs());
        }

        /// <summary>
        /// The empty action.
        /// </summary>
        private static readonly Action<IPdfPostScriptContext> emptyAction =
            executor => { };

        /// <summary>
        /// Gets the action of an operation.
        /// </summary>
        /// <param name="operations">The operations to retrieve the action for.</param>
        /// <returns>The action of the operation.</returns>
        public static Action<IPdfPostScriptContext> GetAction(this System.Collections.Generic.IList<PdfPostScriptCalculatorOperation> operations)
        {
            var actions = new System.Collections.Generic.Stack<Action<IPdfPostScriptContext>>();
            foreach (var operation in operations)
            {
                // Don't invoke the operator method, but peek to see whether the operator needs another method from the stack.
                actions.Push(operation.GetPostScriptMethod(actions));
            }

            if (actions.Count == 0)
                return emptyAction;
            var actionArray = new Action<IPdfPostScriptContext>[actions.Count];
            // Reverse order again.
            for (var i = actionArray.Length - 1; i >= 0; i--)
                actionArray[i] = actions.Pop();
            // Combining in program order makes the multicast delegate run the operations in
            // sequence.
            var allActions = actionArray[0];
            foreach (var nextAction in actionArray.Skip(1))
                allActions += nextAction;
            return allActions;
        }

        /// <summary>
        /// Gets the PostScript method of an operation.
        /// </summary>
        /// <param name="operation">The PostScript calculator operation.</param>
        /// <param name="operationsStack">The stack of the PostScript methods.</param>
        /// <returns>The PostScript method of the PostScript calculator operation.</returns>
        public static Action<IPdfPostScriptContext> GetPostScriptMethod(
            this PdfPostScriptCalculatorOperation operation,
            System.Collections.Generic.Stack<Action<IPdfPostScriptContext>> operationsStack)
        {
            switch (operation.Operator)
            {
                case PdfPostScriptCalculatorOperator.Expression:
                    return operation.Expression.GetAction();

                case PdfPostScriptCalculatorOperator.Number:
                    return executor => executor.Number(operation.Number);

                case PdfPostScriptCalculatorOperator.@if:
                    // The procedure immediately before if is its body.
                    var trueCase = operationsStack.Pop();
                    return executor => executor.If(trueCase);

                case PdfPostScriptCalculatorOperator.ifelse:
                    // Procedures are popped in reverse: the last pushed is the false branch, the
                    // one before it the true branch.
                    var falseCase = operationsStack.Pop();
                    trueCase = operationsStack.Pop();
                    return executor => executor.Ifelse(trueCase, falseCase);

                default:
                    return operatorActions[(int)operation.Operator];
            }
        }
    }
}
