/*
 * Implements a two-argument worksheet function. It turns the criteria argument into a matcher,
 * hands the matcher and the range to ValueEvaluator, and returns the number computed there.
 * Numbers, booleans and errors become equality criteria. Text may start with an operator such as
 * >= or <>, and the rest is read first as a boolean, then as a number, then as an error name, and
 * finally as text that may hold ? and * wildcards. Each criteria class decides for each kind of
 * cell whether it matches, using the operator code to interpret a comparison.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal sealed class PairMinimum : FormulaFunctionBase
{
	/// <summary>
	/// An operator holds its prefix text and a code: 0 none, 1 equal, 2 not equal, 3 less or equal,
	/// 4 less, 5 greater, 6 greater or equal. None behaves like equal.
	/// </summary>
	internal sealed class CriteriaOperator
	{
		private string text;

		private int code;

		public static readonly CriteriaOperator None = Create(string.Empty, 0);

		public static readonly CriteriaOperator Equal = Create(StringTable.GetLabel(-535704661), 1);

		public static readonly CriteriaOperator NotEqual = Create(StringTable.GetLabel(-535704612), 2);

		public static readonly CriteriaOperator LessOrEqual = Create(StringTable.GetLabel(-535704647), 3);

		public static readonly CriteriaOperator Less = Create(StringTable.GetLabel(-535704703), 4);

		public static readonly CriteriaOperator Greater = Create(StringTable.GetLabel(-535745726), 5);

		public static readonly CriteriaOperator GreaterOrEqual = Create(StringTable.GetLabel(-535704654), 6);

		private CriteriaOperator(string text, int code)
		{
			this.text = text;
			this.code = code;
		}

		private static CriteriaOperator Create(string text, int code)
		{
			return new CriteriaOperator(text, code);
		}

		public int GetOperatorLength()
		{
			return text.Length;
		}

		public int GetOperatorCode()
		{
			return code;
		}

		/// <summary>
		/// Reads at most two leading characters. "&lt;&gt;x" gives NotEqual, "&lt;=x" LessOrEqual,
		/// "&lt;x" Less and "=x" Equal, while empty text or any other first character gives None.
		/// The caller then strips GetOperatorLength characters.
		/// </summary>
		public static CriteriaOperator Parse(string value)
		{
			int length = value.Length;
			if (length < 1)
			{
				return None;
			}
			switch (value[0])
			{
			case '=':
				return Equal;
			case '>':
				if (length > 1 && value[1] == '=')
				{
					return GreaterOrEqual;
				}
				return Greater;
			case '<':
				if (length > 1)
				{
					switch (value[1])
					{
					case '=':
						return LessOrEqual;
					case '>':
						return NotEqual;
					}
				}
				return Less;
			default:
				return None;
			}
		}

		/// <summary>
		/// A true/false match result can only be kept or inverted, so ordering operators throw
		/// here.
		/// </summary>
		public bool Matches(bool matched)
		{
			switch (code)
			{
			case 0:
			case 1:
				return matched;
			case 2:
				return !matched;
			default:
				throw new Exception(StringTable.GetLabel(-535694092) + text + StringTable.GetLabel(-535606213));
			}
		}

		/// <summary>
		/// Maps the sign of the cell-versus-criterion comparison. For example, -1 passes Less and
		/// LessOrEqual but fails Equal.
		/// </summary>
		public bool Matches(int comparison)
		{
			switch (code)
			{
			case 0:
			case 1:
				return comparison == 0;
			case 2:
				return comparison != 0;
			case 4:
				return comparison < 0;
			case 3:
				return comparison <= 0;
			case 5:
				return comparison > 0;
			case 6:
				return comparison >= 0;
			default:
				throw new Exception(StringTable.GetLabel(-535694092) + text + StringTable.GetLabel(-535606213));
			}
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(64);
			stringBuilder.Append(GetType().Name);
			stringBuilder.Append(StringTable.GetLabel(-535622967)).Append(text).Append(']');
			return stringBuilder.ToString();
		}

		public string GetText()
		{
			return text;
		}
	}

	internal sealed class WildcardCriteria : CriteriaBase
	{
		private string pattern;

		private CriteriaOperator criteriaOperator;

		private Regex regex;

		public WildcardCriteria(string pattern, CriteriaOperator op)
			: base(op)
		{
			this.pattern = pattern;
			criteriaOperator = op;
			int num = op.GetOperatorCode();
			// (uint)num <= 2 selects codes 0, 1 and 2. Ordering operators never get a regex, and
			// ToRegex returns null for text without wildcards, so both cases use the string
			// compare below.
			if ((uint)num <= 2u)
			{
				regex = ToRegex(pattern);
			}
			else
			{
				regex = null;
			}
		}

		public override bool __nf24f4c4bdbe4b764b52e7053(Expression value)
		{
			// A blank cell counts as empty text. It matches none or equal only when the pattern is
			// empty, matches not equal only when the pattern is not empty, and never matches an
			// ordering operator.
			if (value is BlankCellValue)
			{
				switch (criteriaOperator.GetOperatorCode())
				{
				case 0:
				case 1:
					return pattern.Length == 0;
				case 2:
					return pattern.Length != 0;
				default:
					return false;
				}
			}
			if (!(value is StringPtg stringPtg))
			{
				return false;
			}
			string text = stringPtg.GetName();
			// When both the text and the pattern are empty, none and not equal match but equal
			// does not.
			if (text.Length < 1 && pattern.Length < 1)
			{
				switch (criteriaOperator.GetOperatorCode())
				{
				case 0:
					return true;
				case 1:
					return false;
				case 2:
					return true;
				default:
					return false;
				}
			}
			if (regex != null)
			{
				return Check(regex.IsMatch(text));
			}
			// The compare is culture-aware and case-insensitive, so with ">b" the text "C"
			// matches.
			return Check(string.Compare(text, pattern, StringComparison.CurrentCultureIgnoreCase));
		}

		/// <summary>
		/// Builds an anchored pattern. ? becomes ., * becomes the table label, ~ followed by * or ?
		/// becomes a one-character class, a lone ~ stays literal, and regex metacharacters are
		/// escaped. It returns null unless a wildcard or an escaped wildcard was seen. For example,
		/// "a~*b?" gives ^a[*]b.$ and "a.b" gives null.
		/// </summary>
		internal static Regex ToRegex(string value)
		{
			int length = value.Length;
			StringBuilder stringBuilder = new StringBuilder(length);
			stringBuilder.Append('^');
			bool flag = false;
			for (int i = 0; i < length; i++)
			{
				char c = value[i];
				switch (c)
				{
				case '?':
					flag = true;
					stringBuilder.Append('.');
					continue;
				case '*':
					flag = true;
					stringBuilder.Append(StringTable.GetLabel(-535694273));
					continue;
				case '~':
					if (i + 1 < length)
					{
						c = value[i + 1];
						if (c == '*' || c == '?')
						{
							flag = true;
							stringBuilder.Append('[').Append(c).Append(']');
							i++;
							continue;
						}
					}
					stringBuilder.Append('~');
					continue;
				case '$':
				case '(':
				case ')':
				case '.':
				case '[':
				case ']':
				case '^':
				case '+':
				case '{':
				case '}':
				case '|':
				case '\\':
					stringBuilder.Append('\\').Append(c);
					continue;
				}
				stringBuilder.Append(c);
			}
			stringBuilder.Append('$');
			if (flag)
			{
				return new Regex(stringBuilder.ToString(), RegexOptions.IgnoreCase);
			}
			return null;
		}

		/// <summary>
		/// Shows the regex pattern when one was built, otherwise the raw text.
		/// </summary>
		protected override string GetOperandText()
		{
			if (regex == null)
			{
				return pattern;
			}
			return regex.ToString();
		}
	}

	private sealed class ErrorCriteria : CriteriaBase
	{
		private int errorCode;

		public ErrorCriteria(int errorCode, CriteriaOperator op)
			: base(op)
		{
			this.errorCode = errorCode;
		}

		protected override string GetOperandText()
		{
			return klh.cgvn(errorCode);
		}

		/// <summary>
		/// Only error values match. Comparing by code difference lets every operator apply; for
		/// example, equal passes when the two codes are the same.
		/// </summary>
		public override bool __nf24f4c4bdbe4b764b52e7053(Expression value)
		{
			if (value is ErrorValue errorValue)
			{
				int num = errorValue.unf();
				return Check(num - errorCode);
			}
			return false;
		}
	}

	/// <summary>
	/// Shared base of the criteria classes: it keeps the operator and routes both kinds of result
	/// through it. Subclasses supply the per-cell test __nf24f4c4bdbe4b764b52e7053 and the operand
	/// text that ToString shows.
	/// </summary>
	internal abstract class CriteriaBase : Comparer2
	{
		private CriteriaOperator criteriaOperator;

		protected abstract string GetOperandText();

		public abstract bool __nf24f4c4bdbe4b764b52e7053(Expression value);

		protected CriteriaBase(CriteriaOperator op)
		{
			criteriaOperator = op;
		}

		protected int GetOperatorCode()
		{
			return criteriaOperator.GetOperatorCode();
		}

		protected bool Check(int comparison)
		{
			return criteriaOperator.Matches(comparison);
		}

		protected bool Check(bool matched)
		{
			return criteriaOperator.Matches(matched);
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder(64);
			stringBuilder.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
			stringBuilder.Append(criteriaOperator.GetText());
			stringBuilder.Append(GetOperandText());
			stringBuilder.Append(']');
			return stringBuilder.ToString();
		}
	}

	private sealed class BooleanCriteria : CriteriaBase
	{
		private int value;

		/// <summary>
		/// Stored as 0 or 1 so that booleans can be compared by subtraction.
		/// </summary>
		public BooleanCriteria(bool value, CriteriaOperator op)
			: base(op)
		{
			this.value = ToInt(value);
		}

		private static int ToInt(bool value)
		{
			if (!value)
			{
				return 0;
			}
			return 1;
		}

		public override bool __nf24f4c4bdbe4b764b52e7053(Expression operand)
		{
			// Text never matches a boolean criterion, not even under not equal.
			if (operand is StringPtg)
			{
				return false;
			}
			int num;
			if (operand is BooleanOperand booleanOperand)
			{
				num = ToInt(booleanOperand.GetValue());
			}
			else
			{
				// Blank cells and numbers match only under not equal; any other kind of value
				// never matches.
				if (operand is BlankCellValue)
				{
					if (GetOperatorCode() == 2)
					{
						return true;
					}
					return false;
				}
				if (operand is NumberValue)
				{
					if (GetOperatorCode() == 2)
					{
						return true;
					}
					return false;
				}
				return false;
			}
			// For example, the criterion TRUE with > against FALSE gives 0 - 1 = -1, which fails.
			return Check(num - value);
		}

		protected override string GetOperandText()
		{
			// Uses the same two table labels that ParseBoolean accepts.
			if (value != 1)
			{
				return StringTable.GetLabel(-535726731);
			}
			return StringTable.GetLabel(-535675958);
		}
	}

	private sealed class NumberCriteria : CriteriaBase
	{
		private double value;

		public NumberCriteria(double value, CriteriaOperator op)
			: base(op)
		{
			this.value = value;
		}

		public override bool __nf24f4c4bdbe4b764b52e7053(Expression operand)
		{
			double val;
			// For text cells, none and equal parse the text and match when it equals the number,
			// so the text "5" matches 5. Unparsable text fails, not equal always matches, and
			// ordering operators never match.
			if (operand is StringPtg stringPtg)
			{
				switch (GetOperatorCode())
				{
				case 0:
				case 1:
				{
					double num = ValueConverter3.ParseDouble(stringPtg.GetName());
					if (double.IsNaN(num))
					{
						return false;
					}
					return value == num;
				}
				case 2:
					return true;
				default:
					return false;
				}
			}
			if (operand is NumberValue numberValue)
			{
				val = numberValue.ToDouble();
			}
			else
			{
				// Blank cells match only under not equal; booleans, errors and other kinds of
				// value never match.
				if (operand is BlankCellValue)
				{
					if (GetOperatorCode() == 2)
					{
						return true;
					}
					return false;
				}
				return false;
			}
			return Check(val.CompareTo(value));
		}

		protected override string GetOperandText()
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// References and single cell positions go to different ValueEvaluator routines; any other
	/// expression type throws ArgumentException.
	/// </summary>
	private double EvaluateRange(Expression range, Comparer2 criteria)
	{
		if (range is ReferenceValue reference)
		{
			return ValueEvaluator.bwge(reference, criteria);
		}
		if (range is ICellPosition position)
		{
			return ValueEvaluator.bwgg(position, criteria);
		}
		throw new ArgumentException(StringTable.GetLabel(-535694135) + range.GetType().Name + StringTable.GetLabel(-535621368));
	}

	/// <summary>
	/// Coded exceptions become their error values, so an argument that fails to evaluate yields an
	/// ErrorCriteria instead of propagating.
	/// </summary>
	private static Expression EvaluateArgument(Expression argument, int row, int column)
	{
		try
		{
			return ValueConverter3.EvaluateValue(argument, row, (short)column);
		}
		catch (CodedException ex)
		{
			return ex.Error();
		}
	}

	/// <summary>
	/// The parse order matters: once the operator is stripped, a boolean word wins over a number, a
	/// number over an error name, and anything left is wildcard text. For example, "&gt;=10" gives
	/// NumberCriteria(10, GreaterOrEqual) and "&lt;&gt;ab*" gives WildcardCriteria("ab*",
	/// NotEqual).
	/// </summary>
	private static Comparer2 CreateStringCriteria(StringPtg text)
	{
		string value = text.GetName();
		CriteriaOperator op = CriteriaOperator.Parse(value);
		value = value.Substring(op.GetOperatorLength());
		bool? booleanValue = ParseBoolean(value);
		if (booleanValue.HasValue)
		{
			return new BooleanCriteria(booleanValue.Value, op);
		}
		double number = ValueConverter3.ParseDouble(value);
		if (!double.IsNaN(number))
		{
			return new NumberCriteria(number, op);
		}
		ErrorValue error = ParseError(value);
		if (error != null)
		{
			return new ErrorCriteria(error.unf(), op);
		}
		return new WildcardCriteria(value, op);
	}

	/// <summary>
	/// Values other than text carry no operator and so test for equality; only text can hold an
	/// operator prefix.
	/// </summary>
	public static Comparer2 CreateCriteria(Expression argument, int row, int column)
	{
		Expression value = EvaluateArgument(argument, row, column);
		if (value is NumberValue numberValue)
		{
			return new NumberCriteria(numberValue.ToDouble(), CriteriaOperator.None);
		}
		if (value is BooleanOperand booleanOperand)
		{
			return new BooleanCriteria(booleanOperand.GetValue(), CriteriaOperator.None);
		}
		if (value is StringPtg stringPtg)
		{
			return CreateStringCriteria(stringPtg);
		}
		if (value is ErrorValue errorValue)
		{
			return new ErrorCriteria(errorValue.unf(), CriteriaOperator.None);
		}
		// The shared blank instance, matched by reference, yields null, which Interpolate turns
		// into NumberValue.bkug without scanning the range. Any other kind of value throws.
		if (ReferenceEquals(value, BlankCellValue.bolx))
		{
			return null;
		}
		throw new Exception(StringTable.GetLabel(-535694296) + value.GetType().Name + StringTable.GetLabel(-535621368));
	}

	/// <summary>
	/// Requires at least four characters starting with '#', then compares case-sensitively against
	/// seven table labels.
	/// </summary>
	private static ErrorValue ParseError(string text)
	{
		if (text.Length < 4 || text[0] != '#')
		{
			return null;
		}
		if (text.Equals(StringTable.GetLabel(-535718336)))
		{
			return ErrorValue.umt;
		}
		if (text.Equals(StringTable.GetLabel(-535718275)))
		{
			return ErrorValue.umu;
		}
		if (text.Equals(StringTable.GetLabel(-535718293)))
		{
			return ErrorValue.umv;
		}
		if (text.Equals(StringTable.GetLabel(-535717479)))
		{
			return ErrorValue.umw;
		}
		if (text.Equals(StringTable.GetLabel(-535717483)))
		{
			return ErrorValue.umx;
		}
		if (text.Equals(StringTable.GetLabel(-535717502)))
		{
			return ErrorValue.umy;
		}
		if (text.Equals(StringTable.GetLabel(-535717442)))
		{
			return ErrorValue.umz;
		}
		return null;
	}

	/// <summary>
	/// The first letter filters the candidates before an ordinal, case-insensitive compare with the
	/// whole text, so any casing of the two table labels is accepted.
	/// </summary>
	public static bool? ParseBoolean(string text)
	{
		if (text.Length < 1)
		{
			return null;
		}
		switch (text[0])
		{
		case 'T':
		case 't':
			if (StringTable.GetLabel(-535675958).Equals(text, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			break;
		case 'F':
		case 'f':
			if (StringTable.GetLabel(-535726731).Equals(text, StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}
			break;
		}
		return null;
	}

	public override Expression Interpolate(int row, int column, Expression range, Expression criteriaArgument)
	{
		Comparer2 criteria = CreateCriteria(criteriaArgument, row, column);
		if (criteria == null)
		{
			return NumberValue.bkug;
		}
		return new NumberValue(EvaluateRange(range, criteria));
	}
}
