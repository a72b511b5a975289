/*
 * Represents one formula step as an operation plus up to three FixedCoord operands, and converts
 * it between token text, a computed double and a display string. Parse splits a space-separated
 * line and looks the first token up in _strToOp. FormatText writes it back through _opToStr,
 * choosing how many operands to emit from _operationOperandCount. Evaluate resolves each operand
 * it needs against the same PageLayoutOptions and combines the results per operation. Both
 * per-operation arrays are indexed by the operation's numeric value, so their order must follow
 * the enum's order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/// <summary>
/// All four fields are readonly and set only in the constructor, so Equals and GetHashCode give the
/// same answer for the life of a value.
/// </summary>
internal readonly struct FormulaTerm : IEquatable<FormulaTerm>, IFormattable
{
	#region FormulaTerm(...)

	// Backing fields.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CalculatorOperation _operation;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FixedCoord _operand1;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FixedCoord _operand2;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FixedCoord _operand3;

	// Ctor.
	public FormulaTerm(CalculatorOperation operation, FixedCoord operand1, FixedCoord operand2 = default, FixedCoord operand3 = default)
	{
		// Omitted operands take default(FixedCoord); Equals still compares all three slots, so
		// unused slots count toward equality.
		_operation = operation;
		_operand1 = operand1;
		_operand2 = operand2;
		_operand3 = operand3;
	}

	#endregion

	#region All.

	/// <summary>
	/// Separator for Parse; together with RemoveEmptyEntries, a run of spaces counts as a single
	/// break.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly char[] _spaceCharArray = new[] { ' ' };

	/// <summary>
	/// Maps each operation's text token to its enum member, with eighteen entries including
	/// Unknown. Parse looks tokens up here, and a token that is not a key throws
	/// KeyNotFoundException.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, CalculatorOperation> _strToOp = new Dictionary<string, CalculatorOperation>
	{
		{ ResourceStrings.GetString(-1865031096), CalculatorOperation.Unknown },
		{ ResourceStrings.GetString(-1865030978), CalculatorOperation.MultiplyDivide },
		{ ResourceStrings.GetString(-1865031003), CalculatorOperation.AddSubtract },
		{ ResourceStrings.GetString(-1865030996), CalculatorOperation.AddDivide },
		{ ResourceStrings.GetString(-1865031021), CalculatorOperation.IfElse },
		{ ResourceStrings.GetString(-1865009686), CalculatorOperation.AbsoluteValue },
		{ ResourceStrings.GetString(-1865031014), CalculatorOperation.ArcTan },
		{ ResourceStrings.GetString(-1865031040), CalculatorOperation.CosineArcTan },
		{ ResourceStrings.GetString(-1865009712), CalculatorOperation.Cosine },
		{ ResourceStrings.GetString(-1865009666), CalculatorOperation.MaximumValue },
		{ ResourceStrings.GetString(-1865156478), CalculatorOperation.MinimumValue },
		{ ResourceStrings.GetString(-1865009692), CalculatorOperation.Modulo },
		{ ResourceStrings.GetString(-1865030923), CalculatorOperation.PinTo },
		{ ResourceStrings.GetString(-1865030917), CalculatorOperation.SineArcTan },
		{ ResourceStrings.GetString(-1865009790), CalculatorOperation.Sine },
		{ ResourceStrings.GetString(-1865010115), CalculatorOperation.SquareRoot },
		{ ResourceStrings.GetString(-1865292029), CalculatorOperation.Tangent },
		{ ResourceStrings.GetString(-1865397158), CalculatorOperation.LiteralValue }
	};

	/// <summary>
	/// Inverse of _strToOp, built once at type initialization. ToDictionary throws if two entries
	/// shared an operation, so each operation must appear only once in _strToOp.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<CalculatorOperation, string> _opToStr = _strToOp.ToDictionary(a => a.Value, a => a.Key);

	/// <summary>
	/// Read at index (int)operation. Each count is 1, 2 or 3 and decides how many operands
	/// FormatText writes after the operation token.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly int[] _operationOperandCount = new[] { 3, 3, 3, 3, 3, 1, 2, 3, 2, 2, 2, 3, 3, 3, 2, 1, 2, 1 };

	/// <summary>
	/// Composite format strings read at index (int)operation. ToString fills placeholders 0, 1 and
	/// 2 with the three formatted operands, so each string may use any subset of them.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly string[] _operationFormatString = new[]
	{
		ResourceStrings.GetString(-1865030944),
		ResourceStrings.GetString(-1865030950),
		ResourceStrings.GetString(-1865031374),
		ResourceStrings.GetString(-1865031382),
		ResourceStrings.GetString(-1865031422),
		ResourceStrings.GetString(-1865031304),
		ResourceStrings.GetString(-1865031319),
		ResourceStrings.GetString(-1865031359),
		ResourceStrings.GetString(-1865031250),
		ResourceStrings.GetString(-1865031271),
		ResourceStrings.GetString(-1865031179),
		ResourceStrings.GetString(-1865031199),
		ResourceStrings.GetString(-1865031217),
		ResourceStrings.GetString(-1865031649),
		ResourceStrings.GetString(-1865031556),
		ResourceStrings.GetString(-1865031593),
		ResourceStrings.GetString(-1865031609),
		ResourceStrings.GetString(-1865216877)
	};

	#endregion

	#region Public methods.

	public CalculatorOperation GetKind() => _operation;
	public FixedCoord GetFirst() => _operand1;
	public FixedCoord GetSecond() => _operand2;
	public FixedCoord GetThird() => _operand3;

	public static FormulaTerm Parse(string s)
	{
		// RemoveEmptyEntries drops leading, trailing and doubled spaces, so the token positions
		// below are not shifted by extra whitespace.
		var parts = s.Split(_spaceCharArray, StringSplitOptions.RemoveEmptyEntries);
		// At least two tokens are required, because parts[1] is read unconditionally and a line
		// with only the operation token throws IndexOutOfRangeException. A missing third or fourth
		// token is passed to FixedCoord.Parse as null, and tokens past the fourth are ignored.
		return new FormulaTerm(_strToOp[parts[0]], FixedCoord.Parse(parts[1]), FixedCoord.Parse(parts.Length > 2 ? parts[2] : null), FixedCoord.Parse(parts.Length > 3 ? parts[3] : null));
	}

	/// <summary>
	/// The same separator goes before each operand, so the output keeps the token order Parse
	/// reads. The table holds only 1, 2 and 3, so the throwing arm is not reached for an index
	/// inside the table; an operation value past the table's end throws IndexOutOfRangeException
	/// first.
	/// </summary>
	public string FormatText() => _operationOperandCount[(int)GetKind()] switch
	{
		1 => $"{_opToStr[GetKind()]}{ResourceStrings.GetString(-1865220374)}{GetFirst()}",
		2 => $"{_opToStr[GetKind()]}{ResourceStrings.GetString(-1865220374)}{GetFirst()}{ResourceStrings.GetString(-1865220374)}{GetSecond()}",
		3 => $"{_opToStr[GetKind()]}{ResourceStrings.GetString(-1865220374)}{GetFirst()}{ResourceStrings.GetString(-1865220374)}{GetSecond()}{ResourceStrings.GetString(-1865220374)}{GetThird()}",
		_ => throw new InvalidOperationException()
	};

	/// <summary>
	/// Both IfElse branches are evaluated before the test, so every operand that case uses is
	/// computed. Division follows double rules, so a zero third operand gives infinity or NaN
	/// rather than an exception. Modulo returns the length sqrt(a²+b²+c²): for example 3, 4, 0
	/// gives 5. PinTo clamps the second operand into [first, third]: 0, 15, 10 gives 10, and if
	/// first exceeds third, first wins. Unknown and any unlisted value throw.
	/// </summary>
	public double Evaluate(PageLayoutOptions options) => GetKind() switch
	{
		CalculatorOperation.MultiplyDivide => GetFirst().Evaluate(options) * GetSecond().Evaluate(options) / GetThird().Evaluate(options),
		CalculatorOperation.AddSubtract => GetFirst().Evaluate(options) + GetSecond().Evaluate(options) - GetThird().Evaluate(options),
		CalculatorOperation.AddDivide => (GetFirst().Evaluate(options) + GetSecond().Evaluate(options)) / GetThird().Evaluate(options),
		CalculatorOperation.IfElse => (GetFirst().Evaluate(options), GetSecond().Evaluate(options), GetThird().Evaluate(options)) switch { var (c1, c2, c3) => c1 > 0 ? c2 : c3 },
		CalculatorOperation.AbsoluteValue => GetFirst().Evaluate(options) switch { var v1 => v1 < 0d ? -v1 : v1 },
		CalculatorOperation.ArcTan => RadiansToScaledAngle(Math.Atan2(GetSecond().Evaluate(options), GetFirst().Evaluate(options))),
		CalculatorOperation.CosineArcTan => GetFirst().Evaluate(options) * Math.Cos(Math.Atan2(GetThird().Evaluate(options), GetSecond().Evaluate(options))),
		CalculatorOperation.Cosine => GetFirst().Evaluate(options) * Math.Cos(ScaledAngleToRadians(GetSecond().Evaluate(options))),
		CalculatorOperation.MaximumValue => (GetFirst().Evaluate(options), GetSecond().Evaluate(options)) switch { var (v2, v3) => v2 > v3 ? v2 : v3 },
		CalculatorOperation.MinimumValue => (GetFirst().Evaluate(options), GetSecond().Evaluate(options)) switch { var (v4, v5) => v4 < v5 ? v4 : v5 },
		CalculatorOperation.Modulo => (GetFirst().Evaluate(options), GetSecond().Evaluate(options), GetThird().Evaluate(options)) switch { var (m1, m2, m3) => Math.Sqrt(m1 * m1 + m2 * m2 + m3 * m3) },
		CalculatorOperation.PinTo => (GetFirst().Evaluate(options), GetSecond().Evaluate(options), GetThird().Evaluate(options)) switch { var (v7, v6, v8) => v6 < v7 ? v7 : v6 > v8 ? v8 : v6 },
		CalculatorOperation.SineArcTan => GetFirst().Evaluate(options) * Math.Sin(Math.Atan2(GetThird().Evaluate(options), GetSecond().Evaluate(options))),
		CalculatorOperation.Sine => GetFirst().Evaluate(options) * Math.Sin(ScaledAngleToRadians(GetSecond().Evaluate(options))),
		CalculatorOperation.SquareRoot => Math.Sqrt(GetFirst().Evaluate(options)),
		CalculatorOperation.Tangent => GetFirst().Evaluate(options) * Math.Tan(ScaledAngleToRadians(GetSecond().Evaluate(options))),
		CalculatorOperation.LiteralValue => GetFirst().Evaluate(options),
		_ => throw new InvalidOperationException()
	};
	/// <summary>
	/// One full turn is 60000 * 360 = 21,600,000 units, which is 60000 per degree. For example,
	/// atan2(1, 1) = π/4 becomes 2,700,000. The integer product is formed before the division by
	/// the double 2π.
	/// </summary>
	private static double RadiansToScaledAngle(double v) => 60000 * 360 / (2 * Math.PI) * v;
	/// <summary>
	/// Inverse of RadiansToScaledAngle, applied by Cosine, Sine and Tangent to their second
	/// operand; 5,400,000 units give π/2 radians.
	/// </summary>
	internal static double ScaledAngleToRadians(double v) => v / (60000 * 360 / (2 * Math.PI));
	/// <summary>
	/// Scales by 20 * 635 = 12,700 per point, so 1.5 becomes 19,050; EmuToPoints divides by the
	/// same factor.
	/// </summary>
	internal static double PointsToEmu(double v) => 20 * 635 * v;
	internal static double EmuToPoints(double v) => v / (20 * 635d);

	/// <summary>
	/// Hashes the same four parts that Equals compares, so equal terms hash equally.
	/// </summary>
	public override int GetHashCode() => HashCombiner.Combine((int)GetKind(), GetFirst().GetHashCode(), GetSecond().GetHashCode(), GetThird().GetHashCode());
	public bool Equals(FormulaTerm other) => _operation == other._operation && _operand1.Equals(other._operand1) && _operand2.Equals(other._operand2) && _operand3.Equals(other._operand3);
	public override bool Equals(object? obj) => obj is FormulaTerm v && Equals(v);
	public override string ToString() => ToString(null, null);
	/// <summary>
	/// All three operands are formatted with the caller's format and provider, even when the
	/// operation uses fewer; the kind-indexed format string decides which of them appear.
	/// ToString() passes null for both, so string.Format falls back to the current culture.
	/// </summary>
	public string ToString(string? format, IFormatProvider? formatProvider) => string.Format(formatProvider, _operationFormatString[(int)GetKind()], _operand1.ToString(format, formatProvider), _operand2.ToString(format, formatProvider), _operand3.ToString(format, formatProvider));
	public static bool operator ==(FormulaTerm r, FormulaTerm s) => r.Equals(s);
	public static bool operator !=(FormulaTerm r, FormulaTerm s) => !(r == s);

	#endregion
}
