using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Functions
{
    /// <summary>
    /// Represents a PDF PostScript calculator operation.
    /// </summary>
    internal struct PdfPostScriptCalculatorOperation : IEquatable<PdfPostScriptCalculatorOperation>
    {
        /// <summary>
        /// Backing value: an integer or real for numbers, a name for operators, an array for
        /// expressions.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly PdfBasicObject obj;

        internal PdfPostScriptCalculatorOperation(PdfBasicObject obj)
        {
            this.obj = obj;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPostScriptCalculatorOperation"/> class with the specified <see cref="PdfPostScriptCalculatorOperator">PostScript operator</see>.
        /// </summary>
        /// <param name="operator">The PostScript operator.</param>
        /// <exception cref="NotSupportedException"><para>The PostScript operator is not supported.</para> or <para><paramref name="operator"/> is <see cref="PdfPostScriptCalculatorOperator.Unknown">unknown</see>.</para></exception>
        public PdfPostScriptCalculatorOperation(PdfPostScriptCalculatorOperator @operator)
        {
            switch (@operator)
            {
                case PdfPostScriptCalculatorOperator.Number:
                    // A default Number operation holds integer zero.
                    obj = PdfInteger.Zero;
                    return;
                case PdfPostScriptCalculatorOperator.Expression:
                    obj = PdfArray.Create();
                    return;
            }

            // Operators without a PDF name throw NotSupportedException, including Unknown.
            obj = PdfEnum.GetName(@operator) ??
                  throw new NotSupportedException();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPostScriptCalculatorOperation"/> class with the specified <see cref="Int32"/> value.
        /// </summary>
        /// <param name="value">The integer value.</param>
        public PdfPostScriptCalculatorOperation(int value)
        {
            obj = PdfInteger.Create(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPostScriptCalculatorOperation"/> class with the specified <see cref="Double"/> value.
        /// </summary>
        /// <param name="value">The numeric value.</param>
        public PdfPostScriptCalculatorOperation(double value)
        {
            obj = PdfNumber.Create(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPostScriptCalculatorOperation"/> class with the specified <see cref="IList{PdfPostScriptCalculatorOperation}"/> value.
        /// </summary>
        /// <param name="value">The expression value.</param>
        public PdfPostScriptCalculatorOperation(IList<PdfPostScriptCalculatorOperation> value)
        {
            var array = PdfArray.Create(value.Count);

            for (int i = 0; i < value.Count; i++)
            {
                var item = value[i].obj;
                // Nested expressions are deep-cloned so the new array does not share child arrays
                // with the source list.
                array.Add(item.IsValue ? item : ((PdfArray)item).Clone(true));
            }

            obj = array;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPostScriptCalculatorOperation"/> class with the specified <see cref="PdfPostScriptCalculatorOperation"/> array.
        /// </summary>
        /// <param name="value">The expression array.</param>
        public PdfPostScriptCalculatorOperation(params PdfPostScriptCalculatorOperation[] value)
            : this((IList<PdfPostScriptCalculatorOperation>)value)
        {
        }

        /// <summary>
        /// Maps a boxed value from a native array back to an operation; nested enumerables become
        /// nested expressions.
        /// </summary>
        private PdfPostScriptCalculatorOperation(object? value)
        {
            switch (value)
            {
                case PdfPostScriptCalculatorOperator @operator:
                    obj = new PdfPostScriptCalculatorOperation(@operator).obj;
                    return;
                case int integer:
                    obj = PdfInteger.Create(integer);
                    return;
                case double number:
                    obj = PdfNumber.Create(number);
                    return;
                case IEnumerable array:
                    obj = new PdfPostScriptCalculatorOperation(array).obj;
                    return;
                default:
                    throw new ArgumentException("Array element type must be " +
                                                "GemBox.Pdf.Functions.PdfPostScriptCalculatorOperator, System.Int32, System.Double or System.Collections.IEnumerable.", nameof(value));
            }
        }

        private PdfPostScriptCalculatorOperation(IEnumerable value)
        {
            // Preallocates only when the count is known up front.
            var array = value is ICollection collection
                ? PdfArray.Create(collection.Count)
                : PdfArray.Create();

            foreach (var element in value)
            {
                array.Add(new PdfPostScriptCalculatorOperation(element).obj);
            }

            obj = array;
        }

        #region PostScriptOperation

        /// <summary>
        /// Gets the PostScript operator.
        /// </summary>
        public PdfPostScriptCalculatorOperator Operator =>
            obj.ObjectType switch
            {
                PdfBasicObjectType.Array =>
                    PdfPostScriptCalculatorOperator.Expression,
                PdfBasicObjectType.Name =>
                    PdfEnum.GetEnum<PdfPostScriptCalculatorOperator>((PdfName)obj).GetValueOrDefault(),
                PdfBasicObjectType.Number =>
                    PdfPostScriptCalculatorOperator.Number,
                _ =>
                    PdfPostScriptCalculatorOperator.Unknown,
            };

        /// <summary>
        /// Gets a value indicating whether the PostScript operation is an integer.
        /// </summary>
        public bool IsInteger => obj is PdfInteger { IsLong: false };

        /// <summary>
        /// Gets the PostScript operation integer value.
        /// </summary>
        public int Integer => ((PdfInteger)obj).Value;

        /// <summary>
        /// Gets the PostScript operation number value.
        /// </summary>
        public double Number => ((PdfNumber)obj).Value;

        /// <summary>
        /// Gets the PostScript operations array value.
        /// </summary>
        public IList<PdfPostScriptCalculatorOperation> Expression => ((PdfArray)obj).GetOrCreateAttachedObject<PdfPostScriptCalculatorOperationList>();

        /// <inheritdoc/>
        public override string ToString()
        {
            if (obj.ObjectType == PdfBasicObjectType.Array)
            {
                return $"expression [{((PdfArray)obj).Count}]";
            }

            return obj.ToString();
        }

        #endregion

        #region IEquatable

        /// <inheritdoc/>
        public bool Equals(PdfPostScriptCalculatorOperation other)
            => ValueEquals(obj, other.obj);

        /// <summary>
        /// Non-array values use the object's own equality; arrays compare element by element,
        /// recursively.
        /// </summary>
        private static bool ValueEquals(PdfBasicObject @this, PdfBasicObject other)
        {
            if (@this.ObjectType != PdfBasicObjectType.Array)
            {
                return @this.Equals(other);
            }

            if (other.ObjectType != PdfBasicObjectType.Array)
            {
                // An array never equals a non-array value, even a one-element expression.
                return false;
            }

            return ValueEquals((PdfArray)@this, (PdfArray)other);
        }

        private static bool ValueEquals(PdfArray @this, PdfArray other)
        {
            if (other.Count != @this.Count)
            {
                return false;
            }

            for (int i = 0; i < @this.Count; i++)
            {
                if (!ValueEquals(@this[i], other[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private static void ValueGetHashCode(PdfBasicObject obj, ref System.HashCode hashCode)
        {
            if (obj.ObjectType != PdfBasicObjectType.Array)
            {
                hashCode.Add(obj.GetHashCode());
            }
            else
            {
                ValueGetHashCode((PdfArray)obj, ref hashCode);
            }
        }

        private static void ValueGetHashCode(PdfArray array, ref System.HashCode hashCode)
        {
            // The Expression marker is mixed in first so an expression hashes differently from its
            // elements alone, keeping hashes consistent with ValueEquals.
            hashCode.Add(PdfPostScriptCalculatorOperator.Expression.GetHashCode());

            for (int i = 0; i < array.Count; i++)
            {
                ValueGetHashCode(array[i], ref hashCode);
            }
        }

        #endregion

        #region Object

        /// <inheritdoc/>
        public override bool Equals(object? obj)
            => obj is PdfPostScriptCalculatorOperation value && Equals(value);

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            var hashCode = default(System.HashCode);
            ValueGetHashCode(obj, ref hashCode);

            return hashCode.ToHashCode();
        }

        /// <summary>
        /// Numbers become int or double, expressions become object arrays, and operators stay as
        /// enum values, which is the shape the IEnumerable constructor accepts back.
        /// </summary>
        private object ToNativeObject() =>
            Operator switch
            {
                PdfPostScriptCalculatorOperator.Number =>
                    IsInteger ? (object)Integer : Number,
                PdfPostScriptCalculatorOperator.Expression =>
                    ToNativeArray(),
                var operation => operation,
            };

        /// <summary>
        /// Produces a nested object[] rather than an operation list; used by the explicit Array
        /// conversion.
        /// </summary>
        private Array ToNativeArray()
        {
            var list = Expression;
            var array = new object[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                array[i] = list[i].ToNativeObject();
            }

            return array;
        }

        #endregion

        #region operator

        /// <summary>
        /// Determines whether two specified instances of <see cref="PdfPostScriptCalculatorOperation"/> are equal.
        /// </summary>
        /// <param name="first">First instance to compare.</param>
        /// <param name="second">Second instance to compare.</param>
        /// <returns><b>true</b> if two instances are equal; otherwise, <b>false</b>.</returns>
        public static bool operator ==(PdfPostScriptCalculatorOperation first, PdfPostScriptCalculatorOperation second) => first.Equals(second);

        /// <summary>
        /// Determines whether two specified instances of <see cref="PdfPostScriptCalculatorOperation"/> are not equal.
        /// </summary>
        /// <param name="first">First instance to compare.</param>
        /// <param name="second">Second instance to compare.</param>
        /// <returns><b>true</b> if two instances are not equal; otherwise, <b>false</b>.</returns>
        public static bool operator !=(PdfPostScriptCalculatorOperation first, PdfPostScriptCalculatorOperation second) => !(first == second);

        /// <summary>
        /// Converts a <see cref="PdfPostScriptCalculatorOperator"/> instance to a <see cref="PdfPostScriptCalculatorOperation"/> instance.
        /// </summary>
        /// <param name="operator">The PostScript operator.</param>
        public static implicit operator PdfPostScriptCalculatorOperation(PdfPostScriptCalculatorOperator @operator) => new(@operator);

        /// <summary>
        /// Converts a <see cref="Int32"/> value to a <see cref="PdfPostScriptCalculatorOperation"/> instance.
        /// </summary>
        /// <param name="value">The integer value.</param>
        public static implicit operator PdfPostScriptCalculatorOperation(int value) => new(value);

        /// <summary>
        /// Converts a <see cref="Double"/> value to a <see cref="PdfPostScriptCalculatorOperation"/> instance.
        /// </summary>
        /// <param name="value">The numeric value.</param>
        public static implicit operator PdfPostScriptCalculatorOperation(double value) => new(value);

        /// <summary>
        /// Converts a <see cref="PdfPostScriptCalculatorOperation"/> array value to a <see cref="PdfPostScriptCalculatorOperation"/> instance.
        /// </summary>
        /// <param name="value">The array of operation values.</param>
        public static implicit operator PdfPostScriptCalculatorOperation(Array value) => new((IEnumerable)value);

        /// <summary>
        /// Explicitly converts a <see cref="PdfPostScriptCalculatorOperation"/> instance to a <see cref="PdfPostScriptCalculatorOperator"/> instance.
        /// </summary>
        /// <param name="operation">The PostScript operation.</param>
        /// <exception cref="InvalidCastException">The PostScript operation cannot be converted to a PostScript operator.</exception>
        public static explicit operator PdfPostScriptCalculatorOperator(PdfPostScriptCalculatorOperation operation) => operation.Operator;

        /// <summary>
        /// Explicitly converts a <see cref="PdfPostScriptCalculatorOperation"/> instance to a <see cref="Int32"/> value.
        /// </summary>
        /// <param name="operation">The PostScript operation.</param>
        /// <exception cref="InvalidCastException">The PostScript operation cannot be converted to an integer.</exception>
        public static explicit operator int(PdfPostScriptCalculatorOperation operation) => operation.Integer;

        /// <summary>
        /// Explicitly converts a <see cref="PdfPostScriptCalculatorOperation"/> instance to a <see cref="Double"/> value.
        /// </summary>
        /// <param name="operation">The PostScript operation.</param>
        /// <exception cref="InvalidCastException">The PostScript operation cannot be converted to a number.</exception>
        public static explicit operator double(PdfPostScriptCalculatorOperation operation) => operation.Number;

        /// <summary>
        /// Explicitly converts a <see cref="PdfPostScriptCalculatorOperation"/> instance to a <see cref="Array"/> value.
        /// </summary>
        /// <param name="operation">The PostScript operation.</param>
        /// <exception cref="InvalidCastException">The PostScript operation cannot be converted to an expression array.</exception>
        public static explicit operator Array(PdfPostScriptCalculatorOperation operation) => operation.ToNativeArray();

        #endregion
    }
}
