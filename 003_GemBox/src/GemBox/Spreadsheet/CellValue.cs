namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a typed value. 
	/// </summary>
	internal class CellValue
	{
		#region Static fields

		/// <summary>
		/// A blank (null) typed value.
		/// </summary>
		public static readonly CellValue Blank = new CellValue(CellValueTypeCode.Blank);

		#endregion

		#region Properties

		/// <summary>
		/// Set only by the constructor; the comparer orders values of different kinds by this code
		/// first.
		/// </summary>
		public CellValueTypeCode ValueTypeCode { get; private set; }

		#endregion

		protected CellValue(CellValueTypeCode valueTypeCode)
		{
			this.ValueTypeCode = valueTypeCode;
		}

		/// <summary>
		/// Returns a value of the specified generic type.
		/// </summary>
		/// <typeparam name="T">The type.</typeparam>
		/// <returns>A value of the specified generic type.</returns>
		public T GetValue<T>()
		{
			// Throws InvalidCastException unless this instance is a CellValue<T> of exactly this
			// T, so Blank cannot return a value.
			return ((CellValue<T>)this).Value;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return this.ValueTypeCode.ToString();
		}
	}

	/// <summary>
	/// Represents a typed value. 
	/// </summary>
	/// <typeparam name="T">The type of the value.</typeparam>
	internal sealed class CellValue<T> : CellValue
	{
		#region Properties

		/// <summary>
		/// Gets the value as a reference type object or value type variable boxed into a reference type object.
		/// </summary>
		public T Value { get; private set; }

		#endregion

		public CellValue(CellValueTypeCode valueTypeCode, T value) : base(valueTypeCode)
		{
			this.Value = value;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Throws NullReferenceException when Value is a null reference.
			return base.ToString() + " " + this.Value.ToString();
		}
	}
}
