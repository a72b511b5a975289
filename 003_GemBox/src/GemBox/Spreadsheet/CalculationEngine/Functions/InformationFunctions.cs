/*
 * Implements the spreadsheet information functions: the IS* tests, NA, TYPE and N. Every IS*
 * function hands its unevaluated argument expression to one shared resolver, so it can inspect the
 * expression kind (reference, literal, array) before or instead of evaluating it. Calculation
 * errors raised during evaluation are caught and turned into results for the error tests, while
 * ISEVEN and ISODD let them propagate. TYPE and N evaluate the argument themselves and map the
 * value's runtime type code to a number.
 */
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;
using GemBox.Spreadsheet.CalculationEngine.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GemBox.Spreadsheet.CalculationEngine.Functions
{
	internal static class InformationFunctions
	{
		private enum IsFunctionType
		{
			IsBlank = 0,
			IsErr = 1,
			IsError = 2,
			IsLogical = 3,
			IsNa = 4,
			IsNonText = 5,
			IsNumber = 6,
			IsRef = 7,
			IsText = 8,
			IsEven = 9,
			IsOdd = 10,
			IsFormula = 11,
		}

		/// <summary>
		/// Returns the boolean result of one IS* test on the expression, working from the
		/// expression itself rather than from an already computed value.
		/// </summary>
		private static bool ResolveIsFunction(Expression exp, IsFunctionType functionType, ExpressionContext context)
		{
			// A missing argument or a literal that evaluates to null counts as empty. Only ISBLANK
			// and ISNONTEXT are true in that case, so ISERROR or ISNUMBER of an empty literal
			// gives false.
			if (exp == null || (exp is LiteralExpression literal && literal.Evaluate(context) == null))
				return (functionType == IsFunctionType.IsBlank || functionType == IsFunctionType.IsNonText);

			switch (functionType)
			{
				// ISREF looks only at the expression kind and never evaluates it, so a reference
				// to a cell holding an error still gives true.
				case IsFunctionType.IsRef:
					return exp.ExpressionType == ExpressionType.Reference;

				case IsFunctionType.IsFormula:
					// ISFORMULA treats literals and arrays as constants. A reference is decided by
					// its cells. Any other expression kind counts as a formula.
					switch (exp.ExpressionType)
					{
						case ExpressionType.Literal:
						case ExpressionType.Array:
							return false;
						case ExpressionType.Reference:
							// Only the first cell of the referenced cells decides the result, and
							// an empty cell list gives false. The cast requires the context to be
							// a SpreadsheetExpressionContext.
							var cells = ((ReferenceExpression) exp).GetCells((SpreadsheetExpressionContext) context);
							return cells.Count != 0 && !string.IsNullOrEmpty(cells[0].Formula);
						default:
							return true;
					}

				default:
					try
					{
						object valueObj;
						// The inner try singles out invalid cross-reference errors. For these, the
						// value-type tests give false and ISNONTEXT gives true. Any other error,
						// or any other test, is rethrown to the outer catch.
						try
						{
							valueObj = exp.EvaluateAsSingleValue(context);
						}
						catch (SpreadsheetCalculationException e)
						{
							if (e.IsInvalidCrossReference)
							{
								switch (functionType)
								{
									case IsFunctionType.IsBlank:
									case IsFunctionType.IsLogical:
									case IsFunctionType.IsNumber:
									case IsFunctionType.IsText:
										return false;

									case IsFunctionType.IsNonText:
										return true;
								}
							}
							throw;
						}

						// Evaluation succeeded here, so ISERR, ISERROR and ISNA match no case,
						// fall through to the break and end with false.
						switch (functionType)
						{
							case IsFunctionType.IsBlank:
								return valueObj == null;

							case IsFunctionType.IsLogical:
								return valueObj is bool;

							case IsFunctionType.IsNonText:
								return valueObj == null || !(valueObj is string);

							case IsFunctionType.IsNumber:
								return ExpressionValueConvert.IsNumber(valueObj);

							case IsFunctionType.IsText:
								return valueObj is string;

							case IsFunctionType.IsEven:
								return (((int) ExpressionValueConvert.ToDouble(valueObj, context)) & 1) == 0;

							case IsFunctionType.IsOdd:
								return (((int) ExpressionValueConvert.ToDouble(valueObj, context)) & 1) != 0;
						}
					}
					catch (SpreadsheetCalculationException e)
					{
						// Maps the caught error to a result. ISERR is true for every error except
						// #N/A, and ISNA only for #N/A. ISERROR and ISNONTEXT are true for any
						// error, ISEVEN and ISODD propagate it, and the remaining tests give
						// false.
						switch (functionType)
						{
							case IsFunctionType.IsErr:
								return e.Error != SpreadsheetCalculationError.NotAvailable;

							case IsFunctionType.IsNa:
								return e.Error == SpreadsheetCalculationError.NotAvailable;

							case IsFunctionType.IsError:
							case IsFunctionType.IsNonText:
								return true;

							case IsFunctionType.IsEven:
							case IsFunctionType.IsOdd:
								throw;

							default:
								return false;
						}
					}
					break;
			}
			// Reached only through the break above, when an error test found no error.
			return false;
		}

		/// <summary>
		/// ISERROR, ISREF, ISFORMULA, NA, TYPE and N are registered with ParametersInfo.Empty, and
		/// the other IS* functions with all parameters spillable. ISFORMULA is also registered with
		/// the _xlfn. prefix.
		/// </summary>
		public static void RegisterAll(ExpressionParser parser)
		{
			parser.RegisterFunction("ISBLANK", 1, new FunctionDelegate(IsBlank), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISERR", 1, new FunctionDelegate(IsErr), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISERROR", 1, new FunctionDelegate(IsError), ParametersInfo.Empty);
			parser.RegisterFunction("ISLOGICAL", 1, new FunctionDelegate(IsLogical), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISNA", 1, new FunctionDelegate(IsNa), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISNONTEXT", 1, new FunctionDelegate(IsNonText), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISNUMBER", 1, new FunctionDelegate(IsNumber), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISREF", 1, new FunctionDelegate(IsRef), ParametersInfo.Empty);
			parser.RegisterFunction("ISTEXT", 1, new FunctionDelegate(IsText), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISEVEN", 1, new FunctionDelegate(IsEven), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISODD", 1, new FunctionDelegate(IsOdd), ParametersInfo.AllSpillableParameters);
			parser.RegisterFunction("ISFORMULA", 1, new FunctionDelegate(IsFormula), ParametersInfo.Empty, "_xlfn.");
			parser.RegisterFunction("NA", 0, new FunctionDelegate(Na), ParametersInfo.Empty);
			parser.RegisterFunction("TYPE", 1, new FunctionDelegate(Type), ParametersInfo.Empty);
			parser.RegisterFunction("N", 1, new FunctionDelegate(N), ParametersInfo.Empty);
		}

		public static object IsBlank(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsBlank, context);
		}
		
		public static object IsErr(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsErr, context);
		}
		
		public static object IsError(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsError, context);
		}
		
		public static object IsLogical(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsLogical, context);
		}
		
		public static object IsNa(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsNa, context);
		}

		public static object IsNonText(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsNonText, context);
		}

		public static object IsNumber(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsNumber, context);
		}
		
		public static object IsRef(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsRef, context);
		}
		
		public static object IsText(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsText, context);
		}

		public static object IsEven(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsEven, context);
		}

		public static object IsOdd(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsOdd, context);
		}

		public static object IsFormula(IList<Expression> parameters, ExpressionContext context)
		{
			return ResolveIsFunction(parameters[0], IsFunctionType.IsFormula, context);
		}

		public static object Na(IList<Expression> parameters, ExpressionContext context)
		{
			// Always throws the not-available error. Passing NA() to ISNA therefore reaches the
			// outer catch in ResolveIsFunction and gives true.
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.NotAvailable);
		}

		public static object Type(IList<Expression> parameters, ExpressionContext context)
		{
			try
			{
				var exp = parameters[0];
				// A range reference returns 16 without being evaluated, so the cells' contents do
				// not matter.
				if (exp.ExpressionType == ExpressionType.Reference && ((ReferenceExpression) exp).IsRange) return 16;

				var val = exp.Evaluate(context);
				// Convert.GetTypeCode returns TypeCode.Empty for null, so an empty value reports
				// 1, as numbers and dates do. Text gives 2 and booleans give 4. Any other object
				// gives 64 when it is enumerable and 16 otherwise, and a calculation error during
				// evaluation also gives 16.
				switch (Convert.GetTypeCode(val))
				{
					case TypeCode.Empty:
					case TypeCode.Byte:
					case TypeCode.SByte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
					case TypeCode.Single:
					case TypeCode.Double:
					case TypeCode.Decimal:
					case TypeCode.DateTime:
						return 1;

					case TypeCode.Char:
					case TypeCode.String:
						return 2;

					case TypeCode.Boolean:
						return 4;

					default:
						if (val is IEnumerable) return 64;
						return 16;

				}
			}
			catch (SpreadsheetCalculationException) { return 16; }
		}

		public static object N(IList<Expression> parameters, ExpressionContext context)
		{
			// Unlike TYPE, errors from evaluation are not caught and propagate to the caller.
			// Booleans become 1 or 0, every numeric type is widened to double, and dates use the
			// context's date-to-number conversion. Text, null and other objects give 0.
			var val = parameters[0].EvaluateAsSingleValue(context);
			switch (Convert.GetTypeCode(val))
			{
				case TypeCode.Boolean: return ((bool) val) ? 1.0 : 0.0;
				case TypeCode.Byte: return (double) (byte) val;
				case TypeCode.SByte: return (double) (sbyte) val;
				case TypeCode.Int16: return (double) (short) val;
				case TypeCode.UInt16: return (double) (ushort) val;
				case TypeCode.Int32: return (double) (int) val;
				case TypeCode.UInt32: return (double) (uint) val;
				case TypeCode.Int64: return (double) (long) val;
				case TypeCode.UInt64: return (double) (ulong) val;
				case TypeCode.Single: return (double) (float) val;
				case TypeCode.Double: return (double) val;
				case TypeCode.Decimal: return (double) (decimal) val;
				case TypeCode.DateTime: return context.ConvertDateToDouble((DateTime) val);
				default: return 0.0;
			}
		}
	}
}
