/*
 * Represents one item of a PostScript calculator program as a wrapped PDF object: integers and
 * reals as PDF numbers, operators as keywords, and expressions as PDF arrays of further items.
 * Constructors and implicit casts build items from operators, ints, doubles, lists and plain
 * arrays, converting nested collections recursively. The explicit casts and ToObject turn items
 * back into boxed values, operators and object arrays. Equality and hash codes compare arrays
 * element by element, so two separately built expressions with the same contents are equal, which
 * the operand stack's Merge relies on when comparing expression operands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Objects;


namespace GemBox.Pdf.Functions
{
	public readonly partial struct PdfPostScriptCalculatorOperation : IEquatable<PdfPostScriptCalculatorOperation>
	{
		/// <summary>
		/// The single stored value, whose runtime type decides what the operation is; the
		/// constructors store only integers, numbers, keywords or arrays of these.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfBasicObject BasicObject;

		#region Constructors

		internal PdfPostScriptCalculatorOperation(PdfBasicObject basicObject)
		{
			BasicObject = basicObject;
		}

		/// <summary>
		/// Number and Expression have no keyword, so they become a zero integer and an empty array;
		/// any other operator without a keyword throws NotSupportedException.
		/// </summary>
		public PdfPostScriptCalculatorOperation(PdfPostScriptCalculatorOperator @operator)
		{
			switch (@operator)
			{
				case PdfPostScriptCalculatorOperator.Number:
					BasicObject = PdfInteger.Zero;
					break;
				case PdfPostScriptCalculatorOperator.Expression:
					BasicObject = PdfArray.Create();
					break;
				default:
					BasicObject = EnumHelper.GetKeyword<PdfPostScriptCalculatorOperator>(@operator) ?? throw new NotSupportedException();
					break;
			}
		}

		public PdfPostScriptCalculatorOperation(int value)
		{
			BasicObject = PdfInteger.Create(value);
		}

		public PdfPostScriptCalculatorOperation(double value)
		{
			BasicObject = PdfNumber.Create(value);
		}

		/// <summary>
		/// Copies the list into a new array: value items are added as they are, and nested arrays
		/// are cloned so the new expression does not share them with the source items.
		/// </summary>
		public PdfPostScriptCalculatorOperation(IList<PdfPostScriptCalculatorOperation> value)
		{
			Guard.ThrowIfNull(value, nameof(value));

			var array = PdfArray.Create(value.Count);
			for (int i = 0; i < value.Count; ++i)
			{
				var basicObject = value[i].BasicObject;
				array.Add(basicObject.IsValue() ? basicObject : ((PdfArray)basicObject).Clone(true));
			}
			BasicObject = array;
		}

		public PdfPostScriptCalculatorOperation(params PdfPostScriptCalculatorOperation[] value)
			: this((IList<PdfPostScriptCalculatorOperation>)value)
		{
		}

		/// <summary>
		/// Dispatches on runtime type so nested object arrays convert recursively, and any type
		/// other than an operator, int, double or enumerable throws ArgumentException. An int and a
		/// double stay distinct, so 2 becomes an integer and 2.0 a number.
		/// </summary>
		private PdfPostScriptCalculatorOperation(object value)
		{
			switch (value)
			{
				case PdfPostScriptCalculatorOperator poperator:
			BasicObject = new PdfPostScriptCalculatorOperation(poperator).BasicObject;
					break;
				case int integer:
			BasicObject = PdfInteger.Create(integer);
					break;
				case double number:
			BasicObject = PdfNumber.Create(number);
					break;
				case IEnumerable enumerable:
			BasicObject = new PdfPostScriptCalculatorOperation(enumerable).BasicObject;
					break;
				default:
					throw new ArgumentException("Provided value has unsupported type.", nameof(value));
			}
		}

		/// <summary>
		/// Pre-sizes the array when the count is known, and each element goes through the object
		/// constructor; for example, new object[] { 1, 2.5 } yields an array holding integer 1 and
		/// number 2.5.
		/// </summary>
		private PdfPostScriptCalculatorOperation(IEnumerable value)
		{
			Guard.ThrowIfNull(value, nameof(value));

			var array = value is ICollection collection ? PdfArray.Create(collection.Count) : PdfArray.Create();
			foreach (var item in value)
				array.Add(new PdfPostScriptCalculatorOperation(item).BasicObject);
			BasicObject = array;
		}

		#endregion


		#region Properties

		/// <summary>
		/// True only for an integer object whose IsReal is false; other numbers are read through
		/// Number.
		/// </summary>
		public bool IsInteger => BasicObject is PdfInteger integer && !integer.IsReal();

		/// <summary>
		/// Throws InvalidCastException when the stored object is not an integer object.
		/// </summary>
		public int Integer => ((PdfInteger)BasicObject).Value;

		public double Number => ((PdfNumber)BasicObject).Value;

		#endregion


		#region Methods

		/// <summary>
		/// Valid only for number operations: anything that is neither an integer nor a PDF number
		/// fails in the Number cast.
		/// </summary>
		internal PdfPostScriptCalculatorOperand ToOperand() => IsInteger
			? PdfPostScriptCalculatorOperand.Integer(Integer)
			: PdfPostScriptCalculatorOperand.Number(Number);

		/// <summary>
		/// Arrays print only their size, not their elements.
		/// </summary>
		public override string ToString() =>
			BasicObject.ObjectType == PdfBasicObjectType.Array ? $"[Count: {((PdfArray)BasicObject).Count}]" : BasicObject.ToString();

		#endregion


		#region IEquatable Members

		public bool Equals(PdfPostScriptCalculatorOperation other) =>
			BasicObjectsAreEqual(BasicObject, other.BasicObject);

		/// <summary>
		/// Non-arrays use their own Equals, while an array equals only another array whose elements
		/// are equal, checked recursively.
		/// </summary>
		private static bool BasicObjectsAreEqual(PdfBasicObject left, PdfBasicObject right) =>
			left.ObjectType != PdfBasicObjectType.Array ?
				left.Equals(right) :
				right.ObjectType == PdfBasicObjectType.Array && ArraysAreEqual((PdfArray)left, (PdfArray)right);

		private static bool ArraysAreEqual(PdfArray left, PdfArray right)
		{
			if (right.Count != left.Count)
				return false;

			for (int i = 0; i < left.Count; ++i)
			{
				if (!BasicObjectsAreEqual(left[i], right[i]))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Follows the same structure as equality, so equal nested arrays give equal hash codes;
		/// each array adds the Expression operator's hash as a marker before its elements.
		/// </summary>
		private static void HashcodeOfBasicObject(PdfBasicObject item, ref HashCode hashCode)
		{
			if (item.ObjectType != PdfBasicObjectType.Array)
				hashCode.Add(item.GetHashCode());
			else
				HashcodeOfArray((PdfArray)item, ref hashCode);
		}

		private static void HashcodeOfArray(PdfArray items, ref HashCode hashCode)
		{
			hashCode.Add(PdfPostScriptCalculatorOperator.Expression.GetHashCode());

			for (int i = 0; i < items.Count; ++i)
				HashcodeOfBasicObject(items[i], ref hashCode);
		}

		#endregion


		#region Object overrides

		public override bool Equals(object obj) => obj is PdfPostScriptCalculatorOperation other && Equals(other);

		public override int GetHashCode()
		{
			var hashCode = new HashCode();

			HashcodeOfBasicObject(BasicObject, ref hashCode);

			return hashCode.ToHashCode();
		}

		#endregion


		#region Cast

		/// <summary>
		/// Reverses the object constructor: numbers come back as a boxed int or double, expressions
		/// as object arrays built recursively, and anything else as the operator value.
		/// </summary>
		private object ToObject()
		{
			var @operator = Operator;

			return @operator switch
			{
				PdfPostScriptCalculatorOperator.Number => IsInteger ? (object)Integer : Number,
				PdfPostScriptCalculatorOperator.Expression => ToArray(),
				_ => (object)@operator
			};
		}

		private object[] ToArray()
		{
			var value = Expression;
			var array = new object[value.Count];

			for (int i = 0; i < value.Count; ++i)
				array[i] = value[i].ToObject();

			return array;
		}


		/// <summary>
		/// Compares structurally, the same way as Equals.
		/// </summary>
		public static bool operator ==(PdfPostScriptCalculatorOperation first, PdfPostScriptCalculatorOperation second) =>
			first.Equals(second);

		public static bool operator !=(PdfPostScriptCalculatorOperation first, PdfPostScriptCalculatorOperation second) =>
			!(first == second);

		public static implicit operator PdfPostScriptCalculatorOperation(PdfPostScriptCalculatorOperator @operator) =>
			new PdfPostScriptCalculatorOperation(@operator);

		public static implicit operator PdfPostScriptCalculatorOperation(int value) =>
			new PdfPostScriptCalculatorOperation(value);

		public static implicit operator PdfPostScriptCalculatorOperation(double value) =>
			new PdfPostScriptCalculatorOperation(value);

		/// <summary>
		/// Goes through the IEnumerable constructor, so every element must be convertible by the
		/// object constructor.
		/// </summary>
		public static implicit operator PdfPostScriptCalculatorOperation(Array value) =>
			new PdfPostScriptCalculatorOperation((IEnumerable)value);


		public static explicit operator PdfPostScriptCalculatorOperator(PdfPostScriptCalculatorOperation operation) =>
			operation.Operator;

		public static explicit operator int(PdfPostScriptCalculatorOperation operation) => operation.Integer;

		public static explicit operator double(PdfPostScriptCalculatorOperation operation) => operation.Number;

		/// <summary>
		/// Builds a new object array on each call, so changing it does not change the operation.
		/// </summary>
		public static explicit operator Array(PdfPostScriptCalculatorOperation operation) => operation.ToArray();

		#endregion
	}
}
