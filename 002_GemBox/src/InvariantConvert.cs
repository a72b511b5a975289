internal static class InvariantConvert
{
    #region Methods

    /// <summary>Parses the specified string into the equivalent instance of <typeparamref name="T" /> type.</summary>
    /// <typeparam name="T">The type to which to convert the string.</typeparam>
    /// <param name="a">The string to parse.</param>
    /// <returns>The equivalent <typeparamref name="T" /> of the specified string.</returns>
    public static T Parse<T>(string a) =>
        ConverterBase<T>.Instance.Parse(a);

    /// <summary>Parses the specified string into the equivalent instance of <typeparamref name="T" /> type,
    /// using the specified style.</summary>
    /// <typeparam name="T">The type to which to convert the string.</typeparam>
    /// <param name="a">The string to parse.</param>
    /// <param name="b">The number style used when parsing the string.</param>
    /// <returns>The equivalent <typeparamref name="T" /> of the specified string.</returns>
    public static T Parse<T>(string a, System.Globalization.NumberStyles b) =>
        ConverterBase<T>.Instance.Parse(a, b, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Tries to parse the specified string into the equivalent instance of <typeparamref name="T" /> type.</summary>
    /// <typeparam name="T">The type to which to convert the string.</typeparam>
    /// <param name="a">The string to tryparse.</param>
    /// <param name="b">
    ///     When this method returns, contains the equivalent <typeparamref name="T" />
    ///         if the conversion succeeded, or the default value if the conversion failed.
    /// </param>
    /// <returns><c>true</c> if the parsing succeeded; otherwise <c>false</c>.</returns>
    public static bool TryParse<T>(string a, out T b) =>
        ConverterBase<T>.Instance.TryParse(a, out b);

    /// <summary>Converts the specified <typeparamref name="T" /> value to its string representation.</summary>
    /// <typeparam name="T">The type of the value to convert.</typeparam>
    /// <param name="a">The value to convert.</param>
    /// <param name="b">The format used to format the value.</param>
    /// <returns>The string representation of the specified <typeparamref name="T" />.</returns>
    public static string Format<T>(T a, string b) =>
        ConverterBase<T>.Instance.Format(a, b, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Converts the specified <typeparamref name="T" /> value to its string representation.</summary>
    /// <typeparam name="T">The type of the value to convert.</typeparam>
    /// <param name="a">The value to convert.</param>
    /// <returns>The string representation of the specified <typeparamref name="T" />.</returns>
    public static string Format<T>(T a) =>
        ConverterBase<T>.Instance.Format(a);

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

        protected ConverterBase(System.Globalization.NumberStyles a)
        {
            defaultStyles = a;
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

        public virtual bool TryParse(string a, System.Globalization.NumberStyles b, System.IFormatProvider c, out T d) =>
            throw new System.NotImplementedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898113106), typeof(T)));

        public bool TryParse(string a, System.Globalization.NumberStyles b, out T c) =>
            TryParse(a, b, System.Globalization.NumberFormatInfo.InvariantInfo, out c);

        public bool TryParse(string a, out T b) =>
            TryParse(a, defaultStyles, out b);

        public T Parse(string a, System.Globalization.NumberStyles b, System.IFormatProvider c)
        {
            // A failed parse becomes a FormatException that names the input and the target type,
            // while TryParse returns false.
            if (!TryParse(a, b, c, out var result)) {
                throw new System.FormatException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898113181), a, typeof(T)));
            }
            return result;
        }

        /// <summary>
        /// Parse with no style argument uses the style for the type: Integer for int and long,
        /// Float for double, None otherwise. It always uses the invariant culture.
        /// </summary>
        public T Parse(string a) =>
            Parse(a, defaultStyles, System.Globalization.CultureInfo.InvariantCulture);

        public virtual string Format(T a, string b, System.IFormatProvider c) =>
            (a is System.IFormattable formattable) ? formattable.ToString(b, c) : System.Convert.ToString(a, c);

        public string Format(T a) =>
            Format(a, null, System.Globalization.CultureInfo.InvariantCulture);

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

            public override bool TryParse(string a, System.Globalization.NumberStyles b, System.IFormatProvider c, out int d) =>
                int.TryParse(a, b, c, out d);

            public override string Format(int a, string b, System.IFormatProvider c) =>
                a.ToString(b, c);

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

            public override bool TryParse(string a, System.Globalization.NumberStyles b, System.IFormatProvider c, out long d) =>
                long.TryParse(a, b, c, out d);

            public override string Format(long a, string b, System.IFormatProvider c) =>
                a.ToString(b, c);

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
            /// with d left false. The first-character test on three-letter input avoids a string
            /// compare for most non-matching input.
            /// </summary>
            public override bool TryParse(string a, System.Globalization.NumberStyles b, System.IFormatProvider c, out bool d)
            {
                d = false;
                if (a != null) {
                    switch (a.Length) {
                        case 1:
                            switch (a[0]) {
                                case '1':
                                case 't':
                                    d = true;
                                    return true;
                                case '0':
                                case 'f':
                                    return true;
                            }
                            break;

                        case 2:
                            if (a == ResourceStrings.ResolveString(1898396541)) {
                                d = true;
                                return true;
                            }
                            break;

                        case 3:
                            if (a[0] == '2' && a == ResourceStrings.ResolveString(1898113112)) {
                                d = true;
                                return true;
                            }
                            if (a[0] == 'o' && a == ResourceStrings.ResolveString(1898382185)) {
                                return true;
                            }
                            break;

                        case 4:
                            if (a == ResourceStrings.ResolveString(1898379135)) {
                                d = true;
                                return true;
                            }
                            break;

                        case 5:
                            if (a == ResourceStrings.ResolveString(1898379109)) {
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
            public override string Format(bool a, string b, System.IFormatProvider c) =>
                a ? ((b == ResourceStrings.ResolveString(1898417457)) ? ResourceStrings.ResolveString(1898341588) : ((b == ResourceStrings.ResolveString(1898417585)) ? ResourceStrings.ResolveString(1898417545) : ResourceStrings.ResolveString(1898379135))) : ((b == ResourceStrings.ResolveString(1898417457)) ? ResourceStrings.ResolveString(1898413152) : ((b == ResourceStrings.ResolveString(1898417585)) ? ResourceStrings.ResolveString(1898417441) : ResourceStrings.ResolveString(1898379109)));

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

            public override bool TryParse(string a, System.Globalization.NumberStyles b, System.IFormatProvider c, out double d) =>
                double.TryParse(a, b, c, out d);

            public override string Format(double a, string b, System.IFormatProvider c) =>
                a.ToString(b, c);

            #endregion
        }

        internal sealed class StringConverter : ConverterBase<string>
        {
            #region Methods

            /// <summary>
            /// Strings always parse successfully, and the value is passed through unchanged,
            /// including null.
            /// </summary>
            public override bool TryParse(string a, System.Globalization.NumberStyles b, System.IFormatProvider c, out string d)
            {
                d = a;
                return true;
            }

            public override string Format(string a, string b, System.IFormatProvider c) => a;

            #endregion
        }

        #endregion
    }

    #endregion
}
