using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents a text field.
    /// </summary>
    public sealed class PdfTextField : PdfVariableTextField
    {
        private static readonly PdfPropertyInfo MaxLengthKey;

        static PdfTextField()
        {
            // The max-length entry is an optional number that is valid from PDF 1.0 onward.
            MaxLengthKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898126356), PdfObjectType.Number, 443, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, default(PdfEntryRequirement?));
            // This registers the factory so that dictionaries recognised as text fields are
            // wrapped in this class when they are loaded.
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfTextField>((PdfDictionary dictionary) => new PdfTextField(dictionary)));
        }

        internal PdfTextField(PdfDictionary dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// The widget must be initialized after construction because initialization sets the field
        /// type on the new dictionary.
        /// </summary>
        internal static PdfTextField Create(PdfRectangle rectangle)
        {
            PdfTextField field = new PdfTextField(PdfDictionary.Create());

            field.InitializeWidget(rectangle);

            return field;
        }

        private protected override void InitializeWidget(PdfRectangle rectangle)
        {
            // The base widget setup runs first, so the field type written next is not overwritten
            // by it.
            base.InitializeWidget(rectangle);

            SetFieldType(FormFieldType.Text);
        }

        /// <summary>
        /// Gets the field type.
        /// </summary>
        public override PdfFieldType FieldType => PdfFieldType.Text;

        private protected override object GetFieldValue() => Value;

        private protected override void SetFieldValue(object value) => Value = (string)value;

        /// <summary>
        /// Gets or sets the text value of a field.
        /// </summary>
        public string Value
        {
            get => GetString((PdfBasicObject)ValueObject);

            set {
                // String comparison by value, so assigning equal text skips both the write and the
                // appearance refresh. A null value reads back as null when no value object exists.
                if (value != Value)
                {
                    ValueObject = PdfString.Create(value);
                    RefreshAppearances();
                }
            }
        }

        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected override object RawValue
        {
            get => base.GetDefaultValueObject();

            set => base.SetDefaultValueObject(value);
        }

        internal string GetText() => GetString((PdfBasicObject)base.GetDefaultValueObject());

        internal void SetText(string value)
        {
            // The comparison and the write below both use the default value object.
            if (value != GetText())
            {
                base.SetDefaultValueObject(PdfString.Create(value));

                // The default text is only drawn while no value is set, so appearances are
                // refreshed only in that case; if a value exists, the default change leaves the
                // visible text as it is.
                if (Value == null)
                    RefreshAppearances();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the field is required when exporting a form.
        /// </summary>
        public bool Required
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Required);

            set => SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Required, value));
        }

        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override string TextValue
        {
            get => Value;

            // Unlike Value, this setter writes without comparing and without refreshing
            // appearances.
            set => ValueObject = PdfString.Create(value);
        }

        /// <summary>
        /// Text may be stored either as a string object or as a stream. Stream data is decoded and
        /// read fully, then interpreted as the bytes of a literal string, so both forms give the
        /// same result. A missing object gives null, and any other object type falls back to its
        /// ToString form.
        /// </summary>
        private static string GetString(PdfBasicObject value)
        {
            if (value is PdfString)
                return value.ToString();

            if (value is PdfStream stream)
            {
                string text;
                // The stream is opened for reading only and disposed before returning, so the
                // source object is not left open.
                using (Stream data = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                {
                    text = PdfString.Create(PdfStringForm.Literal, new ByteSegment(StreamExtensions3.AsMemoryStream(data, true).ToArray())).ToString();
                }
                return text;
            }

            if (value == null)
                return null;

            return value.ToString();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text field is used for file selection.
        /// Default value is <c>false</c>.
        /// </summary>
        public bool UsedForFileSelection
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.FileSelect);

            set
            {
                if (UsedForFileSelection != value)
                {
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.FileSelect, value));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text field allows password entry. 
        /// Default value is <c>false</c>.
        /// </summary>
        public bool Password
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Password);

            set
            {
                if (Password != value)
                {
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Password, value));

                    // Password, multiline, scroll, rich-text and limit changes alter how the text
                    // is drawn, so the appearance is reloaded. File-select, spell-check and
                    // required changes do not reload it.
                    Appearance.Load();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text editors check spelling of the text being entered.
        /// Default value is <c>true</c>.
        /// </summary>
        /// <remarks>
        /// This property is obsolete and only used by legacy PDF implementations. Modern implementations ignore it.
        /// Spell checking is done by the code or application that interprets the field. There is no user interface for
        /// manually invoking the spell checker. The spell checker must iterate over the fields in the document,
        /// correcting misspelled fields as it goes.
        /// </remarks>
        public bool CheckSpelling
        {
            // The stored flag is the negation, so an absent flag means spell checking is on. This
            // is why the default is true.
            get => !EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.DoNotSpellCheck);

            set
            {
                if (CheckSpelling != value)
                {
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.DoNotSpellCheck, !value));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text field can contain multiple lines of text. 
        /// Default value is <c>false</c>.
        /// </summary>
        public bool MultiLine
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Multiline);

            set
            {
                if (MultiLine != value)
                {
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Multiline, value));

                    Appearance.Load();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text that does not fit within the bounds of the field should scroll.
        /// Default value is <c>true</c>.
        /// </summary>
        /// <remarks>
        /// This property is obsolete and only used by legacy PDF implementations. Modern implementations ignore it.
        /// </remarks>
        public bool ScrollLongText
        {
            // This is also stored negated: no flag means scrolling is allowed.
            get => !EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.DoNotScroll);

            set
            {
                if (ScrollLongText != value)
                {
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.DoNotScroll, !value));

                    Appearance.Load();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text fields can contain rich text format. Rich text format is indicated in the value with an initial "1".
        /// If <see cref="AllowRichTextFormat"/> is <c>true</c> and <see cref="Value"/> starts with "1" the string following "1" should be processed
        /// as XML string that represents a subset of rich text format regulated by  Adobes XFA 3.1 norm (http://partners.adobe.com/public/developer/en/xml/XFA_3.1_SpecificationDoc.pdf).
        /// If the <see cref="AllowRichTextFormat"/> is <c>false</c>, or if the <see cref="Value"/> starts with "0" or any symbol that is not "1"
        /// the value of the field is treated as ordinary string with text formatting dictated by <see cref="PdfField.DefaultAppearance"/> or <see cref="PdfField.DefaultStyle"/>.
        /// </summary>
        public bool AllowRichTextFormat
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.RadiosInUnison);

            set
            {
                if (AllowRichTextFormat != value)
                {
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.RadiosInUnison, value));

                    Appearance.Load();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of characters of the field's text.
        /// One can use <see cref="System.Nullable{T}.HasValue"/> property to determine if the limit is set.
        /// </summary>
        public int? LimitOfCharacters
        {
            // Comb and a plain character limit share one max-length entry, so the limit is
            // reported only while the comb flag is clear; with the comb flag set, the same number
            // is read by CombOfCharacters instead.
            get {
                if (!EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Comb))
                    return GetMaxLength();

                return null;
            }

            set {
                if (value != LimitOfCharacters)
                {
                    if (value.HasValue)
                    {
                        // Clearing the comb flag first makes the stored max-length act as a plain
                        // limit; if the flag stayed set, the new number would read back as a comb
                        // count and LimitOfCharacters would return null.
                        SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Comb, false));
                        SetMaxLength(value);
                    }
                    else if (!EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Comb))
                    {
                        SetMaxLength(null);
                    }

                    Appearance.Load();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that field is comb of the indicated number and that the <see cref="Value"/>
        /// is formatted in equipartial segments. If the <see cref="MultiLine"/>, <see cref="Password"/>, or
        /// <see cref="UsedForFileSelection"/> properties are set to <c>true</c>, setting this property to non-null value
        /// is not allowed.
        /// One can use <see cref="System.Nullable{T}.HasValue"/> property to determine if the comb is present. 
        /// </summary>
        /// <exception cref="InvalidOperationException"> Thrown if the property is set to a non-null value while the text field is
        /// multiline, used for password entry, or used for file selection. </exception>
        public int? CombOfCharacters
        {
            get {
                if (!EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Comb))
                    return null;

                return GetMaxLength();
            }

            set {
                if (value != CombOfCharacters)
                {
                    if (value.HasValue)
                    {
                        // This check runs before any flag or entry is written, so a rejected call
                        // leaves the field unchanged.
                        if (MultiLine || Password || UsedForFileSelection)
                            throw new InvalidOperationException($"{nameof(MultiLine)}, {nameof(Password)}, and {nameof(UsedForFileSelection)} must be false, for the comb of characters property to be settable to non-null.");

                        SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Comb, true));
                        SetMaxLength(value);
                    }
                    else if (EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Comb))
                    {
                        // Removing the comb also drops the shared max-length entry, so no plain
                        // limit remains afterwards. For example, a comb of 5 set to null leaves
                        // LimitOfCharacters null, not 5.
                        SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Comb, false));
                        SetMaxLength(null);
                    }

                    Appearance.Load();
                }
            }
        }

        /// <summary>
        /// Returns null when the entry is absent; this covers both a missing limit and a missing
        /// comb count.
        /// </summary>
        internal override int? GetMaxLength() => ((PdfInteger)FindEntry(MaxLengthKey))?.Value;

        /// <summary>
        /// Passing null removes the entry rather than storing a zero.
        /// </summary>
        internal override void SetMaxLength(int? value) =>
            GetWritableDictionary().SetEntry(MaxLengthKey, value.HasValue ? PdfInteger.Create(value.Value) : null);

        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected override IEnumerable<PdfPropertyInfo> Descriptors {
            get {
                // The inheritable keys of the base come first, and max-length is appended because
                // it applies only to text fields.
                foreach (PdfPropertyInfo key in base.GetInheritableKeys())
                    yield return key;

                yield return MaxLengthKey;
            }
        }

        internal override PdfAnnotation CreateFieldWidget(PdfRectangle rectangle) =>
            Create(rectangle);

        private void CopyMaxLengthFrom(PdfTextField field)
        {
            SetMaxLength(field.GetMaxLength());
        }

        /// <summary>
        /// The cast throws if the source is not a text field. Common settings are copied before
        /// max-length, and the comb flag travels with the common flags, so the copied number keeps
        /// its meaning as either a limit or a comb count.
        /// </summary>
        internal override void CopyFrom(PdfField field)
        {
            base.CopyCommonFrom(field);
            CopyMaxLengthFrom((PdfTextField)field);
        }
    }
}
