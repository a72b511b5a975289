/// <summary>
/// Parses and formats values of a few types with the invariant culture, through one cached
/// converter per type argument. Each static method forwards to ConverterBase&lt;T&gt;.Instance,
/// which CreateInstance picks the first time that closed type is used. Bool, int, long, double and
/// string get dedicated converters, and any other type gets the base class. For the base class,
/// parsing throws NotImplementedException, even from TryParse, while formatting still works through
/// IFormattable or Convert.ToString.
/// </summary>
internal static class ValueConverter2 {
	
	public static T Parse<T>(string text) {
		return ValueConverter2.ConverterBase<T>.Instance.Parse(text);
	}
	
	/// <summary>
	/// The caller's styles replace the converter's default styles, and the culture stays invariant.
	/// </summary>
	public static T Parse<T>(string text, global::System.Globalization.NumberStyles styles) {
		return ValueConverter2.ConverterBase<T>.Instance.Parse(text, styles, global::System.Globalization.CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Uses the converter's default number styles. Failure returns false with the out value at its
	/// default, except for types without a dedicated converter, which throw.
	/// </summary>
	public static bool TryParse<T>(string text, out T value) {
		return ValueConverter2.ConverterBase<T>.Instance.TryParse(text, out value);
	}
	
	public static string Format<T>(T value, string format) {
		return ValueConverter2.ConverterBase<T>.Instance.Format(value, format, global::System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public static string Format<T>(T value) {
		return ValueConverter2.ConverterBase<T>.Instance.Format(value);
	}
	
	private class ConverterBase<T0> {
		/// <summary>
		/// Default styles passed to the framework parser when the caller gives none: Float for
		/// double, Integer for int and long, and None otherwise.
		/// </summary>
		protected readonly global::System.Globalization.NumberStyles numberStyles;
		
		protected ConverterBase() : this(global::System.Globalization.NumberStyles.None) {
		}
		
		protected ConverterBase(global::System.Globalization.NumberStyles styles) {
			this.numberStyles = styles;
		}
		
		/// <summary>
		/// A static field of a generic class exists once per type argument, so each T gets one
		/// converter built once. The cast holds because CreateInstance picks a nested converter
		/// only when T0 equals that converter's base type argument.
		/// </summary>
		public static readonly ValueConverter2.ConverterBase<T0> Instance = (ValueConverter2.ConverterBase<T0>) ValueConverter2.ConverterBase<T0>.CreateInstance();
		
		/// <summary>
		/// Fallback for unsupported types. It throws instead of returning false, so both Parse and
		/// TryParse raise NotImplementedException naming the type.
		/// </summary>
		public virtual bool TryParse(string text, global::System.Globalization.NumberStyles styles, global::System.IFormatProvider provider, out T0 value) {
			throw new global::System.NotImplementedException(string.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString(-1061035493), typeof(T0)));
		}
		
		public bool TryParse(string text, global::System.Globalization.NumberStyles styles, out T0 value) {
			return this.TryParse(text, styles, global::System.Globalization.NumberFormatInfo.InvariantInfo, out value);
		}
		
		public bool TryParse(string text, out T0 value) {
			return this.TryParse(text, this.numberStyles, out value);
		}
		
		/// <summary>
		/// Turns a failed TryParse into a FormatException that carries the text and the target
		/// type.
		/// </summary>
		public T0 Parse(string text, global::System.Globalization.NumberStyles styles, global::System.IFormatProvider provider) {
			T0 value;
			if (!this.TryParse(text, styles, provider, out value)) {
				throw new global::System.FormatException(string.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString(-1061035450), text, typeof(T0)));
			}
			
			return value;
		}
		
		public T0 Parse(string text) {
			return this.Parse(text, this.numberStyles, global::System.Globalization.CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// A value that is not IFormattable goes through Convert.ToString, which yields an empty
		/// string for null. An IFormattable value receives the format string.
		/// </summary>
		public virtual string Format(T0 value, string format, global::System.IFormatProvider provider) {
			global::System.IFormattable formattable = value as global::System.IFormattable;
			if (formattable == null) {
				return global::System.Convert.ToString(value, provider);
			}
			
			return formattable.ToString(format, provider);
		}
		
		public string Format(T0 value) {
			return this.Format(value, null, global::System.Globalization.CultureInfo.InvariantCulture);
		}
		
		/// <summary>
		/// The type tests are exact, so Nullable&lt;int&gt;, for example, falls through to the base
		/// converter.
		/// </summary>
		private static object CreateInstance() {
			if (typeof(T0) == typeof(bool)) {
				return new ValueConverter2.ConverterBase<T0>.BoolConverter();
			}
			
			if (typeof(T0) == typeof(int)) {
				return new ValueConverter2.ConverterBase<T0>.IntConverter();
			}
			
			if (typeof(T0) == typeof(long)) {
				return new ValueConverter2.ConverterBase<T0>.LongConverter();
			}
			
			if (typeof(T0) == typeof(double)) {
				return new ValueConverter2.ConverterBase<T0>.DoubleConverter();
			}
			
			if (typeof(T0) == typeof(string)) {
				return new ValueConverter2.ConverterBase<T0>.StringConverter();
			}
			
			return new ValueConverter2.ConverterBase<T0>();
		}
		
		internal sealed class DoubleConverter : ValueConverter2.ConverterBase<double> {
			public DoubleConverter() : base(global::System.Globalization.NumberStyles.Float) {
			}
			
			/// <summary>
			/// With the default Float styles, 1.5e3 parses to 1500, but 1,000 fails because Float
			/// allows no thousands separator.
			/// </summary>
			public override bool TryParse(string text, global::System.Globalization.NumberStyles styles, global::System.IFormatProvider provider, out double value) {
				return double.TryParse(text, styles, provider, out value);
			}
			
			public override string Format(double value, string format, global::System.IFormatProvider provider) {
				return value.ToString(format, provider);
			}
		}
		
		internal sealed class IntConverter : ValueConverter2.ConverterBase<int> {
			public IntConverter() : base(global::System.Globalization.NumberStyles.Integer) {
			}
			
			/// <summary>
			/// Integer styles allow surrounding spaces and a leading sign, so " -42 " parses while
			/// 4.0 fails.
			/// </summary>
			public override bool TryParse(string text, global::System.Globalization.NumberStyles styles, global::System.IFormatProvider provider, out int value) {
				return int.TryParse(text, styles, provider, out value);
			}
			
			public override string Format(int value, string format, global::System.IFormatProvider provider) {
				return value.ToString(format, provider);
			}
		}
		
		internal sealed class BoolConverter : ValueConverter2.ConverterBase<bool> {
			public BoolConverter() : base(global::System.Globalization.NumberStyles.None) {
			}
			
			/// <summary>
			/// Styles and provider are ignored. Matching is exact and case-sensitive, and every
			/// failure path leaves value false.
			/// </summary>
			public override bool TryParse(string text, global::System.Globalization.NumberStyles styles, global::System.IFormatProvider provider, out bool value) {
				value = false;
				if (text == null) {
					return false;
				}
				
				switch (text) {
					case "1":
					case "t":
						value = true;
						return true;
					case "0":
					case "f":
						return true;
				}
				
				// Three more string-table spellings mean true and two more mean false. The first
				// of each is also Format's default output, so default formatting parses back.
				if (text == StringTable.GetString(-1060646232) || text == StringTable.GetString(-1060763994) || text == StringTable.GetString(-1061035519)) {
					value = true;
					return true;
				}
				
				if (text == StringTable.GetString(-1060646218) || text == StringTable.GetString(-1060761934)) {
					return true;
				}
				
				return false;
			}
			
			/// <summary>
			/// Two recognised format strings select alternative spellings. Any other format, null
			/// included, gives the default spelling.
			/// </summary>
			public override string Format(bool value, string format, global::System.IFormatProvider provider) {
				if (value) {
					if (format == StringTable.GetString(-1060730042)) {
						return StringTable.GetString(-1060862849);
					}
					
					if (format == StringTable.GetString(-1060729658)) {
						return StringTable.GetString(-1060729602);
					}
					
					return StringTable.GetString(-1060646232);
				}
				
				if (format == StringTable.GetString(-1060730042)) {
					return StringTable.GetString(-1060742271);
				}
				
				if (format == StringTable.GetString(-1060729658)) {
					return StringTable.GetString(-1060730026);
				}
				
				return StringTable.GetString(-1060646218);
			}
		}
		
		internal sealed class LongConverter : ValueConverter2.ConverterBase<long> {
			public LongConverter() : base(global::System.Globalization.NumberStyles.Integer) {
			}
			
			public override bool TryParse(string text, global::System.Globalization.NumberStyles styles, global::System.IFormatProvider provider, out long value) {
				return long.TryParse(text, styles, provider, out value);
			}
			
			public override string Format(long value, string format, global::System.IFormatProvider provider) {
				return value.ToString(format, provider);
			}
		}
		
		internal sealed class StringConverter : ValueConverter2.ConverterBase<string> {
			/// <summary>
			/// Never fails: the text, null included, comes back unchanged, and Format ignores the
			/// format string.
			/// </summary>
			public override bool TryParse(string text, global::System.Globalization.NumberStyles styles, global::System.IFormatProvider provider, out string value) {
				value = text;
				return true;
			}
			
			public override string Format(string value, string format, global::System.IFormatProvider provider) {
				return value;
			}
		}
	}
	
}
