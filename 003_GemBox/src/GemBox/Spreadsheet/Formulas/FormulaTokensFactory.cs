/*
 * Turns numeric formula token codes into token objects. One path reads a code byte from a buffer
 * and lets the chosen token parse the bytes after it. Another path builds a function token from a
 * function name, its reference, value or array class, and whether the function takes a fixed
 * number of arguments. The byte overload casts to the code enum and defers to the enum overload,
 * which maps each group of codes to one token type and throws ArgumentException for codes it does
 * not list. Name and 3D tokens get the worksheet, or its parent collection, when they are built.
 */
namespace GemBox.Spreadsheet.Formulas
{
	using System.Collections.Generic;

	using GemBox.Spreadsheet.Formulas.Tokens;

	/// <summary>
	/// Only static methods are exposed, and the private constructor keeps callers from creating
	/// instances.
	/// </summary>
	internal sealed class FormulaTokensFactory
	{
		private FormulaTokensFactory()
		{
		}

		/// <summary>
		/// Creates new instance of <see cref="FormulaToken"/> and loads data from specified <paramref name="data"/>
		/// starting at position <paramref name="index"/>.
		/// </summary>
		public static FormulaToken CreateFrom(ExcelWorksheet worksheet, byte[] data, int index)
		{
			// The byte at index is the token code and the token's own data starts right after it;
			// for index 5 the code is data[5] and Read starts at 6.
			byte code = data[index];

			// An unsupported code throws here, before any token data is read.
			FormulaToken formulaToken = FormulaTokensFactory.CreateFromCode(worksheet, code);

			formulaToken.Read(data, index + 1);

			return formulaToken;
		}

		public static FormulaToken CreateFunctionFromName(string functionName, FormulaTokenClass tokenClass, byte argumentCount)
		{
			FormulaToken formulaToken = null;

			var info = FormulaFunctionsTable.Instance[functionName];

			// Fixed-count functions get a Func token that stores only the name. Variable-count
			// functions get a FuncVar token that also stores argumentCount, so argumentCount
			// matters only on that path.
			if (info.IsFixedArgumentCount)
			{
				// The suffixes 1, 2 and 3 go with Reference, Variable and Array in that order, in
				// both switches.
				switch (tokenClass)
				{
					case FormulaTokenClass.Reference:
						formulaToken = new FunctionFormulaToken(FormulaTokenCode.Func1);
						break;
					case FormulaTokenClass.Variable:
						formulaToken = new FunctionFormulaToken(FormulaTokenCode.Func2);
						break;
					case FormulaTokenClass.Array:
						formulaToken = new FunctionFormulaToken(FormulaTokenCode.Func3);
						break;
				}

				// tokenClass must be one of the three handled values, because any other value
				// leaves formulaToken null at this call.
				formulaToken.DelayInitialize(new object[] { functionName });
			}
			else
			{
				switch (tokenClass)
				{
					case FormulaTokenClass.Reference:
						formulaToken = new FunctionVarFormulaToken(FormulaTokenCode.FuncVar1);
						break;
					case FormulaTokenClass.Variable:
						formulaToken = new FunctionVarFormulaToken(FormulaTokenCode.FuncVar2);
						break;
					case FormulaTokenClass.Array:
						formulaToken = new FunctionVarFormulaToken(FormulaTokenCode.FuncVar3);
						break;
				}

				formulaToken.DelayInitialize(new object[] { functionName, argumentCount });
			}

			return formulaToken;
		}

		/// <summary>
		/// Creates new instance of <see cref="FormulaToken"/> based on specified <paramref name="tokenCode"/> value.
		/// </summary>
		public static FormulaToken CreateFromCode(ExcelWorksheet worksheet, FormulaTokenCode tokenCode)
		{
			FormulaToken formulaToken = null;

			// Codes that differ only by their 1/2/3 class suffix share one token type, and the
			// code is passed through so the token keeps its class.
			switch (tokenCode)
			{
				// Binary operators.
				case FormulaTokenCode.Add:
				case FormulaTokenCode.Sub:
				case FormulaTokenCode.Mul:
				case FormulaTokenCode.Div:
				case FormulaTokenCode.Power:
				case FormulaTokenCode.Concat:
				case FormulaTokenCode.Lt:
				case FormulaTokenCode.Le:
				case FormulaTokenCode.Eq:
				case FormulaTokenCode.Ge:
				case FormulaTokenCode.Gt:
				case FormulaTokenCode.Ne:
				case FormulaTokenCode.Isect:
				case FormulaTokenCode.List:
				case FormulaTokenCode.Range:
					// A single type covers every binary operator, including the reference
					// operators intersection, list and range, told apart by the code it stores.
					formulaToken = new BinaryOperatorFormulaToken(tokenCode);
					break;

				// Unary operators.
				case FormulaTokenCode.Uplus:
				case FormulaTokenCode.Uminus:
				case FormulaTokenCode.Percent:
				case FormulaTokenCode.Parentheses:
					// Parentheses is built as a unary operator token wrapping one operand.
					formulaToken = new UnaryOperatorFormulaToken(tokenCode);
					break;

				// Other tokens.
				case FormulaTokenCode.MissArg:
					// These constant and missing-argument tokens each have exactly one code, so
					// their constructors take no code.
					formulaToken = new MissArgFormulaToken();
					break;
				case FormulaTokenCode.Str:
					formulaToken = new StrFormulaToken();
					break;
				case FormulaTokenCode.Exp:
				case FormulaTokenCode.Tbl:
				case FormulaTokenCode.Attr:
					formulaToken = new ControlFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.Err:
					formulaToken = new ErrFormulaToken();
					break;
				case FormulaTokenCode.Bool:
					formulaToken = new BoolFormulaToken();
					break;
				case FormulaTokenCode.Int:
					formulaToken = new IntFormulaToken();
					break;
				case FormulaTokenCode.Num:
					formulaToken = new NumFormulaToken();
					break;
				case FormulaTokenCode.Array1:
				case FormulaTokenCode.Array2:
				case FormulaTokenCode.Array3:
					formulaToken = new ArrayFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.Func1:
				case FormulaTokenCode.Func2:
				case FormulaTokenCode.Func3:
					formulaToken = new FunctionFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.FuncVar1:
				case FormulaTokenCode.FuncVar2:
				case FormulaTokenCode.FuncVar3:
					formulaToken = new FunctionVarFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.Name1:
				case FormulaTokenCode.Name2:
				case FormulaTokenCode.Name3:
					// Name tokens are the only non-3D tokens given the worksheet.
					formulaToken = new NameFormulaToken(tokenCode, worksheet);
					break;
				case FormulaTokenCode.Ref1:
				case FormulaTokenCode.Ref2:
				case FormulaTokenCode.Ref3:
					formulaToken = new RefFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.Area1:
				case FormulaTokenCode.Area2:
				case FormulaTokenCode.Area3:
					formulaToken = new AreaFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.RefErr1:
				case FormulaTokenCode.RefErr2:
				case FormulaTokenCode.RefErr3:
					formulaToken = new RefErrFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.RefN1:
				case FormulaTokenCode.RefN2:
				case FormulaTokenCode.RefN3:
					formulaToken = new RefNFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.AreaN1:
				case FormulaTokenCode.AreaN2:
				case FormulaTokenCode.AreaN3:
					formulaToken = new AreaNFormulaToken(tokenCode);
					break;
				// The default section sits in the middle, but C# matches case labels regardless of
				// order, so the 3D cases below still match and only unlisted codes throw.
				default:
					throw new System.ArgumentException(string.Concat("Unsupported FormulaTokeCode: ", tokenCode));
				case FormulaTokenCode.Ref3d1:
				case FormulaTokenCode.Ref3d2:
				case FormulaTokenCode.Ref3d3:
					// Ref3d tokens receive the worksheet as given, even when it is null.
					formulaToken = new Ref3dFormulaToken(worksheet, tokenCode);
					break;
				case FormulaTokenCode.Area3d1:
				case FormulaTokenCode.Area3d2:
				case FormulaTokenCode.Area3d3:
					// Area3d tokens receive the worksheet's parent collection instead, or null
					// when no worksheet is given.
					formulaToken = new Area3dFormulaToken(tokenCode, worksheet == null ? null : worksheet.ParentCollection);
					break;
				case FormulaTokenCode.RefErr3d1:
				case FormulaTokenCode.RefErr3d2:
				case FormulaTokenCode.RefErr3d3:
					formulaToken = new RefErr3dFormulaToken(tokenCode);
					break;
				case FormulaTokenCode.AreaErr3d1:
				case FormulaTokenCode.AreaErr3d2:
				case FormulaTokenCode.AreaErr3d3:
					formulaToken = new AreaErr3dFormulaToken(tokenCode);
					break;
			}

			// Every case that matches assigns a token, and unmatched codes throw, so this never
			// returns null.
			return formulaToken;
		}

		/// <summary>
		/// Creates new instance of <see cref="FormulaToken"/> based on specified <paramref name="code"/> value.
		/// </summary>
		public static FormulaToken CreateFromCode(ExcelWorksheet worksheet, byte code)
		{
			// The cast accepts any byte value; a byte that matches no listed code reaches the
			// default case and throws ArgumentException.
			return FormulaTokensFactory.CreateFromCode(worksheet, (FormulaTokenCode)code);
		}
	}
}
