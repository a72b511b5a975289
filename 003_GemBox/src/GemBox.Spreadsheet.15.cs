/*
 * Represents spreadsheet calculation errors as formula arguments, and defines a fixed set of token
 * descriptors with lookup helpers. CalculationErrorValue is a leaf Argument. Resolving it returns
 * itself, it has no children, and writing it appends its error text. Evaluating it throws a
 * SpreadsheetCalculationException that carries the error, so the error travels up instead of
 * becoming a value. TokenInfo is an immutable record, GetAll yields its twelve predefined
 * instances in a fixed order, and the three Find methods scan that sequence and return the first
 * match or throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using GemBox.Spreadsheet.CalculationEngine;

internal sealed class CalculationErrorValue : Argument
{
	private readonly SpreadsheetCalculationError value;

	public CalculationErrorValue(SpreadsheetCalculationError value)
	{
		this.value = value;
	}

	/// <summary>
	/// Maps each error label text to its error kind. The collection initializer throws
	/// ArgumentException during type initialization if two labels are equal, so the eight keys must
	/// stay distinct.
	/// </summary>
	public static readonly IDictionary<string, SpreadsheetCalculationError> ErrorsByText = new Dictionary<string, SpreadsheetCalculationError>
	{
		{ StringTable.GetLabel(-535718336), SpreadsheetCalculationError.Null },
		{ StringTable.GetLabel(-535718275), SpreadsheetCalculationError.DivideByZero },
		{ StringTable.GetLabel(-535718293), SpreadsheetCalculationError.Value },
		{ StringTable.GetLabel(-535717479), SpreadsheetCalculationError.Reference },
		{ StringTable.GetLabel(-535717483), SpreadsheetCalculationError.Name },
		{ StringTable.GetLabel(-535717502), SpreadsheetCalculationError.Number },
		{ StringTable.GetLabel(-535717442), SpreadsheetCalculationError.NotAvailable },
		{ StringTable.GetLabel(-535534746), SpreadsheetCalculationError.Spill }
	};

	/// <summary>
	/// These shared instances, one per error kind, let callers reuse an error value without
	/// allocating a new one.
	/// </summary>
	public static readonly CalculationErrorValue NullError = new CalculationErrorValue(SpreadsheetCalculationError.Null);

	public static readonly CalculationErrorValue DivideByZeroError = new CalculationErrorValue(SpreadsheetCalculationError.DivideByZero);

	public static readonly CalculationErrorValue ValueError = new CalculationErrorValue(SpreadsheetCalculationError.Value);

	public static readonly CalculationErrorValue ReferenceError = new CalculationErrorValue(SpreadsheetCalculationError.Reference);

	public static readonly CalculationErrorValue NameError = new CalculationErrorValue(SpreadsheetCalculationError.Name);

	public static readonly CalculationErrorValue NumberError = new CalculationErrorValue(SpreadsheetCalculationError.Number);

	public static readonly CalculationErrorValue NotAvailableError = new CalculationErrorValue(SpreadsheetCalculationError.NotAvailable);

	public static readonly CalculationErrorValue SpillError = new CalculationErrorValue(SpreadsheetCalculationError.Spill);

	/// <summary>
	/// Error values always report the kind Literal.
	/// </summary>
	public override CellValueKind2 __nb6eddb032eba36fc28735157()
	{
		return CellValueKind2.Literal;
	}

	public SpreadsheetCalculationError GetError()
	{
		return value;
	}

	public string ErrorText()
	{
		// Both this method and the writer below get their text from
		// SpreadsheetCalculationException.GetErrorValue, so they produce identical text.
		return SpreadsheetCalculationException.GetErrorValue(value);
	}

	internal override void __n2424047c07da8e709cddbe82(StringBuilder sb, bool exportSimpleCellValueAsString, bool addSpace, DataConverterBase converter)
	{
		// A space goes before the text only when both flags are true. The non-short-circuit &
		// gives the same result as && for bool operands.
		if (exportSimpleCellValueAsString & addSpace)
		{
			sb.Append(' ');
		}
		sb.Append(SpreadsheetCalculationException.GetErrorValue(value));
	}

	public override object Evaluate(DataConverterBase context)
	{
		// Evaluating an error never yields a value. The error kind is carried in the exception
		// with an empty message and propagates through the evaluating caller.
		throw new SpreadsheetCalculationException(value, string.Empty);
	}

	public override Argument Resolve(DataConverterBase context)
	{
		// An error is already a final value, so resolution returns the same instance.
		return this;
	}

	public override IEnumerable<Argument> GetChildren()
	{
		// This is a leaf node, so the child sequence is empty.
		yield break;
	}
}

/// <summary>
/// An immutable token descriptor compared by value over all six fields. The constructor is private,
/// so the only other value is default(TokenInfo), whose strings are null.
/// </summary>
internal readonly struct TokenInfo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly string Symbol;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Id;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly string Text;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly int Precedence;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly string Alias;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly bool IsSpecial;

	private TokenInfo(string symbol, int id, string text, int precedence, string alias, bool isSpecial)
	{
		this.Symbol = symbol;
		this.Id = id;
		this.Text = text;
		this.Precedence = precedence;
		this.Alias = alias;
		this.IsSpecial = isSpecial;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Default = new TokenInfo(string.Empty, 0, string.Empty, 0, string.Empty, false);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token1 = new TokenInfo(StringTable.GetLabel(-535710702), 32772, StringTable.GetLabel(-535710706), 20, StringTable.GetLabel(-535710663), false);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token2 = new TokenInfo(StringTable.GetLabel(-535710680), 32780, StringTable.GetLabel(-535710682), 32, StringTable.GetLabel(-535710637), false);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token3 = new TokenInfo(StringTable.GetLabel(-535710652), 32781, StringTable.GetLabel(-535710606), 48, StringTable.GetLabel(-535710609), false);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token4 = new TokenInfo(StringTable.GetLabel(-535709808), 32782, StringTable.GetLabel(-535709810), 64, StringTable.GetLabel(-535709765), false);

	/// <summary>
	/// Token5 through Token11 share Id -1, so FindByCode(-1) returns Token5, the first of them in
	/// GetAll order. The others can only be reached through FindByText or FindByAnyName.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token5 = new TokenInfo(StringTable.GetLabel(-535709780), -1, StringTable.GetLabel(-535709780), 16, StringTable.GetLabel(-535709786), false);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token6 = new TokenInfo(StringTable.GetLabel(-535709740), -1, StringTable.GetLabel(-535709740), 16, StringTable.GetLabel(-535709746), true);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token7 = new TokenInfo(StringTable.GetLabel(-535709699), -1, StringTable.GetLabel(-535709699), 16, StringTable.GetLabel(-535709705), true);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token8 = new TokenInfo(StringTable.GetLabel(-535709722), -1, StringTable.GetLabel(-535709930), 16, StringTable.GetLabel(-535709945), true);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token9 = new TokenInfo(StringTable.GetLabel(-535709908), -1, StringTable.GetLabel(-535709860), 20, StringTable.GetLabel(-535709875), true);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token10 = new TokenInfo(StringTable.GetLabel(-535709838), -1, StringTable.GetLabel(-535709854), 64, StringTable.GetLabel(-535710062), true);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TokenInfo Token11 = new TokenInfo(StringTable.GetLabel(-535710073), -1, StringTable.GetLabel(-535710027), 28, StringTable.GetLabel(-535710046), true);

	/// <summary>
	/// Scans in GetAll order and returns the first entry whose Id equals code. For example, code
	/// 32780 returns Token2. An unmatched code throws EncryptionException rather than returning
	/// Default.
	/// </summary>
	public static TokenInfo FindByCode(int code)
	{
		foreach (TokenInfo value in GetAll())
		{
			if (value.Id == code)
			{
				return value;
			}
		}
		throw new EncryptionException(StringTable.GetLabel(-535709997));
	}

	public static TokenInfo FindByText(string text)
	{
		foreach (TokenInfo value in GetAll())
		{
			// Uses an ordinal, case-sensitive comparison against Text only; Symbol and Alias are
			// not consulted.
			if (value.Text.Equals(text))
			{
				return value;
			}
		}
		throw new EncryptionException(StringTable.GetLabel(-535709997));
	}

	public static TokenInfo FindByAnyName(string name)
	{
		foreach (TokenInfo value in GetAll())
		{
			// Matches Text or Symbol case-insensitively and ignores Alias. If a name matches the
			// Text of one entry and the Symbol of a later one, the earlier entry is returned.
			if (value.Text.Equals(name, StringComparison.OrdinalIgnoreCase) || value.Symbol.Equals(name, StringComparison.OrdinalIgnoreCase))
			{
				return value;
			}
		}
		throw new EncryptionException(StringTable.GetLabel(-535709997));
	}

	/// <summary>
	/// The order matters because every Find method returns the first match. Reordering these
	/// entries changes which of the Id -1 entries FindByCode returns.
	/// </summary>
	public static IEnumerable<TokenInfo> GetAll()
	{
		yield return TokenInfo.Default;
		yield return TokenInfo.Token1;
		yield return TokenInfo.Token2;
		yield return TokenInfo.Token3;
		yield return TokenInfo.Token4;
		yield return TokenInfo.Token5;
		yield return TokenInfo.Token6;
		yield return TokenInfo.Token7;
		yield return TokenInfo.Token8;
		yield return TokenInfo.Token9;
		yield return TokenInfo.Token10;
		yield return TokenInfo.Token11;
	}

	public static bool operator ==(TokenInfo left, TokenInfo right)
	{
		// Compares field by field, with strings compared by ordinal value through string ==.
		return left.Symbol == right.Symbol && left.Id == right.Id && left.Text == right.Text && left.Precedence == right.Precedence && left.Alias == right.Alias && left.IsSpecial == right.IsSpecial;
	}

	public static bool operator !=(TokenInfo left, TokenInfo right)
	{
		return !(left == right);
	}

	/// <summary>
	/// Equals delegates here, so boxed and unboxed comparisons follow the same six-field rule.
	/// </summary>
	public bool IsSameAs(TokenInfo other)
	{
		return this == other;
	}

	public override bool Equals(object other)
	{
		if (other is TokenInfo)
		{
			TokenInfo tokenInfo = (TokenInfo)other;
			return this.IsSameAs(tokenInfo);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Combines the same six fields that == compares, multiplying by 397 between each XOR, so
		// equal tokens always hash equally. Null strings count as 0, which keeps
		// default(TokenInfo) from throwing here.
		return ((((((this.Symbol != null) ? this.Symbol.GetHashCode() : 0) * 397 ^ this.Id) * 397 ^ ((this.Text != null) ? this.Text.GetHashCode() : 0)) * 397 ^ this.Precedence) * 397 ^ ((this.Alias != null) ? this.Alias.GetHashCode() : 0)) * 397 ^ this.IsSpecial.GetHashCode();
	}
}
