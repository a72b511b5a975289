internal static class InvariantConvert
{
    #region Methods

    /// <summary>Parses the specified string into the equivalent instance of <typeparamref name="T" /> type.</summary>
    /// <typeparam name="T">The type to which to convert the string.</typeparam>
    /// <param name="text">The string to parse.</param>
    /// <returns>The equivalent <typeparamref name="T" /> of the specified string.</returns>
    public static T Parse<T>(string text) =>
        ConverterBase<T>.Instance.Parse(text);

    /// <summary>Parses the specified string into the equivalent instance of <typeparamref name="T" /> type,
    /// using the specified style.</summary>
    /// <typeparam name="T">The type to which to convert the string.</typeparam>
    /// <param name="text">The string to parse.</param>
    /// <param name="style">The number style used when parsing the string.</param>
    /// <returns>The equivalent <typeparamref name="T" /> of the specified string.</returns>
    public static T Parse<T>(string text, System.Globalization.NumberStyles style) =>
        ConverterBase<T>.Instance.Parse(text, style, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Tries to parse the specified string into the equivalent instance of <typeparamref name="T" /> type.</summary>
    /// <typeparam name="T">The type to which to convert the string.</typeparam>
    /// <param name="text">The string to tryparse.</param>
    /// <param name="result">
    ///     When this method returns, contains the equivalent <typeparamref name="T" />
    ///         if the conversion succeeded, or the default value if the conversion failed.
    /// </param>
    /// <returns><c>true</c> if the parsing succeeded; otherwise <c>false</c>.</returns>
    public static bool TryParse<T>(string text, out T result) =>
        ConverterBase<T>.Instance.TryParse(text, out result);

    /// <summary>Converts the specified <typeparamref name="T" /> value to its string representation.</summary>
    /// <typeparam name="T">The type of the value to convert.</typeparam>
    /// <param name="value">The value to convert.</param>
    /// <param name="format">The format used to format the value.</param>
    /// <returns>The string representation of the specified <typeparamref name="T" />.</returns>
    public static string Format<T>(T value, string format) =>
        ConverterBase<T>.Instance.Format(value, format, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Converts the specified <typeparamref name="T" /> value to its string representation.</summary>
    /// <typeparam name="T">The type of the value to convert.</typeparam>
    /// <param name="value">The value to convert.</param>
    /// <returns>The string representation of the specified <typeparamref name="T" />.</returns>
    public static string Format<T>(T value) =>
        ConverterBase<T>.Instance.Format(value);

    #endregion

    #region Nested Types

    private class ConverterBase<T>
    {
        #region Fields

        protected readonly System.Globalization.NumberStyles defaultStyles;

        /// <summary>
        /// Picks the converter once per T when the generic type is first used. Unsupported types
        /// get the base class, whose parsing throws NotImplementedException and whose formatting
        /// falls back to IFormattable or Convert.
        /// </summary>
        public static readonly ConverterBase<T> Instance = (ConverterBase<T>)CreateInstance();

        #endregion

        #region Constructors

        protected ConverterBase(System.Globalization.NumberStyles styles)
        {
            defaultStyles = styles;
        }

        protected ConverterBase() : this(System.Globalization.NumberStyles.None)
        {
        }

        private static object CreateInstance()
        {
            if (typeof(T) == typeof(bool)) {
                return new BoolConverter();
            }
            else if (typeof(T) == typeof(int)) {
                return new IntConverter();
            }
            else if (typeof(T) == typeof(long)) {
                return new LongConverter();
            }
            else if (typeof(T) == typeof(double)) {
                return new DoubleConverter();
            }
            else if (typeof(T) == typeof(string)) {
                return new StringConverter();
            }
            else {
                return new ConverterBase<T>();
            }
        }

        #endregion

        #region Methods

        public virtual bool TryParse(string text, System.Globalization.NumberStyles style, System.IFormatProvider provider, out T result) =>
            throw new System.NotImplementedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898113106), typeof(T)));

        public bool TryParse(string text, System.Globalization.NumberStyles style, out T result) =>
            TryParse(text, style, System.Globalization.NumberFormatInfo.InvariantInfo, out result);

        public bool TryParse(string text, out T result) =>
            TryParse(text, defaultStyles, out result);

        public T Parse(string text, System.Globalization.NumberStyles style, System.IFormatProvider provider)
        {
            // A failed parse becomes a FormatException that names the input and the target type,
            // while TryParse returns false.
            if (!TryParse(text, style, provider, out var result)) {
                throw new System.FormatException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898113181), text, typeof(T)));
            }
            return result;
        }

        /// <summary>
        /// Parse with no style argument uses the style for the type: Integer for int and long,
        /// Float for double, None otherwise. It always uses the invariant culture.
        /// </summary>
        public T Parse(string text) =>
            Parse(text, defaultStyles, System.Globalization.CultureInfo.InvariantCulture);

        public virtual string Format(T value, string format, System.IFormatProvider provider) =>
            (value is System.IFormattable formattable) ? formattable.ToString(format, provider) : System.Convert.ToString(value, provider);

        public string Format(T value) =>
            Format(value, null, System.Globalization.CultureInfo.InvariantCulture);

        #endregion

        #region Nested Types

        internal sealed class IntConverter : ConverterBase<int>
        {
            #region Constructors

            public IntConverter() : base(System.Globalization.NumberStyles.Integer)
            {
            }

            #endregion

            #region Methods

            public override bool TryParse(string text, System.Globalization.NumberStyles style, System.IFormatProvider provider, out int result) =>
                int.TryParse(text, style, provider, out result);

            public override string Format(int value, string format, System.IFormatProvider provider) =>
                value.ToString(format, provider);

            #endregion
        }

        internal sealed class LongConverter : ConverterBase<long>
        {
            #region Constructors

            public LongConverter() : base(System.Globalization.NumberStyles.Integer)
            {
            }

            #endregion

            #region Methods

            public override bool TryParse(string text, System.Globalization.NumberStyles style, System.IFormatProvider provider, out long result) =>
                long.TryParse(text, style, provider, out result);

            public override string Format(long value, string format, System.IFormatProvider provider) =>
                value.ToString(format, provider);

            #endregion
        }

        internal sealed class BoolConverter : ConverterBase<bool>
        {
            #region Constructors

            public BoolConverter() : base(System.Globalization.NumberStyles.None)
            {
            }

            #endregion

            #region Methods

            /// <summary>
            /// Accepts only exact, case-sensitive forms: '1' or 't' mean true, '0' or 'f' mean
            /// false, plus fixed words of lengths two to five. Null or any other text returns false
            /// with result left false. The first-character test on three-letter input avoids a string
            /// compare for most non-matching input.
            /// </summary>
            public override bool TryParse(string text, System.Globalization.NumberStyles style, System.IFormatProvider provider, out bool result)
            {
                result = false;
                if (text != null) {
                    switch (text.Length) {
                        case 1:
                            switch (text[0]) {
                                case '1':
                                case 't':
                                    result = true;
                                    return true;
                                case '0':
                                case 'f':
                                    return true;
                            }
                            break;

                        case 2:
                            if (text == ResourceStrings.ResolveString(1898396541)) {
                                result = true;
                                return true;
                            }
                            break;

                        case 3:
                            if (text[0] == '2' && text == ResourceStrings.ResolveString(1898113112)) {
                                result = true;
                                return true;
                            }
                            if (text[0] == 'o' && text == ResourceStrings.ResolveString(1898382185)) {
                                return true;
                            }
                            break;

                        case 4:
                            if (text == ResourceStrings.ResolveString(1898379135)) {
                                result = true;
                                return true;
                            }
                            break;

                        case 5:
                            if (text == ResourceStrings.ResolveString(1898379109)) {
                                return true;
                            }
                            break;
                    }
                }
                return false;
            }

            /// <summary>
            /// The format string selects one of three fixed spellings for each value; any other
            /// format, including null, gives the default spelling.
            /// </summary>
            public override string Format(bool value, string format, System.IFormatProvider provider) =>
                value ? ((format == ResourceStrings.ResolveString(1898417457)) ? ResourceStrings.ResolveString(1898341588) : ((format == ResourceStrings.ResolveString(1898417585)) ? ResourceStrings.ResolveString(1898417545) : ResourceStrings.ResolveString(1898379135))) : ((format == ResourceStrings.ResolveString(1898417457)) ? ResourceStrings.ResolveString(1898413152) : ((format == ResourceStrings.ResolveString(1898417585)) ? ResourceStrings.ResolveString(1898417441) : ResourceStrings.ResolveString(1898379109)));

            #endregion
        }

        internal sealed class DoubleConverter : ConverterBase<double>
        {
            #region Constructors

            public DoubleConverter() : base(System.Globalization.NumberStyles.Float)
            {
            }

            #endregion

            #region Methods

            public override bool TryParse(string text, System.Globalization.NumberStyles style, System.IFormatProvider provider, out double result) =>
                double.TryParse(text, style, provider, out result);

            public override string Format(double value, string format, System.IFormatProvider provider) =>
                value.ToString(format, provider);

            #endregion
        }

        internal sealed class StringConverter : ConverterBase<string>
        {
            #region Methods

            /// <summary>
            /// Strings always parse successfully, and the value is passed through unchanged,
            /// including null.
            /// </summary>
            public override bool TryParse(string text, System.Globalization.NumberStyles style, System.IFormatProvider provider, out string result)
            {
                result = text;
                return true;
            }

            public override string Format(string value, string format, System.IFormatProvider provider) => value;

            #endregion
        }

        #endregion
    }

    #endregion
}
