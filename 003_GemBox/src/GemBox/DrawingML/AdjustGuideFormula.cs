/*
 * Represents one guide formula: a formula kind plus up to three argument values, parsed from
 * space-separated text and evaluated against an AdjustContext. Parse looks up the first token in
 * prefixes and passes the remaining tokens to AdjustValue.Parse. Calculate switches on the kind
 * and reads, through AdjustValue.GetValue, only the arguments that kind uses. Angles are converted
 * with ToRadians and FromRadians. ToString renders a readable expression by indexing formats with
 * the kind's numeric value. Equality and hashing compare the kind and all three arguments,
 * including unused defaulted ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace GemBox.DrawingML;

[ DebuggerDisplay( "{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}" ) ]
readonly
struct AdjustGuideFormula : IEquatable<AdjustGuideFormula>, IFormattable
{
	/// <summary>
	/// Parse splits on single spaces only, so tabs or other whitespace stay inside a token.
	/// </summary>
	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	static readonly char[] separator = { ' ' };

	/// <summary>
	/// Multiplier between points and path units, shared with AdjustPath.ToPath: FromPoints(2) gives
	/// 25400, and ToPoints(25400) gives 2.
	/// </summary>
	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	public const double
		PtToEmuFactor = 12700;

	/// <summary>
	/// Scale between radians and the angle units the arguments use. FromRadians multiplies by it
	/// and ToRadians divides by it, so the two round-trip.
	/// </summary>
	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	const double
		radToAngFactor = 3437746.770784939;

	#region Instance

	#region Properties

	public AdjustGuideFormulaType FormulaType { get; }
	public AdjustValue Argument1 { get; }
	public AdjustValue Argument2 { get; }
	public AdjustValue Argument3 { get; }

	#endregion

	#region Methods

	/// <summary>
	/// Arguments two and three fall back to the default AdjustValue, which is what one- and
	/// two-argument kinds such as abs, sqrt and val carry.
	/// </summary>
	public AdjustGuideFormula(
		AdjustGuideFormulaType formulaType,
		AdjustValue argument1,
		AdjustValue argument2 = default,
		AdjustValue argument3 = default )
	{
		FormulaType = formulaType;
		Argument1 = argument1;
		Argument2 = argument2;
		Argument3 = argument3;
	}

	/// <summary>
	/// value must be non-null and hold at least two tokens, the first an exact key of prefixes. An
	/// unknown key throws KeyNotFoundException and a missing second token throws
	/// IndexOutOfRangeException. Repeated spaces are skipped, missing third or fourth tokens pass
	/// null to AdjustValue.Parse, and tokens after the fourth are ignored. For example, "+-  a b c"
	/// yields AddSubtract with three parsed arguments.
	/// </summary>
	public static AdjustGuideFormula Parse( string value )
	{
		string[] tokens = value.Split( separator, StringSplitOptions.RemoveEmptyEntries );

		return new AdjustGuideFormula(
			prefixes[ tokens[ 0 ] ],
			AdjustValue.Parse( tokens[ 1 ] ),
			AdjustValue.Parse( tokens.Length > 2 ? tokens[ 2 ] : null ),
			AdjustValue.Parse( tokens.Length > 3 ? tokens[ 3 ] : null ) );
	}

	/// <summary>
	/// Maps each operator token to its kind. Keys are case-sensitive because the default string
	/// comparer is used.
	/// </summary>
	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	static readonly Dictionary<string, AdjustGuideFormulaType> prefixes = new()
	{
		["*/"] = AdjustGuideFormulaType.MultiplyDivide,
		["+-"] = AdjustGuideFormulaType.AddSubtract,
		["+/"] = AdjustGuideFormulaType.AddDivide,
		["?:"] = AdjustGuideFormulaType.IfElse,
		["abs"] = AdjustGuideFormulaType.AbsoluteValue,
		["at2"] = AdjustGuideFormulaType.ArcTan,
		["cat2"] = AdjustGuideFormulaType.CosineArcTan,
		["cos"] = AdjustGuideFormulaType.Cosine,
		["max"] = AdjustGuideFormulaType.MaximumValue,
		["min"] = AdjustGuideFormulaType.MinimumValue,
		["mod"] = AdjustGuideFormulaType.Modulo,
		["pin"] = AdjustGuideFormulaType.PinTo,
		["sat2"] = AdjustGuideFormulaType.SineArcTan,
		["sin"] = AdjustGuideFormulaType.Sine,
		["sqrt"] = AdjustGuideFormulaType.SquareRoot,
		["tan"] = AdjustGuideFormulaType.Tangent,
		["val"] = AdjustGuideFormulaType.LiteralValue,
	};

	/// <summary>
	/// Each case fetches only the arguments its kind reads, so unused arguments are never
	/// evaluated. A zero divisor follows double arithmetic and yields infinity or NaN instead of
	/// throwing.
	/// </summary>
	public double Calculate( AdjustContext context )
	{
		double argument1;
		double argument2;
		double argument3;

		switch( FormulaType )
		{
		case AdjustGuideFormulaType.MultiplyDivide:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return argument1 * argument2 / argument3;
		case AdjustGuideFormulaType.AddSubtract:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return argument1 + argument2 - argument3;
		case AdjustGuideFormulaType.AddDivide:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return ( argument1 + argument2 ) / argument3;
		// Tests strictly greater than zero: a first argument of 0 or below returns the third
		// argument, so (0, 5, 7) gives 7.
		case AdjustGuideFormulaType.IfElse:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return argument1 > 0 ? argument2 : argument3;
		case AdjustGuideFormulaType.AbsoluteValue:
			argument1 = Argument1.GetValue( context );
			return argument1 >= 0 ? argument1 : -argument1;
		// Math.Atan2 takes y first, so the second argument is the y term. The radian result is
		// converted back into angle units.
		case AdjustGuideFormulaType.ArcTan:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			return FromRadians( Math.Atan2( argument2, argument1 ) );
		// Scales the first argument by the cosine of the angle whose tangent is third over second.
		// That angle stays in radians and is never converted.
		case AdjustGuideFormulaType.CosineArcTan:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return argument1 * Math.Cos( Math.Atan2( argument3, argument2 ) );
		// The second argument is an angle in the arguments' units and goes through ToRadians
		// before Math.Cos.
		case AdjustGuideFormulaType.Cosine:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			return argument1 * Math.Cos( ToRadians( argument2 ) );
		case AdjustGuideFormulaType.MaximumValue:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			return argument1 > argument2 ? argument1 : argument2;
		case AdjustGuideFormulaType.MinimumValue:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			return argument1 < argument2 ? argument1 : argument2;
		// Returns the length of the three-component vector: (3, 4, 0) gives 5.
		case AdjustGuideFormulaType.Modulo:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return Math.Sqrt( argument1 * argument1 + argument2 * argument2 + argument3 * argument3 );
		// Clamps the second argument between the first (lower) and the third (upper), testing the
		// lower bound first, so when lower exceeds upper the lower wins. For example, (0, 15, 10)
		// gives 10 and (0, -3, 10) gives 0.
		case AdjustGuideFormulaType.PinTo:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return argument2 < argument1 ? argument1 : argument2 > argument3 ? argument3 : argument2;
		case AdjustGuideFormulaType.SineArcTan:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			argument3 = Argument3.GetValue( context );
			return argument1 * Math.Sin( Math.Atan2( argument3, argument2 ) );
		case AdjustGuideFormulaType.Sine:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			return argument1 * Math.Sin( ToRadians( argument2 ) );
		// A negative argument yields NaN from Math.Sqrt.
		case AdjustGuideFormulaType.SquareRoot:
			argument1 = Argument1.GetValue( context );
			return Math.Sqrt( argument1 );
		case AdjustGuideFormulaType.Tangent:
			argument1 = Argument1.GetValue( context );
			argument2 = Argument2.GetValue( context );
			return argument1 * Math.Tan( ToRadians( argument2 ) );
		case AdjustGuideFormulaType.LiteralValue:
			argument1 = Argument1.GetValue( context );
			return argument1;
		// Reached for any kind value not handled by the cases above.
		default:
			throw new InvalidOperationException();
		}
	}

	static double FromRadians( double value )
	{
		return radToAngFactor * value;
	}

	internal static double ToRadians( double value )
	{
		return value / radToAngFactor;
	}

	internal static double FromPoints( double value )
	{
		return PtToEmuFactor * value;
	}

	internal static double ToPoints( double value )
	{
		return value / PtToEmuFactor;
	}

	#endregion

	/// <summary>
	/// Display templates indexed by the kind's integer value in ToString, so their order must match
	/// the enum's numbering. Placeholders 0 to 2 are the three formatted arguments, and templates
	/// that use fewer ignore the rest.
	/// </summary>
	[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
	static readonly string[] formats =
	{
		"({0} * {1}) / {2}",
		"({0} + {1}) - {2}",
		"({0} + {1}) / {2}",
		"{0} > 0 ? {1} : {2}",
		"abs({0})",
		"arctan({1} / {0})",
		"{0} * cos(arctan({2} / {1}))",
		"{0} * cos({1})",
		"max({0}, {1})",
		"min({0}, {1})",
		"sqrt({0}^2 + {1}^2 + {2}^2)",
		"{0} > {1} ? {0} : ({2} < {1} ? {2} : {1})",
		"{0} * sin(arctan({2} / {1}))",
		"{0} * sin({1})",
		"sqrt({0})",
		"{0} * tan({1})",
		"{0}",
	};

	#endregion

	#region IEquatable

	/// <summary>
	/// XOR of the same four members Equals compares, so equal formulas hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return FormulaType.GetHashCode()
			^ Argument1.GetHashCode() ^ Argument2.GetHashCode() ^ Argument3.GetHashCode();
	}

	public bool Equals( AdjustGuideFormula other )
	{
		return FormulaType == other.FormulaType
			&& Argument1.Equals( other.Argument1 ) && Argument2.Equals( other.Argument2 ) && Argument3.Equals( other.Argument3 );
	}

	public override bool Equals( object obj )
	{
		return obj is AdjustGuideFormula formula && Equals( formula );
	}

	#endregion

	#region IFormattable

	public override string ToString()
	{
		return ToString( null, null );
	}

	/// <summary>
	/// All three arguments are formatted even when the chosen template does not show them.
	/// </summary>
	public string ToString( string format, IFormatProvider formatProvider ) =>
		string.Format( formatProvider, formats[ (int) FormulaType ],
			Argument1.ToString( format, formatProvider ), Argument2.ToString( format, formatProvider ), Argument3.ToString( format, formatProvider ) );

	#endregion

	#region Operators

	public static bool operator ==( AdjustGuideFormula x, AdjustGuideFormula y )
	{
		return x.Equals( y );
	}

	public static bool operator !=( AdjustGuideFormula x, AdjustGuideFormula y )
	{
		return !( x == y );
	}

	#endregion
}
