/*
 * Evaluates the operators of a PostScript-style calculator on PdfPostScriptCalculatorOperand
 * values. It covers arithmetic, rounding, square root, sine, cosine, arctangent, powers,
 * logarithms, integer and real conversion, comparison, logical and bitwise operations, and bit
 * shifts. The base form of each binary operator takes its second operand first. Each binary
 * operator also has a Clr form that takes operands left to right and swaps them into that order.
 * Most operators have a TypeCheck form that passes each operand through VerifyType before
 * delegating. Integer arithmetic stays integral while the result is exact and otherwise becomes
 * real. Domain errors throw InvalidPdfPostScriptCalculatorOperationException with a rangecheck or
 * undefinedresult error type.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable CS0626
#pragma warning disable SA1028
#pragma warning disable SA1121

namespace GemBox.Pdf.Functions
{
	/// <summary>
	/// Every method here is static and marked AggressiveInlining, which invites the JIT to inline
	/// it into the caller.
	/// </summary>
	internal static class PdfPostScriptCalculator
	{
		#region add

		/// <summary>
		/// Computes num1 + num2, where num2 is the second operand. The double sum is computed first
		/// and does two jobs: it is the real result, and it is the reference for the overflow test
		/// on the integer path.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand add(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			double sum = num1.Value + num2.Value;

			// We don't handle integer overflows (we convert to real instead).
			if (num1.IsInteger && num2.IsInteger)
			{
				// When both operands are integers, the int sum is compared with the double sum.
				// The two differ only when the int addition wraps: int.MaxValue + 1 wraps to
				// int.MinValue while sum is 2147483648, so the real 2147483648 is returned.
				var result = num1.IntegerValue + num2.IntegerValue;

				if (result != sum)
					return PdfPostScriptCalculatorOperand.Number(sum);

				// An exact int sum stays an integer, so 2 + 3 gives Integer 5.
				return PdfPostScriptCalculatorOperand.Integer(result);
			}

			// Mixed or real operands yield a real. VerifyDouble rejects a sum that overflowed to
			// infinity. The integer branch needs no such check, because two ints always add to a
			// finite double.
			return PdfPostScriptCalculatorOperand.Number(VerifyDouble(sum));
		}

		/// <summary>
		/// Takes operands left to right and swaps them into add's second-operand-first order. The
		/// sum is the same either way, but the swap keeps every Clr form uniform.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand addClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2) => add(num2, num1);

		/// <summary>
		/// Passes each operand through VerifyType with IntegerOrNumber before adding. num2 is
		/// checked first because C# evaluates arguments left to right.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand addTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return add(num2.VerifyType(OperandKind.IntegerOrNumber), num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region sub

		/// <summary>
		/// sub(num2, num1) yields num1 - num2, so subClr(10, 3) calls sub(3, 10) and gives 7. The
		/// overflow handling matches add.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand sub(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			double diff = num1.Value - num2.Value;

			// We don't handle integer overflows (we convert to real instead).

			if (num1.IsInteger && num2.IsInteger)
			{

				// int.MinValue - 1 wraps to int.MaxValue while diff is -2147483649. The mismatch
				// sends the real difference back instead.
				var result = num1.IntegerValue - num2.IntegerValue;

				if (result != diff)
					return PdfPostScriptCalculatorOperand.Number(diff);

				return PdfPostScriptCalculatorOperand.Integer(result);
			}

			// Real differences pass through VerifyDouble, which throws when the difference of two
			// huge reals overflows to infinity.
			return PdfPostScriptCalculatorOperand.Number(VerifyDouble(diff));
		}

		/// <summary>
		/// The first argument is the minuend, so reversing the swap here would flip the sign of
		/// every result.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand subClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2) => sub(num2, num1);

		/// <summary>
		/// Verifies both operands as IntegerOrNumber, then delegates to sub with the order
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand subTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return sub(num2.VerifyType(OperandKind.IntegerOrNumber), num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region mul

		/// <summary>
		/// Multiplies num1 by num2 and keeps an integer result only when the int product is exact.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand mul(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			double product = num1.Value * num2.Value;

			// We don't handle integer overflows (we convert to real instead )

			if (num1.IsInteger && num2.IsInteger)
			{
				// An int product that did not wrap lies within 32 bits and equals the double
				// product exactly, so any mismatch means the int multiply wrapped. For example,
				// 65536 * 65536 gives int 0 against product 4294967296, so the real is returned.
				var result = num1.IntegerValue * num2.IntegerValue;
				if (result != product)
					return PdfPostScriptCalculatorOperand.Number(product);

				return PdfPostScriptCalculatorOperand.Integer(result);
			}

			// Real products are checked by VerifyDouble, so 1e200 * 1e200 overflows to infinity
			// and throws undefinedresult.
			return PdfPostScriptCalculatorOperand.Number(VerifyDouble(product));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand mulClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2) => mul(num2, num1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand mulTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return mul(num2.VerifyType(OperandKind.IntegerOrNumber), num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region div

		/// <summary>
		/// Divides num1 by num2 as doubles, so the result is real even for integer operands: div(2,
		/// 7) gives 3.5 and div(2, 6) gives 3.0. A zero divisor produces infinity or NaN in double
		/// arithmetic, and VerifyDouble turns that into undefinedresult.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double div(double num2, double num1) => VerifyDouble(num1 / num2);

		/// <summary>
		/// Reads Value without a kind check and swaps into div's divisor-first order, so divClr(7,
		/// 2) computes 7 / 2.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand divClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2)
		{
			return PdfPostScriptCalculatorOperand.Number(div(num2.Value, num1.Value));
		}

		/// <summary>
		/// Verifies both operands as IntegerOrNumber, divisor first, then divides.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand divTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return PdfPostScriptCalculatorOperand.Number(div(num2.VerifyType(OperandKind.IntegerOrNumber).Value, num1.VerifyType(OperandKind.IntegerOrNumber).Value));
		}

		#endregion

		#region idiv

		/// <summary>
		/// Integer division of int1 by int2, with the divisor passed first. A zero divisor is
		/// rejected up front with undefinedresult, before C# would throw DivideByZeroException. C#
		/// truncates toward zero, so idiv(2, -7) gives -3, not -4.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int idiv(int int2, int int1)
		{
			if (int2 == 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, ResourceStrings.ResolveString(1898125054), 619, null);

			return int1 / int2;
		}

		/// <summary>
		/// Reads IntegerValue from both operands without a kind check and swaps into idiv's
		/// divisor-first order. idivClrTypeCheck is the variant that verifies both are integers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand idivClr(PdfPostScriptCalculatorOperand int1, PdfPostScriptCalculatorOperand int2)
		{
			return PdfPostScriptCalculatorOperand.Number(idiv(int2.IntegerValue, int1.IntegerValue));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand idivTypeCheck(PdfPostScriptCalculatorOperand int2, PdfPostScriptCalculatorOperand int1)
		{
			// Both operands must be OperandKind.Integer; unlike add, sub and mul, this form does
			// not accept reals.
			return PdfPostScriptCalculatorOperand.Number(idiv(int2.VerifyType(OperandKind.Integer).IntegerValue, int1.VerifyType(OperandKind.Integer).IntegerValue));
		}

		/// <summary>
		/// Left-to-right form that swaps into idivTypeCheck's divisor-first order.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand idivClrTypeCheck(PdfPostScriptCalculatorOperand int1, PdfPostScriptCalculatorOperand int2) => idivTypeCheck(int2, int1);

		#endregion

		#region mod

		/// <summary>
		/// Remainder of int1 divided by int2. A zero divisor throws undefinedresult before the C# %
		/// operator could throw. The sign follows the dividend, so mod(3, -7) gives -1 and mod(-3,
		/// 7) gives 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int mod(int int2, int int1)
		{
			if (int2 == 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, ResourceStrings.ResolveString(1898125054), 641, null);

			// Note: remainder in C# has the same sign as int1 as is standard in PostScript.
			return int1 % int2;
		}

		/// <summary>
		/// Like idivClr, it reads IntegerValue directly and swaps into mod's divisor-first order.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand modClr(PdfPostScriptCalculatorOperand int1, PdfPostScriptCalculatorOperand int2)
		{
			return PdfPostScriptCalculatorOperand.Number(mod(int2.IntegerValue, int1.IntegerValue));
		}

		/// <summary>
		/// Both operands are verified as OperandKind.Integer, divisor first, before taking the
		/// remainder.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand modTypeCheck(PdfPostScriptCalculatorOperand int2, PdfPostScriptCalculatorOperand int1)
		{
			return PdfPostScriptCalculatorOperand.Number(mod(int2.VerifyType(OperandKind.Integer).IntegerValue, int1.VerifyType(OperandKind.Integer).IntegerValue));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand modClrTypeCheck(PdfPostScriptCalculatorOperand int1, PdfPostScriptCalculatorOperand int2) => modTypeCheck(int2, int1);

		#endregion

		#region neg

		/// <summary>
		/// Negates a number and keeps integers as integers where possible. int.MinValue has no
		/// positive int counterpart, so it falls through to the real branch and becomes
		/// 2147483648.0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand neg(PdfPostScriptCalculatorOperand num1)
		{
			// Ensures that we don't have integer overflow for int.MinValue.
			if (num1.IsInteger)
			{
				var value = num1.IntegerValue;

				if (value > int.MinValue)
					return PdfPostScriptCalculatorOperand.Integer(-value);
			}

			// Reached for reals and for int.MinValue. Negating a finite double stays finite, so no
			// VerifyDouble call follows.
			return PdfPostScriptCalculatorOperand.Number(-num1.Value);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand negTypeCheck(PdfPostScriptCalculatorOperand num1)
		{
			return neg(num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region abs

		/// <summary>
		/// Uses the same int.MinValue guard as neg, because Math.Abs(int.MinValue) throws
		/// OverflowException. That value is returned as the real 2147483648.0 instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand abs(PdfPostScriptCalculatorOperand num1)
		{
			// Ensures that we don't have integer overflow for int.MinValue.
			if (num1.IsInteger)
			{
				var value = num1.IntegerValue;

				if (value > int.MinValue)
					return PdfPostScriptCalculatorOperand.Integer(Math.Abs(value));
			}

			return PdfPostScriptCalculatorOperand.Number(Math.Abs(num1.Value));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand absTypeCheck(PdfPostScriptCalculatorOperand num1)
		{
			return abs(num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region ceiling, floor, round, truncate

		/// <summary>
		/// Integers are already whole and come back as the same operand. Reals are rounded up but
		/// stay real, so 2.3 gives the real 3.0 and -2.3 gives -2.0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand ceiling(PdfPostScriptCalculatorOperand num1)
		{
			return num1.IsInteger ? num1 : PdfPostScriptCalculatorOperand.Number(Math.Ceiling(num1.Value));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand ceilingTypeCheck(PdfPostScriptCalculatorOperand num1)
		{
			return ceiling(num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		/// <summary>
		/// floor(2.7) gives the real 2.0 and floor(-2.3) gives -3.0; integer operands pass through
		/// unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand floor(PdfPostScriptCalculatorOperand num1)
		{
			return num1.IsInteger ? num1 : PdfPostScriptCalculatorOperand.Number(Math.Floor(num1.Value));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand floorTypeCheck(PdfPostScriptCalculatorOperand num1)
		{
			return floor(num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		/// <summary>
		/// Rounds a real to the nearest whole number, sending halves toward positive infinity, and
		/// returns a real. Integers pass through.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand round(PdfPostScriptCalculatorOperand num1)
		{
			if (num1.IsInteger)
				return num1;

			double valueToRoundDown = num1.Value;

			// For positive halves, Math.Round with AwayFromZero already gives the wanted answer,
			// e.g. 2.5 becomes 3. For -2.5 it gives -3; then -2.5 - (-3) is exactly 0.5, so the
			// check below replaces it with Math.Ceiling(-2.5) = -2. For -2.4 the rounded -2 leaves
			// a difference of -0.4 and is kept.
			double roundDownValue = Math.Round(valueToRoundDown, MidpointRounding.AwayFromZero);

			// Adobe defines that .5 is rounded up. C# rounds away from zero, so we must add 1 for negative values.
			if (valueToRoundDown < 0 && valueToRoundDown - roundDownValue == 0.5)
				roundDownValue = Math.Ceiling(valueToRoundDown);

			// The result stays real even when it is whole, as in ceiling and floor.
			return PdfPostScriptCalculatorOperand.Number(roundDownValue);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand roundTypeCheck(PdfPostScriptCalculatorOperand num1)
		{
			return round(num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		/// <summary>
		/// Drops the fractional part toward zero, so 2.7 gives 2.0 and -2.7 gives -2.0, both real.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand truncate(PdfPostScriptCalculatorOperand num1)
		{
			return num1.IsInteger ? num1 : PdfPostScriptCalculatorOperand.Number(Math.Truncate(num1.Value));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand truncateTypeCheck(PdfPostScriptCalculatorOperand num1)
		{
			return truncate(num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region sqrt

		/// <summary>
		/// Negative input is rejected with rangecheck before Math.Sqrt, which would return NaN for
		/// it. The result is always real, even for perfect squares: sqrt(9) gives 3.0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double sqrt(double num)
		{
			if (num < 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.rangecheck, ResourceStrings.ResolveString(1898125143), 706, null);

			return VerifyDouble(Math.Sqrt(num));
		}

		/// <summary>
		/// Reads Value without a kind check; sqrtTypeCheck verifies IntegerOrNumber first.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand sqrtClr(PdfPostScriptCalculatorOperand num)
		{
			return PdfPostScriptCalculatorOperand.Number(sqrt(num.Value));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand sqrtTypeCheck(PdfPostScriptCalculatorOperand num)
		{
			return PdfPostScriptCalculatorOperand.Number(sqrt(num.VerifyType(OperandKind.IntegerOrNumber).Value));
		}

		#endregion

		#region sin, cos

		/// <summary>
		/// Takes the angle in degrees and converts it to radians by multiplying by 2π/360, so
		/// sin(90) gives 1. The sine of a finite angle is finite, so no VerifyDouble call is made.
		/// Floating-point π makes sin(180) a tiny nonzero value rather than exactly 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double sin(double angle) => Math.Sin(angle * (2 * Math.PI / 360));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand sinClr(PdfPostScriptCalculatorOperand angle) => PdfPostScriptCalculatorOperand.Number(sin(angle.Value));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand sinTypeCheck(PdfPostScriptCalculatorOperand angle) => PdfPostScriptCalculatorOperand.Number(sin(angle.VerifyType(OperandKind.IntegerOrNumber).Value));


		/// <summary>
		/// Same degree conversion as sin: cos(0) gives 1, while cos(90) gives a value near 6e-17
		/// rather than exactly 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double cos(double angle) => Math.Cos(angle * (2 * Math.PI / 360));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand cosClr(PdfPostScriptCalculatorOperand angle) => PdfPostScriptCalculatorOperand.Number(cos(angle.Value));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand cosTypeCheck(PdfPostScriptCalculatorOperand angle) => PdfPostScriptCalculatorOperand.Number(cos(angle.VerifyType(OperandKind.IntegerOrNumber).Value));

		#endregion

		#region atan

		/// <summary>
		/// Returns the angle in degrees, within [0, 360), whose tangent is num/den; the signs of
		/// both arguments decide the quadrant. The denominator comes first. Both zero has no
		/// defined angle and throws before Math.Atan2, which would return 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double atan(double den, double num)
		{
			if ((num == 0) && (den == 0))
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, ResourceStrings.ResolveString(1898125054), 564, null);

			// MAX_VALUE is one full turn in radians, and TO_DEG, 360 divided by it, converts
			// radians to degrees.
			const double MAX_VALUE = (2 * Math.PI);
			const double TO_DEG = 360 / MAX_VALUE;

			// Math.Atan2 gives radians in (-π, π], and adding 2π to negative results moves them
			// into [0, 2π). For num -1, den 0, the -π/2 becomes 3π/2, which TO_DEG turns into 270.
			// For num 1, den -1, the result is 3π/4, or 135.
			double ret = Math.Atan2(num, den);
			if (ret < 0)
				ret += MAX_VALUE;
			return ret * TO_DEG;
		}

		/// <summary>
		/// Takes the numerator then the denominator and swaps into atan's denominator-first order.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand atanClr(PdfPostScriptCalculatorOperand num, PdfPostScriptCalculatorOperand den) => PdfPostScriptCalculatorOperand.Number(atan(den.Value, num.Value));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand atanTypeCheck(PdfPostScriptCalculatorOperand den, PdfPostScriptCalculatorOperand num)
		{
			return PdfPostScriptCalculatorOperand.Number(atan(den.VerifyType(OperandKind.IntegerOrNumber).Value, num.VerifyType(OperandKind.IntegerOrNumber).Value));
		}

		#endregion

		#region exp

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double exp(double exponent, double @base)
		{
			// exponent != Math.Truncate(exponent) is true exactly when the exponent has a
			// fractional part.
			if (exponent != Math.Truncate(exponent) && @base < 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, ResourceStrings.ResolveString(1898125054), 600, null);

			// VerifyDouble catches poles and overflow from Math.Pow: 0 to the power -1 is infinity
			// and 10 to the power 400 overflows, and both throw undefinedresult.
			return VerifyDouble(Math.Pow(@base, exponent));
		}

		/// <summary>
		/// Takes the base then the exponent, the reverse of exp's parameter order.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand expClr(PdfPostScriptCalculatorOperand @base, PdfPostScriptCalculatorOperand exponent) => PdfPostScriptCalculatorOperand.Number(exp(exponent.Value, @base.Value));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand expTypeCheck(PdfPostScriptCalculatorOperand exponent, PdfPostScriptCalculatorOperand @base)
		{
			return PdfPostScriptCalculatorOperand.Number(exp(exponent.VerifyType(OperandKind.IntegerOrNumber).Value, @base.VerifyType(OperandKind.IntegerOrNumber).Value));
		}

		#endregion

		#region ln, log

		/// <summary>
		/// Natural logarithm. Zero and negatives are rejected first, since Math.Log would return
		/// negative infinity or NaN for them. ln(1) gives the real 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double ln(double num)
		{
			if (num <= 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, ResourceStrings.ResolveString(1898125054), 636, null);

			return VerifyDouble(Math.Log(num));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand lnClr(PdfPostScriptCalculatorOperand num) => PdfPostScriptCalculatorOperand.Number(ln(num.Value));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand lnTypeCheck(PdfPostScriptCalculatorOperand num) => PdfPostScriptCalculatorOperand.Number(ln(num.VerifyType(OperandKind.IntegerOrNumber).Value));


		/// <summary>
		/// Base-10 logarithm with the same domain check as ln; log(100) gives the real 2.0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static double log(double num)
		{
			if (num <= 0)
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, ResourceStrings.ResolveString(1898125054), 637, null);

			return VerifyDouble(Math.Log10(num));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand logClr(PdfPostScriptCalculatorOperand num) => PdfPostScriptCalculatorOperand.Number(log(num.Value));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand logTypeCheck(PdfPostScriptCalculatorOperand num) => PdfPostScriptCalculatorOperand.Number(log(num.VerifyType(OperandKind.IntegerOrNumber).Value));

		#endregion

		#region cvi, cvr

		/// <summary>
		/// Converts to an integer operand by truncating toward zero, so 3.7 becomes 3 and -3.7
		/// becomes -3. Integer operands are returned as they are.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand cvi(PdfPostScriptCalculatorOperand num)
		{
			if (!num.IsInteger)
			{
				if (TryConvertToInteger(num.Value, out int convertedInteger))
				{
					num = PdfPostScriptCalculatorOperand.Integer(convertedInteger);
				}
				else
				{
					// A real whose truncated value lies outside the int range, such as 3e10,
					// cannot become an integer and throws rangecheck.
					throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.rangecheck, ResourceStrings.ResolveString(1898125143), 580, null);
				}
			}

			return num;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand cviTypeCheck(PdfPostScriptCalculatorOperand num)
		{
			return cvi(num.VerifyType(OperandKind.IntegerOrNumber));
		}

		/// <summary>
		/// Truncates value toward zero and reports whether the result fits in an int, writing 0 to
		/// integer on failure. The bounds are compared as doubles and inclusively, so int.MinValue
		/// and int.MaxValue themselves are accepted.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static bool TryConvertToInteger(double value, out int integer)
		{
			// Truncating before the range check lets 2147483647.9 succeed as 2147483647. By
			// contrast, 2147483648.5 truncates to 2147483648, exceeds maxInt and fails.
			value = Math.Truncate(value);

			const double minInt = int.MinValue;
			const double maxInt = int.MaxValue;

			// NaN fails both comparisons, and infinities lie outside the bounds, so both return
			// false.
			if (value >= minInt && value <= maxInt)
			{
				integer = (int)value;

				return true;
			}

			integer = 0;
			return false;
		}

		/// <summary>
		/// Numbers represented as reals have infinite precision in PostScript and integers are represented with 32 bits.
		/// When representing numbers as doubles in C#, even integers don't have infinite precision,
		/// so we return values without the decimal part as integers.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand ConvertToOperand(double value)
		{
			// The truncating conversion alone would turn 5.5 into 5, so the value == integer test
			// keeps only whole values. 5.0 becomes Integer 5, 5.5 stays a real, and 3e10 fails the
			// range test and stays a real.
			if (TryConvertToInteger(value, out int integer) && value == integer)
				return PdfPostScriptCalculatorOperand.Integer(integer);

			return PdfPostScriptCalculatorOperand.Number(value);
		}

		/// <summary>
		/// Produces a real operand with the same Value; reals are returned as they are, so cvr(7)
		/// gives the real 7.0.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand cvr(PdfPostScriptCalculatorOperand num)
		{
			// Because PostScriptCalculatorOperand cannot represent real numbers withouth decimals,
			// we only have this fix-up here for PostScript native conformity.
			if (num.IsInteger)
				num = PdfPostScriptCalculatorOperand.Number(num.Value);

			return num;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand cvrTypeCheck(PdfPostScriptCalculatorOperand num)
		{
			return cvr(num.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region eq, ne, gt, ge, lt, le

		/// <summary>
		/// Two operands are equal only when their OperandTypeForEquality matches and their Value
		/// compares equal as doubles. Whether an integer and a real of the same value count as
		/// equal therefore depends on what OperandTypeForEquality returns for each.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand eq(PdfPostScriptCalculatorOperand any2, PdfPostScriptCalculatorOperand any1) => PdfPostScriptCalculatorOperand.Boolean(any2.OperandTypeForEquality == any1.OperandTypeForEquality && any2.Value == any1.Value);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand eqClr(PdfPostScriptCalculatorOperand any1, PdfPostScriptCalculatorOperand any2) => eq(any2, any1);


		/// <summary>
		/// The exact negation of eq: true when the equality kinds differ or the values differ.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand ne(PdfPostScriptCalculatorOperand any2, PdfPostScriptCalculatorOperand any1) => PdfPostScriptCalculatorOperand.Boolean(any2.OperandTypeForEquality != any1.OperandTypeForEquality || !(any2.Value == any1.Value));

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand neClr(PdfPostScriptCalculatorOperand any1, PdfPostScriptCalculatorOperand any2) => ne(any2, any1);


		/// <summary>
		/// gt(num2, num1) tests num1 &gt; num2, so gtClr(5, 3) calls gt(3, 5) and yields true. The
		/// comparison is on Value as doubles, so an integer and a real compare by magnitude.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand gt(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1) => PdfPostScriptCalculatorOperand.Boolean(num1.Value > num2.Value);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand gtClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2) => gt(num2, num1);

		/// <summary>
		/// Verifies both operands as IntegerOrNumber, then compares in gt's second-operand-first
		/// order.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand gtTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return gt(num2.VerifyType(OperandKind.IntegerOrNumber), num1.VerifyType(OperandKind.IntegerOrNumber));
		}


		/// <summary>
		/// Tests num1 &gt;= num2 on the double values; geClr(3, 3) yields true.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand ge(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1) => PdfPostScriptCalculatorOperand.Boolean(num1.Value >= num2.Value);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand geClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2) => ge(num2, num1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand geTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return ge(num2.VerifyType(OperandKind.IntegerOrNumber), num1.VerifyType(OperandKind.IntegerOrNumber));
		}


		/// <summary>
		/// Tests num1 &lt; num2 on the double values; ltClr(2, 2.5) yields true.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand lt(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1) => PdfPostScriptCalculatorOperand.Boolean(num1.Value < num2.Value);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand ltClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2) => lt(num2, num1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand ltTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return lt(num2.VerifyType(OperandKind.IntegerOrNumber), num1.VerifyType(OperandKind.IntegerOrNumber));
		}


		/// <summary>
		/// Tests num1 &lt;= num2 on the double values.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand le(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1) => PdfPostScriptCalculatorOperand.Boolean(num1.Value <= num2.Value);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand leClr(PdfPostScriptCalculatorOperand num1, PdfPostScriptCalculatorOperand num2) => le(num2, num1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand leTypeCheck(PdfPostScriptCalculatorOperand num2, PdfPostScriptCalculatorOperand num1)
		{
			return le(num2.VerifyType(OperandKind.IntegerOrNumber), num1.VerifyType(OperandKind.IntegerOrNumber));
		}

		#endregion

		#region and, or, xor

		/// <summary>
		/// Logical AND for booleans or bitwise AND for integers. The branch is chosen from
		/// boolOrInt1's kind alone, and the TypeCheck form ensures boolOrInt2 has the same kind.
		/// For integers, 12 &amp; 10 gives 8 (1100 &amp; 1010 = 1000).
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand and(PdfPostScriptCalculatorOperand boolOrInt2, PdfPostScriptCalculatorOperand boolOrInt1)
		{
			if (!boolOrInt1.IsInteger)
				return PdfPostScriptCalculatorOperand.Boolean(boolOrInt1.BooleanValue && boolOrInt2.BooleanValue);

			return PdfPostScriptCalculatorOperand.Integer(boolOrInt1.IntegerValue & boolOrInt2.IntegerValue);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand andClr(PdfPostScriptCalculatorOperand boolOrInt1, PdfPostScriptCalculatorOperand boolOrInt2) => and(boolOrInt2, boolOrInt1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand andTypeCheck(PdfPostScriptCalculatorOperand boolOrInt2, PdfPostScriptCalculatorOperand boolOrInt1)
		{
			// boolOrInt2 is checked against BooleanOrInteger, and boolOrInt1 must then match
			// boolOrInt2's OperandType, so a boolean paired with an integer is rejected.
			return and(boolOrInt2.VerifyType(OperandKind.BooleanOrInteger), boolOrInt1.VerifyType(boolOrInt2.OperandType));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand andClrTypeCheck(PdfPostScriptCalculatorOperand boolOrInt1, PdfPostScriptCalculatorOperand boolOrInt2) => andTypeCheck(boolOrInt2, boolOrInt1);


		/// <summary>
		/// Same kind selection as and: for integers, 12 | 10 gives 14; for booleans, the result is
		/// true if either operand is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand or(PdfPostScriptCalculatorOperand boolOrInt2, PdfPostScriptCalculatorOperand boolOrInt1)
		{
			if (!boolOrInt1.IsInteger)
				return PdfPostScriptCalculatorOperand.Boolean(boolOrInt1.BooleanValue || boolOrInt2.BooleanValue);

			return PdfPostScriptCalculatorOperand.Integer(boolOrInt1.IntegerValue | boolOrInt2.IntegerValue);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand orClr(PdfPostScriptCalculatorOperand boolOrInt1, PdfPostScriptCalculatorOperand boolOrInt2) => or(boolOrInt2, boolOrInt1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand orTypeCheck(PdfPostScriptCalculatorOperand boolOrInt2, PdfPostScriptCalculatorOperand boolOrInt1)
		{
			// Uses the same two-step check as andTypeCheck, so both operands must share one of the
			// boolean or integer kinds.
			return or(boolOrInt2.VerifyType(OperandKind.BooleanOrInteger), boolOrInt1.VerifyType(boolOrInt2.OperandType));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand orClrTypeCheck(PdfPostScriptCalculatorOperand boolOrInt1, PdfPostScriptCalculatorOperand boolOrInt2) => orTypeCheck(boolOrInt2, boolOrInt1);

		/// <summary>
		/// For integers, 12 ^ 10 gives 6; for booleans, the result is true only when exactly one
		/// operand is true.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand xor(PdfPostScriptCalculatorOperand boolOrInt2, PdfPostScriptCalculatorOperand boolOrInt1)
		{
			if (!boolOrInt1.IsInteger)
				return PdfPostScriptCalculatorOperand.Boolean(boolOrInt1.BooleanValue ^ boolOrInt2.BooleanValue);

			return PdfPostScriptCalculatorOperand.Integer(boolOrInt1.IntegerValue ^ boolOrInt2.IntegerValue);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand xorClr(PdfPostScriptCalculatorOperand boolOrInt1, PdfPostScriptCalculatorOperand boolOrInt2) => xor(boolOrInt2, boolOrInt1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand xorTypeCheck(PdfPostScriptCalculatorOperand boolOrInt2, PdfPostScriptCalculatorOperand boolOrInt1)
		{
			return xor(boolOrInt2.VerifyType(OperandKind.BooleanOrInteger), boolOrInt1.VerifyType(boolOrInt2.OperandType));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand xorClrTypeCheck(PdfPostScriptCalculatorOperand boolOrInt1, PdfPostScriptCalculatorOperand boolOrInt2) => xorTypeCheck(boolOrInt2, boolOrInt1);

		#endregion

		#region not

		/// <summary>
		/// Bitwise complement for integers, so not(5) gives -6 and not(0) gives -1; logical
		/// negation for booleans.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand not(PdfPostScriptCalculatorOperand boolOrInt1)
		{
			return boolOrInt1.IsInteger ? PdfPostScriptCalculatorOperand.Integer(~boolOrInt1.IntegerValue) : PdfPostScriptCalculatorOperand.Boolean(!boolOrInt1.BooleanValue);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand notTypeCheck(PdfPostScriptCalculatorOperand boolOrInt1)
		{
			return not(boolOrInt1.VerifyType(OperandKind.BooleanOrInteger));
		}

		#endregion

		#region bitshift

		/// <summary>
		/// Shifts int1 by shift bits: a positive count shifts left, and a negative count shifts
		/// right by -shift. The shift count is passed first.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int bitshift(int shift, int int1)
		{
			// PostScript defines that 2^27 >> -27 == 1, while .NET implementation gives 0.
			// Also for known shift operations, this method generates less code with the if statement in it
			// and causes the JIT engine to produce better inlined code.
			
			if (shift < 0)
				return (int) ((uint) int1 >> -shift);

			// Left shifts drop bits past bit 31, so 1 shifted by 31 gives int.MinValue.
			return int1 << shift;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand bitshiftClr(PdfPostScriptCalculatorOperand int1, PdfPostScriptCalculatorOperand shift)
		{
			// Reads IntegerValue directly, swaps into bitshift's shift-first order, and wraps the
			// int result with Number.
			return PdfPostScriptCalculatorOperand.Number(bitshift(shift.IntegerValue, int1.IntegerValue));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand bitshiftTypeCheck(PdfPostScriptCalculatorOperand shift, PdfPostScriptCalculatorOperand int1)
		{
			// Both the shift count and the value must be OperandKind.Integer; the shift count is
			// verified first.
			return PdfPostScriptCalculatorOperand.Number(bitshift(shift.VerifyType(OperandKind.Integer).IntegerValue, int1.VerifyType(OperandKind.Integer).IntegerValue));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		// ReSharper disable once InconsistentNaming
		public static PdfPostScriptCalculatorOperand bitshiftClrTypeCheck(PdfPostScriptCalculatorOperand int1, PdfPostScriptCalculatorOperand shift) => bitshiftTypeCheck(shift, int1);

		#endregion

		#region Nop

		/// <summary>
		/// Returns its operand unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static PdfPostScriptCalculatorOperand Nop(PdfPostScriptCalculatorOperand value) => value;

		/// <summary>
		/// Generic identity for any type; returns value exactly as passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static T NopGeneric<T>(T value) => value;

		#endregion

		#region helpers

		/// <summary>
		/// Protects us from getting non-finite values out of the calculator.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static double VerifyDouble(double value)
		{
			// Within this class, add, sub, mul, div, sqrt, exp, ln and log send their real results
			// here. An infinite or NaN value throws undefinedresult, and any finite value comes
			// back unchanged.
			if (double.IsInfinity(value) || double.IsNaN(value))
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, ResourceStrings.ResolveString(1898125054), 723, null);

			return value;
		}

		#endregion

		#region OperatorMethods

		/// <summary>
		/// Exposes 73 static read-only MethodInfo fields, OperatorMethod01 through
		/// OperatorMethod73.
		/// </summary>
		public static class OperatorMethods
		{
			/// <summary>
			/// Being static and readonly, these fields can be assigned only by a static field
			/// initializer or the static constructor of this nested class.
			/// </summary>
			public static readonly MethodInfo OperatorMethod01;
			public static readonly MethodInfo OperatorMethod02;
			public static readonly MethodInfo OperatorMethod03;
			public static readonly MethodInfo OperatorMethod04;
			public static readonly MethodInfo OperatorMethod05;
			public static readonly MethodInfo OperatorMethod06;
			public static readonly MethodInfo OperatorMethod07;
			public static readonly MethodInfo OperatorMethod08;
			public static readonly MethodInfo OperatorMethod09;
			public static readonly MethodInfo OperatorMethod10;
			public static readonly MethodInfo OperatorMethod11;
			public static readonly MethodInfo OperatorMethod12;
			public static readonly MethodInfo OperatorMethod13;
			public static readonly MethodInfo OperatorMethod14;
			public static readonly MethodInfo OperatorMethod15;
			public static readonly MethodInfo OperatorMethod16;
			public static readonly MethodInfo OperatorMethod17;
			public static readonly MethodInfo OperatorMethod18;
			public static readonly MethodInfo OperatorMethod19;
			public static readonly MethodInfo OperatorMethod20;
			public static readonly MethodInfo OperatorMethod21;
			public static readonly MethodInfo OperatorMethod22;
			public static readonly MethodInfo OperatorMethod23;
			public static readonly MethodInfo OperatorMethod24;
			public static readonly MethodInfo OperatorMethod25;
			public static readonly MethodInfo OperatorMethod26;
			public static readonly MethodInfo OperatorMethod27;
			public static readonly MethodInfo OperatorMethod28;
			public static readonly MethodInfo OperatorMethod29;
			public static readonly MethodInfo OperatorMethod30;
			public static readonly MethodInfo OperatorMethod31;
			public static readonly MethodInfo OperatorMethod32;
			public static readonly MethodInfo OperatorMethod33;
			public static readonly MethodInfo OperatorMethod34;
			public static readonly MethodInfo OperatorMethod35;
			public static readonly MethodInfo OperatorMethod36;
			public static readonly MethodInfo OperatorMethod37;
			public static readonly MethodInfo OperatorMethod38;
			public static readonly MethodInfo OperatorMethod39;
			public static readonly MethodInfo OperatorMethod40;
			public static readonly MethodInfo OperatorMethod41;
			public static readonly MethodInfo OperatorMethod42;
			public static readonly MethodInfo OperatorMethod43;
			public static readonly MethodInfo OperatorMethod44;
			public static readonly MethodInfo OperatorMethod45;
			public static readonly MethodInfo OperatorMethod46;
			public static readonly MethodInfo OperatorMethod47;
			public static readonly MethodInfo OperatorMethod48;
			public static readonly MethodInfo OperatorMethod49;
			public static readonly MethodInfo OperatorMethod50;
			public static readonly MethodInfo OperatorMethod51;
			public static readonly MethodInfo OperatorMethod52;
			public static readonly MethodInfo OperatorMethod53;
			public static readonly MethodInfo OperatorMethod54;
			public static readonly MethodInfo OperatorMethod55;
			public static readonly MethodInfo OperatorMethod56;
			public static readonly MethodInfo OperatorMethod57;
			public static readonly MethodInfo OperatorMethod58;
			public static readonly MethodInfo OperatorMethod59;
			public static readonly MethodInfo OperatorMethod60;
			public static readonly MethodInfo OperatorMethod61;
			public static readonly MethodInfo OperatorMethod62;
			public static readonly MethodInfo OperatorMethod63;
			public static readonly MethodInfo OperatorMethod64;
			public static readonly MethodInfo OperatorMethod65;
			public static readonly MethodInfo OperatorMethod66;
			public static readonly MethodInfo OperatorMethod67;
			public static readonly MethodInfo OperatorMethod68;
			public static readonly MethodInfo OperatorMethod69;
			public static readonly MethodInfo OperatorMethod70;
			public static readonly MethodInfo OperatorMethod71;
			public static readonly MethodInfo OperatorMethod72;
			public static readonly MethodInfo OperatorMethod73;
		}

		#endregion
	}
}
