/*
 * Holds one PostScript calculator operand as a tagged value and implements the operators the
 * calculator applies to such values. A type tag sits at offset 0, and a boolean, int or double
 * share the storage at offset 1. Conversions between the three kinds follow one scheme: booleans
 * count as 0 and 1, and reals are truncated to int. Arithmetic keeps integer results integer
 * unless the exact result leaves the int range, in which case it switches to real. Calculator
 * errors, such as a type mismatch or division by zero, are raised as
 * InvalidPdfPostScriptCalculatorOperationException with the matching error type. Many members
 * throw NotImplementedException for an Unknown type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace GemBox.Pdf.Functions
{
    /// <summary>
    /// For 64-bit data, all fields must be initialized.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct PdfPostScriptStackValue
    {
        /// <summary>
        /// Tag that says which of the overlapping fields below holds the value.
        /// </summary>
        [FieldOffset(0)]
        public PdfPostScriptStackDataType Type;

        /// <summary>
        /// Boolean, Integer and Real all start at offset 1 and overlap, so writing one changes the
        /// bytes the others read. Only the field named by Type is valid.
        /// </summary>
        [FieldOffset(1)]
        public bool Boolean;

        [FieldOffset(1)]
        public int Integer;

        [FieldOffset(1)]
        public double Real;

        /// <summary>
        /// TypeNames has no Unknown entry, so reading this for an Unknown value throws
        /// KeyNotFoundException.
        /// </summary>
        public string TypeName => TypeNames[Type];

        public static readonly IDictionary<PdfPostScriptStackDataType, string> TypeNames = new Dictionary<PdfPostScriptStackDataType, string> { [PdfPostScriptStackDataType.Boolean] = "boolean", [PdfPostScriptStackDataType.Integer] = "integer", [PdfPostScriptStackDataType.Real] = "real" };

        /// <summary>
        /// Zeroes every payload field, because a struct constructor must assign all fields. The
        /// payload then reads as false, 0 or 0.0.
        /// </summary>
        public PdfPostScriptStackValue(PdfPostScriptStackDataType dataType)
        {
            Boolean = default;
            Integer = default;
            Real = default;
            Type = dataType;
        }

        public PdfPostScriptStackValue(bool value)
        {
            Integer = default;
            Real = default;

            Type = PdfPostScriptStackDataType.Boolean;
            // Assigned last: it shares offset 1 with the fields cleared above, so clearing them
            // after this would wipe it.
            Boolean = value;
        }

        public PdfPostScriptStackValue(int value)
        {
            Boolean = default;
            Real = default;

            Type = PdfPostScriptStackDataType.Integer;
            // Assigned after the clears for the same reason: the fields overlap.
            Integer = value;
        }

        public PdfPostScriptStackValue(double value)
        {
            Boolean = default;
            Integer = default;

            Type = PdfPostScriptStackDataType.Real;
            // Written last so the overlapping clears above cannot overwrite its eight bytes.
            Real = value;
        }

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            if (obj is not PdfPostScriptStackValue value)
            {
                return false;
            }

            // Equality requires the same type, so integer 1 and real 1.0 are not equal here,
            // unlike with the double comparison operators.
            return this == value;
        }

        public override int GetHashCode()
        {
            var hash = -1245164329;
            hash = (hash * -1521134295) + Type.GetHashCode();
            hash *= -1521134295;

            // Only the active payload field is hashed, so bytes from the inactive overlapping
            // fields don't affect the result. An Unknown value throws.
            var specificHash = Type switch
            {
                PdfPostScriptStackDataType.Boolean => Boolean.GetHashCode(),
                PdfPostScriptStackDataType.Integer => Integer.GetHashCode(),
                PdfPostScriptStackDataType.Real => Real.GetHashCode(),
                _ => throw new NotImplementedException(),
            };

            return hash + specificHash;
        }

        public override string ToString()
        {
            // Unknown returns an empty string before TypeName is read. For example, integer 5
            // prints as integer 5, prefixed by its type name.
            return Type switch
            {
                PdfPostScriptStackDataType.Unknown => string.Empty,
                PdfPostScriptStackDataType.Boolean => $"{TypeName} {Boolean}",
                PdfPostScriptStackDataType.Integer => $"{TypeName} {Integer}",
                PdfPostScriptStackDataType.Real => $"{TypeName} {Real}",
                _ => throw new NotImplementedException(),
            };
        }

        public PdfPostScriptStackValue Abs()
        {
            // Booleans come back unchanged. int.MinValue becomes the real 2147483648.0, because
            // its magnitude doesn't fit in an int and Math.Abs would throw OverflowException.
            return Type switch
            {
                PdfPostScriptStackDataType.Boolean => Boolean,
                PdfPostScriptStackDataType.Integer => Integer == int.MinValue ? (PdfPostScriptStackValue)2147483648.0 : Math.Abs(Integer),
                PdfPostScriptStackDataType.Real => Math.Abs(Real),
                _ => throw new NotImplementedException(),
            };
        }

        public static implicit operator PdfPostScriptStackValue(bool value) => new PdfPostScriptStackValue(value);

        public static implicit operator PdfPostScriptStackValue(int value) => new PdfPostScriptStackValue(value);

        public static implicit operator PdfPostScriptStackValue(double value) => new PdfPostScriptStackValue(value);

        /// <summary>
        /// Nonzero numbers are true; for example, 0.5 gives true and integer 0 gives false.
        /// </summary>
        public static explicit operator bool(PdfPostScriptStackValue value)
        {
            return value.Type switch
            {
                PdfPostScriptStackDataType.Boolean => value.Boolean,
                PdfPostScriptStackDataType.Integer => value.Integer != 0,
                PdfPostScriptStackDataType.Real => value.Real != 0,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// The cast truncates reals toward zero, so 2.7 gives 2 and -2.7 gives -2.
        /// </summary>
        public static explicit operator int(PdfPostScriptStackValue value)
        {
            return value.Type switch
            {
                PdfPostScriptStackDataType.Boolean => value.Boolean ? 1 : 0,
                PdfPostScriptStackDataType.Integer => value.Integer,
                PdfPostScriptStackDataType.Real => (int)value.Real,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Booleans convert to 1.0 or 0.0, which lets the comparison and division operators accept
        /// any of the three types.
        /// </summary>
        public static explicit operator double(PdfPostScriptStackValue value)
        {
            return value.Type switch
            {
                PdfPostScriptStackDataType.Boolean => value.Boolean ? 1.0 : 0.0,
                PdfPostScriptStackDataType.Integer => value.Integer,
                PdfPostScriptStackDataType.Real => value.Real,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// A boolean is negated logically and an integer bitwise, so 5 becomes -6. A real raises a
        /// typecheck error that lists boolean and integer as the accepted types.
        /// </summary>
        public static PdfPostScriptStackValue operator !(PdfPostScriptStackValue value)
        {
            switch (value.Type)
            {
                case PdfPostScriptStackDataType.Boolean: return !value.Boolean;
                case PdfPostScriptStackDataType.Integer: return ~value.Integer;
                case PdfPostScriptStackDataType.Real:
                    var dataTypeName = TypeNames[PdfPostScriptStackDataType.Real];
                    var supportedDataTypeNames = new string[] { TypeNames[PdfPostScriptStackDataType.Boolean], TypeNames[PdfPostScriptStackDataType.Integer] };
                    throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.typecheck, Messages.PostScriptCalculatorTypeCheck(dataTypeName, supportedDataTypeNames), 643);
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Negating a boolean flips it. Negating int.MinValue would not fit in an int, so the
        /// result becomes the real 2147483648.0.
        /// </summary>
        public static PdfPostScriptStackValue operator -(PdfPostScriptStackValue value)
        {
            return value.Type switch
            {
                PdfPostScriptStackDataType.Boolean => !value.Boolean,
                PdfPostScriptStackDataType.Integer => value.Integer == int.MinValue ? (PdfPostScriptStackValue)2147483648.0 : -value.Integer,
                PdfPostScriptStackDataType.Real => -value.Real,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Two Unknown values of the same type throw NotImplementedException.
        /// </summary>
        public static bool operator ==(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            if (v1.Type != v2.Type)
            {
                return false;
            }

            return v1.Type switch
            {
                PdfPostScriptStackDataType.Boolean => v1.Boolean == v2.Boolean,
                PdfPostScriptStackDataType.Integer => v1.Integer == v2.Integer,
                PdfPostScriptStackDataType.Real => v1.Real == v2.Real,
                _ => throw new NotImplementedException(),
            };
        }

        /// <summary>
        /// Compares numerically after the double conversion, so integer 2 equals 2.0 and true
        /// equals 1.0.
        /// </summary>
        public static bool operator ==(PdfPostScriptStackValue v1, double v2) => (double)v1 == v2;

        public static bool operator !=(PdfPostScriptStackValue v1, double v2) => (double)v1 != v2;

        public static bool operator !=(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2) => !(v1 == v2);

        public static bool operator <(PdfPostScriptStackValue v1, double v2) => (double)v1 < v2;

        /// <summary>
        /// Ordering always goes through double, so mixed types compare by value; for example,
        /// integer 2 is less than real 2.5.
        /// </summary>
        public static bool operator <(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2) => (double)v1 < (double)v2;

        public static bool operator >(PdfPostScriptStackValue v1, double v2) => (double)v1 > v2;

        public static bool operator >(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2) => (double)v1 > (double)v2;

        public static bool operator <=(PdfPostScriptStackValue v1, double v2) => (double)v1 <= v2;

        public static bool operator <=(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2) => (double)v1 <= (double)v2;

        public static bool operator >=(PdfPostScriptStackValue v1, double v2) => (double)v1 >= v2;

        public static bool operator >=(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2) => (double)v1 >= (double)v2;

        /// <summary>
        /// The type of v1 alone picks the branch. A boolean v1 combines the two Boolean fields
        /// logically. Any other v1 combines both values as ints, so reals are truncated first: 6.9
        /// &amp; 3 becomes 6 &amp; 3 = 2.
        /// </summary>
        public static PdfPostScriptStackValue operator &(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            if (v1.Type == PdfPostScriptStackDataType.Boolean)
            {
                return v1.Boolean && v2.Boolean;
            }
            else
            {
                return (int)v1 & (int)v2;
            }
        }

        /// <summary>
        /// Same rule as for &amp;; for example, 5 | 2 gives 7.
        /// </summary>
        public static PdfPostScriptStackValue operator |(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            if (v1.Type == PdfPostScriptStackDataType.Boolean)
            {
                return v1.Boolean || v2.Boolean;
            }
            else
            {
                return (int)v1 | (int)v2;
            }
        }

        /// <summary>
        /// Same rule as for &amp;; for example, 6 ^ 3 gives 5.
        /// </summary>
        public static PdfPostScriptStackValue operator ^(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            if (v1.Type == PdfPostScriptStackDataType.Boolean)
            {
                return v1.Boolean ^ v2.Boolean;
            }
            else
            {
                return (int)v1 ^ (int)v2;
            }
        }

        public static PdfPostScriptStackValue operator +(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            // If both numbers are integer, we want them to stay integer.
            if (v1.Type == PdfPostScriptStackDataType.Integer && v2.Type == PdfPostScriptStackDataType.Integer)
            {
                // The sum of two ints is computed in long, which cannot overflow. For example,
                // int.MaxValue + 1 gives 2147483648, which is outside the int range, so the result
                // is the real 2147483648.0, while 2 + 3 stays integer 5.
                var integerResult = (long)v1.Integer + v2.Integer;

                // If the result is out of integer range, that is, there was an overflow,
                // we need to represent the number as a real just to avoid arithmetic overflow.
                var isOverflow = integerResult is > int.MaxValue or < int.MinValue;
                return isOverflow ? (PdfPostScriptStackValue)(double)integerResult : (int)integerResult;
            }
            else
            {
                // Here we must be overflow safe too, but because doubles can safely represent very large numbers, there is no risk of arithmetic overflow.
                return (double)v1 + (double)v2;
            }
        }

        public static PdfPostScriptStackValue operator -(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            // If both numbers are integer, we want them to stay integer.
            if (v1.Type == PdfPostScriptStackDataType.Integer && v2.Type == PdfPostScriptStackDataType.Integer)
            {
                // int.MinValue - 1 gives -2147483649 in long, so the result becomes real; 7 - 2
                // stays integer 5.
                var integerResult = (long)v1.Integer - v2.Integer;

                // If the result is out of integer range, that is, there was an overflow,
                // we need to represent the number as a real just to avoid arithmetic overflow.
                var isOverflow = integerResult is > int.MaxValue or < int.MinValue;
                return isOverflow ? (PdfPostScriptStackValue)(double)integerResult : (int)integerResult;
            }
            else
            {
                // Here we must be overflow safe too, but because doubles can safely represent very large numbers, there is no risk of arithmetic overflow.
                return new PdfPostScriptStackValue((double)v1 - (double)v2);
            }
        }

        public static PdfPostScriptStackValue operator *(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            // If both numbers are integer, we want them to stay integer.
            if (v1.Type == PdfPostScriptStackDataType.Integer && v2.Type == PdfPostScriptStackDataType.Integer)
            {
                // The product of two ints always fits in a long. For example, 65536 * 65536 =
                // 4294967296 exceeds int.MaxValue and becomes real, while 300 * 3 stays integer
                // 900.
                var integerResult = (long)v1.Integer * v2.Integer;

                // If the result is out of integer range, that is, there was an overflow,
                // we need to represent the number as a real just to avoid arithmetic overflow.
                var isOverflow = integerResult is > int.MaxValue or < int.MinValue;
                return isOverflow ? (PdfPostScriptStackValue)(double)integerResult : (int)integerResult;
            }
            else
            {
                // Here we must be overflow safe too, but because doubles can safely represent very large numbers, there is no risk of arithmetic overflow.
                return new PdfPostScriptStackValue((double)v1 * (double)v2);
            }
        }

        /// <summary>
        /// Always produces a real, even for two integers: 7 / 2 gives 3.5 and 4 / 2 gives 2.0. A
        /// zero divisor, including false or 0.0, raises undefinedresult instead of returning
        /// infinity or NaN.
        /// </summary>
        public static PdfPostScriptStackValue operator /(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            var dividend = (double)v1;
            var divisor = (double)v2;

            if (divisor == 0)
            {
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, "A numeric computation produced a meaningless result or one that cannot be represented as a number.", 619);
            }

            return dividend / divisor;
        }

        public static PdfPostScriptStackValue operator %(PdfPostScriptStackValue v1, PdfPostScriptStackValue v2)
        {
            // Only integer operands are accepted. The typecheck names v1's type if v1 is not an
            // integer, and v2's type otherwise.
            if (v1.Type != PdfPostScriptStackDataType.Integer || v2.Type != PdfPostScriptStackDataType.Integer)
            {
                var problematicValue = v1.Type != PdfPostScriptStackDataType.Integer ? v1 : v2;
                var dataTypeName = problematicValue.TypeName;
                var supportedDataTypeNames = new string[] { TypeNames[PdfPostScriptStackDataType.Integer] };
                var message = Messages.PostScriptCalculatorTypeCheck(dataTypeName, supportedDataTypeNames);
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.typecheck, message, 641);
            }

            // Checked after the type test, so a real zero divisor reports typecheck, not
            // undefinedresult.
            if (v2.Integer == 0)
            {
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.undefinedresult, "A numeric computation produced a meaningless result or one that cannot be represented as a number.", 641);
            }

            // C# % keeps the sign of the dividend: -7 % 2 gives -1, and 7 % -2 gives 1.
            return v1.Integer % v2.Integer;
        }
    }
}
