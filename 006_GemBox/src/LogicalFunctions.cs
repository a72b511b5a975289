/*
 * Registers five logical functions with a LocalizedKeyRegistry and supplies their evaluators:
 * binary and, binary or, negation, and two constants.
 */
using System.Collections.Generic;

internal static class LogicalFunctions {
		public static void RegisterFunctions(LocalizedKeyRegistry registry) {
			registry.AddEntry(ResourceStrings.GetString(-1865328832), 2, EvaluateAnd, FunctionFlags.Logical, null);
			registry.AddEntry(ResourceStrings.GetString(-1865328714), 2, EvaluateOr, FunctionFlags.Logical, null);
			registry.AddEntry(ResourceStrings.GetString(-1865328707), 1, EvaluateNot, FunctionFlags.Logical, null);
			registry.AddEntry(ResourceStrings.GetString(-1865187474), 0, 0, EvaluateTrue, true, FunctionFlags.Logical, null);
			registry.AddEntry(ResourceStrings.GetString(-1865328733), 0, 0, EvaluateFalse, true, FunctionFlags.Logical, null);
		}

		/// <summary>
		/// Uses &amp;&amp;, so the second argument is not converted to a boolean when the first is
		/// false.
		/// </summary>
		public static object EvaluateAnd(IList<DataValue> arguments, EvaluationContext2 context) {
			return arguments[0].AsBoolean(context) && arguments[1].AsBoolean(context);
		}

		/// <summary>
		/// Uses ||, so the second argument is skipped when the first is true.
		/// </summary>
		public static object EvaluateOr(IList<DataValue> arguments, EvaluationContext2 context) {
			return arguments[0].AsBoolean(context) || arguments[1].AsBoolean(context);
		}

		public static object EvaluateNot(IList<DataValue> arguments, EvaluationContext2 context) {
			return !arguments[0].AsBoolean(context);
		}

		/// <summary>
		/// Both constant evaluators ignore their arguments and context.
		/// </summary>
		public static object EvaluateTrue(IList<DataValue> arguments, EvaluationContext2 context) {
			return true;
		}

		public static object EvaluateFalse(IList<DataValue> arguments, EvaluationContext2 context) {
			return false;
		}
	}
