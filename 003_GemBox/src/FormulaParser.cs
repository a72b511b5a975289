/*
 * Turns cell text into an expression tree. ResolveFunction sends text that starts with '=' to the
 * recursive parser and turns anything else into a number or string literal. The parser methods
 * share the tokenizer field, which holds state for one parse at a time: it is created per parse
 * and cleared in a finally block. Each level reads CurrentToken, advances with NextToken and
 * returns with the first token after its own expression as current, which is how the caller picks
 * up its operator or closing delimiter. Identifiers are resolved against the registrations filled
 * by the constructor, and otherwise against cell references or unresolved names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet.CalculationEngine;

/// <summary>
/// Recursive-descent formula parser. Precedence from loosest to tightest: comparison,
/// concatenation, add/sub, mul/div, power, unary and percent, range/intersection, primary.
/// </summary>
internal sealed class FormulaParser : FunctionTable
{
	/// <summary>
	/// Non-null only while ResolveFunction is parsing a '=' formula.
	/// </summary>
	FormulaTokenizer2 tokenizer;

	/// <summary>
	/// Each call adds its functions to the inherited registrations, which ParseIdentifier looks up
	/// by name.
	/// </summary>
	public FormulaParser()
		: base(FunctionTable.DefaultCulture)
	{
		WorksheetFunctions.RegisterFunctions(this);
		DateFunctions.RegisterFunctions(this);
		TextFunctions.avzb(this);
		InfoFunctions.RegisterInfoFunctions(this);
		SpreadsheetFunctions.RegisterFunctions(this);
		dje_z8CGBTARCDKUYSGYAR8VSCCLD8ME6CWMMRXN4SBZ2AH2FFF7GHBTED_ejd.RegisterFunctions(this);
		FormulaFunctions.RegisterFunctions(this);
		StatisticalFunctions.RegisterFunctions(this);
		SpreadsheetFunctions2.RegisterFunctions(this);
		FinancialFunctions.RegisterFunctions(this);
	}

	/// <summary>
	/// Looks one token ahead: if it is not '(' the position is restored and null returned, which
	/// tells ParseIdentifier the identifier is not a call. An omitted argument becomes a null
	/// literal, so '=SUM(,1)' gives [null, 1], '=SUM(1,,2)' gives [1, null, 2] and '=SUM(1,)' gives
	/// [1, null]. It returns with ')' still current, and ParsePrimary then advances past it.
	/// </summary>
	List<Argument> ParseArguments(CellEvaluator context)
	{
		var position = tokenizer.Position();
		tokenizer.NextToken();
		if (tokenizer.CurrentToken().svv() != FormulaTokenType.GroupOpen) { tokenizer.SetPosition(position); return null; }

		var parameters = new List<Argument>();
		tokenizer.NextToken();
		switch (tokenizer.CurrentToken().svv())
		{
			// Function call with round brackets but without any parameters.
			case FormulaTokenType.GroupClose:
				return parameters;
			// Function call with round brackets where first parameter is not specified (e.g. '=SUM(,1,2)').
			case FormulaTokenType.ParameterSeparator:
				parameters.Add(NullLiteralExpression.GetInstance());
				break;
			default:
				// No skip is needed here because NextToken already moved past '('.
				parameters.Add(ParseExpression(context));
				break;
		}

		while (tokenizer.CurrentToken().svv() == FormulaTokenType.ParameterSeparator)
		{
			// Moves past the separator; ParseNext is then called with false so the first token of
			// the argument is not skipped.
			tokenizer.NextToken();
			// Function call with round brackets where last parameter is not specified (e.g. '=SUM(1,2,)').
			if (tokenizer.CurrentToken().svv() == FormulaTokenType.GroupClose)
			{
				parameters.Add(NullLiteralExpression.GetInstance());
			}
			// Parameter is not specified (e.g. '=SUM(1,,2)').
			else if (tokenizer.CurrentToken().svv() == FormulaTokenType.ParameterSeparator)
			{
				parameters.Add(NullLiteralExpression.GetInstance());
			}
			else
			{
				parameters.Add(ParseNext(context, false));
			}
		}

		if (tokenizer.CurrentToken().svv() != FormulaTokenType.GroupClose)
		{
			throw new SpreadsheetParserException(StringTable.GetLabel(-535526241) + tokenizer.CurrentToken().svx().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535526221));
		}
		return parameters;
	}

	Argument ParseIdentifier(CellEvaluator context, out bool resolved)
	{
		// Error texts are checked before anything else, so a name found in the error table never
		// becomes a call or a reference.
		var text = (string)tokenizer.CurrentToken().svw();
		SpreadsheetCalculationError error;
		if (CalculationErrorValue.ErrorsByText.TryGetValue(text, out error))
		{
			resolved = true;
			return new CalculationErrorValue(error);
		}

		IList<Argument> parameters = ParseArguments(context);

		string prefix = null;
		string funcName = text;
		// Only the first prefix that matches (ordinal) is stripped, so the order of the prefixes
		// matters when one starts with another.
		foreach (string pref in FunctionCall.xla)
		{
			if (text.StartsWith(pref, StringComparison.Ordinal))
			{
				prefix = pref;
				funcName = text.Substring(pref.Length);
				break;
			}
		}

		resolved = true;
		ArrayFormulaInfo function;
		if (parameters != null)
		{
			if (!registrations.TryGetValue(funcName, out function))
			{
				// Unregistered calls go to the context with the full text, prefix included.
				return context.CreateFunctionCall(text, parameters);
			}

			return new FunctionCall(function, MarkByRefArguments(parameters, function), prefix);
		}
		else if (registrations.TryGetValue(funcName, out function) && function.cery())
		{
			return new FunctionCall(function, null, prefix);
		}
		else
		{
			var range = FormulaReference.Create(context.GetOriginCell().Parent.Parent, text, context.GetOriginCell().Parent, context.GetDependencyGraph(), context.GetOriginCell(), context.IsDirtyMarked(), false);
			// A reference whose Target is zero is still kept as a reference when the text ends
			// with the given label; otherwise the name stays unresolved for ParseRange to combine.
			if ((int)range.Target() != 0 || text.EndsWith(StringTable.GetLabel(-535717479), StringComparison.Ordinal))
			{
				return new CellReferenceOperand(range);
			}
			else
			{
				return new UnresolvedName(text);
			}
		}
	}

	/// <summary>
	/// Works on a copy, so the caller's list is left unchanged, and wraps each index that
	/// cesa().ciou() yields in ReferenceWrapper2. An index at or beyond the argument count makes
	/// the List indexer throw ArgumentOutOfRangeException.
	/// </summary>
	IList<Argument> MarkByRefArguments(IList<Argument> arguments, ArrayFormulaInfo function)
	{
		var list = new List<Argument>(arguments);
		foreach (int i in function.cesa().ciou())
		{
			list[i] = new ReferenceWrapper2(list[i]);
		}
		return list;
	}

	/// <summary>
	/// The current token is '(', which ParseNext skips; ')' must then be current, and ParsePrimary
	/// consumes it after this returns.
	/// </summary>
	IReferenceLink ParseParenthesized(CellEvaluator context)
	{
		var inner = ParseNext(context, true);
		if (tokenizer.CurrentToken().svv() != FormulaTokenType.GroupClose)
		{
			throw new SpreadsheetParserException(StringTable.GetLabel(-535526241) + tokenizer.CurrentToken().svx().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535526221));
		}
		return new IReferenceLink(inner);
	}

	/// <summary>
	/// The current token is '{' or a separator, so every element is parsed with a skip. The row
	/// separator starts a new row, so '{1,2' row-sep '3,4}' yields rows [[1,2],[3,4]] and a
	/// multi-dimensional array, while '{1,2}' has one row and becomes a flat array.
	/// </summary>
	Argument ParseArray(CellEvaluator context)
	{
		var rows = new List<IList<Argument>> { new List<Argument>() };
		rows[0].Add(ParseNext(context, true));
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.ParameterSeparator || tokenizer.CurrentToken().svv() == FormulaTokenType.MultiDimensionalArraySeparator)
		{
			if (tokenizer.CurrentToken().svv() == FormulaTokenType.MultiDimensionalArraySeparator)
			{
				rows.Add(new List<Argument>());
			}
			rows[rows.Count - 1].Add(ParseNext(context, true));
		}
		if (tokenizer.CurrentToken().svv() != FormulaTokenType.ArrayClose)
		{
			throw new SpreadsheetParserException(StringTable.GetLabel(-535526241) + tokenizer.CurrentToken().svx().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535526198));
		}
		if (rows.Count != 1)
		{
			return new MultiDimArrayExpression(rows);
		}
		else
		{
			return new PdfArray(rows[0]);
		}
	}

	/// <summary>
	/// Token types not listed in the switch leave the node null and end in the final exception. The
	/// advance at the end moves past the literal or identifier, or past the ')' or '}' that the
	/// nested call left current. For an identifier with no arguments, ParseArguments restored the
	/// position, so the identifier itself is what gets skipped.
	/// </summary>
	Argument ParsePrimary(CellEvaluator context)
	{
		Argument node = null;
		var resolved = true;
		switch (tokenizer.CurrentToken().svv())
		{
			case FormulaTokenType.Literal:
				node = new LiteralValue(tokenizer.CurrentToken().svw());
				break;
			case FormulaTokenType.Identifier:
				node = ParseIdentifier(context, out resolved);
				break;
			case FormulaTokenType.GroupOpen:
				node = ParseParenthesized(context);
				break;
			case FormulaTokenType.GroupClose:
				throw new SpreadsheetParserException(StringTable.GetLabel(-535526163) + tokenizer.CurrentToken().svx().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535526387));
			case FormulaTokenType.ArrayOpen:
				node = ParseArray(context);
				break;
			case FormulaTokenType.ArrayClose:
			case FormulaTokenType.MultiDimensionalArraySeparator:
				throw new SpreadsheetParserException(StringTable.GetLabel(-535526163) + tokenizer.CurrentToken().svx().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535526356));
		}

		if (node == null)
		{
			throw new SpreadsheetParserException(StringTable.GetLabel(-535526163) + tokenizer.CurrentToken().svx().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535526325));
		}
		if (resolved)
		{
			tokenizer.NextToken();
		}
		return node;
	}

	Argument ParseRange(CellEvaluator context)
	{
		var left = ParsePrimary(context);
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.RangeOperator)
		{
			tokenizer.NextToken();
			var right = ParsePrimary(context);
			// When either side is an unresolved name, the two texts are joined with the separator
			// label and tried as one reference; only if that also has a zero Target does it stay a
			// RangeOperator.
			if (left is UnresolvedName || right is UnresolvedName)
			{
				var rangeName = left?.ToString() + StringTable.GetLabel(-535622782) + right?.ToString();
				var rangeReference = FormulaReference.Create(context.GetOriginCell().Parent.Parent, rangeName, context.GetOriginCell().Parent, context.GetDependencyGraph(), context.GetOriginCell(), context.IsDirtyMarked(), false);
				if ((int)rangeReference.Target() != 0)
				{
					left = new CellReferenceOperand(rangeReference);
				}
				else
				{
					left = new RangeOperator(left, right);
				}
			}
			else
			{
				left = new RangeOperator(left, right);
			}
		}

		// A range operator that can form a concrete cell range is replaced by that range.
		if (left is RangeOperator rangeOperator && rangeOperator.BuildCellRange() != null)
		{
			left = rangeOperator.BuildCellRange();
		}

		var operand = left as CellReferenceOperand;
		// An identifier that follows directly, with no operator between, is read as an
		// intersection. The recursion makes it right-nested: A B C becomes Intersection(A,
		// Intersection(B, C)). A cell reference with a zero Target is left alone.
		if (operand == null || (int)operand.GetToken().Target() != 0)
		{
			if (tokenizer.CurrentToken().svv() == FormulaTokenType.Identifier)
			{
				left = new IntersectionOperator(new Argument[] { left, ParseRange(context) });
			}
		}

		return left;
	}

	/// <summary>
	/// A leading sign binds tighter than '^' here, so '-2^2' parses as (-2)^2 = 4, and '--1' nests
	/// as Negative(Negative(1)). Any operator other than add or subtract in this token type throws.
	/// </summary>
	Argument ParseUnary(CellEvaluator context)
	{
		Argument node;
		if (tokenizer.CurrentToken().svv() == FormulaTokenType.OperatorAddSub)
		{
			UnaryKind op;
			switch ((ComparisonOperator)tokenizer.CurrentToken().svw())
			{
				case ComparisonOperator.Add: op = UnaryKind.Positive; break;
				case ComparisonOperator.Subtract: op = UnaryKind.Negative; break;
				default:
					throw new SpreadsheetParserException(StringTable.GetLabel(-535526291) + tokenizer.CurrentToken().svw().ToString() + StringTable.GetLabel(-535525492) + tokenizer.CurrentToken().svx().ToString(CultureInfo.InvariantCulture) + StringTable.GetLabel(-535607933));
			}
			tokenizer.NextToken();
			node = new UnaryExpression(op, ParseUnary(context));
		}
		else
		{
			node = ParseRange(context);
		}

		// '%' should be evaluated before '^' (e.g. '=2^2%^2' is evaluated as '=(2^(2%))^2', not as '=((2^2)%)^2').
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.OperatorPowMod && (ComparisonOperator)tokenizer.CurrentToken().svw() == ComparisonOperator.Modulo)
		{
			node = new UnaryExpression(UnaryKind.Percentage, node);
			tokenizer.NextToken();
		}
		return node;
	}

	/// <summary>
	/// Left-associative: '2^3^2' parses as (2^3)^2 = 64.
	/// </summary>
	Argument ParsePower(CellEvaluator context)
	{
		var left = ParseUnary(context);
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.OperatorPowMod)
		{
			var op = (ComparisonOperator)tokenizer.CurrentToken().svw();
			tokenizer.NextToken();
			var right = ParseUnary(context);
			left = new BinaryExpression(op, left, right);
		}
		return left;
	}

	/// <summary>
	/// Left-associative: '8/4/2' parses as (8/4)/2 = 1.
	/// </summary>
	Argument ParseMultiplicative(CellEvaluator context)
	{
		var left = ParsePower(context);
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.OperatorMulDiv)
		{
			var op = (ComparisonOperator)tokenizer.CurrentToken().svw();
			tokenizer.NextToken();
			var right = ParsePower(context);
			left = new BinaryExpression(op, left, right);
		}
		return left;
	}

	/// <summary>
	/// Left-associative: '10-3-2' parses as (10-3)-2 = 5.
	/// </summary>
	Argument ParseAdditive(CellEvaluator context)
	{
		var left = ParseMultiplicative(context);
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.OperatorAddSub)
		{
			var op = (ComparisonOperator)tokenizer.CurrentToken().svw();
			tokenizer.NextToken();
			var right = ParseMultiplicative(context);
			left = new BinaryExpression(op, left, right);
		}
		return left;
	}

	/// <summary>
	/// Builds left-nested concatenation nodes, one per concatenation operator.
	/// </summary>
	Argument ParseConcatenation(CellEvaluator context)
	{
		var left = ParseAdditive(context);
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.OperatorConcat)
		{
			var op = (ComparisonOperator)tokenizer.CurrentToken().svw();
			tokenizer.NextToken();
			var right = ParseAdditive(context);
			left = new BinaryExpression(op, left, right);
		}
		return left;
	}

	/// <summary>
	/// Lowest precedence and left-associative: '1&lt;2=TRUE' parses as (1&lt;2)=TRUE.
	/// </summary>
	Argument ParseExpression(CellEvaluator context)
	{
		var left = ParseConcatenation(context);
		while (tokenizer.CurrentToken().svv() == FormulaTokenType.OperatorCompare)
		{
			var op = (ComparisonOperator)tokenizer.CurrentToken().svw();
			tokenizer.NextToken();
			var right = ParseConcatenation(context);
			left = new BinaryExpression(op, left, right);
		}
		return left;
	}

	/// <summary>
	/// Callers pass true when the current token is still an opening delimiter or separator that
	/// must be skipped first.
	/// </summary>
	Argument ParseNext(CellEvaluator context, bool skipNextToken)
	{
		if (skipNextToken)
		{
			tokenizer.NextToken();
		}
		return ParseExpression(context);
	}

	/// <summary>
	/// Null or empty text returns null. The converter must be a CellEvaluator for '=' text. A
	/// leading apostrophe is dropped, but the rest still goes through number parsing, so "'12"
	/// becomes the number 12.
	/// </summary>
	public override Argument ResolveFunction(string formula, DataConverterBase converter)
	{
		if (string.IsNullOrEmpty(formula)) { return null; }

		int startIndex = 0;
		switch (formula[0])
		{
			case '\'':
				startIndex++;
				break;
			case '=':
				try
				{
					// The tokenizer starts at index 1, just past the '='.
					tokenizer = new FormulaTokenizer2(formula, 1, this);
					return ParseNext((CellEvaluator)(object)converter, true);
				}
				catch (SpreadsheetParserException exception)
				{
					// Parser errors get the origin cell attached and are rethrown with their stack
					// trace unchanged; any other exception is wrapped in a parser exception that
					// carries the cell.
					exception.cogc(((CellEvaluator)(object)converter).GetOriginCell());
					throw;
				}
				catch (Exception exception)
				{
					var parserException = new SpreadsheetParserException(StringTable.GetLabel(-535525455), exception);
					parserException.cogc(((CellEvaluator)(object)converter).GetOriginCell());
					throw parserException;
				}
				finally
				{
					tokenizer = null;
				}
		}

		Argument node;
		var valueText = formula.Substring(startIndex);
		double value;
		// NumberStyles.Float allows signs, a decimal point and an exponent but no thousands
		// separators, so "1,000" stays a string under a culture whose decimal mark is '.', while
		// "1,5" gives 1.5 under a culture whose decimal mark is ','.
		if (double.TryParse(valueText, NumberStyles.Float, converter.GetCulture(), out value))
		{
			node = new LiteralValue(value);
		}
		else
		{
			node = new LiteralValue(valueText);
		}
		return node;
	}
}
