/*
 * Wraps a PDF field dictionary as a text form field, turning its stored value, flag bits and
 * character limit into typed properties. A static constructor registers a factory so that matching
 * dictionaries are wrapped as this type, and Create builds a new one from an empty dictionary.
 * Value reads go through FromValue, which decodes strings, streams and other objects into text.
 * Setters that change how the field is drawn either regenerate its text or call
 * Appearance.OnChanged. LimitOfCharacters and CombOfCharacters share the one MaxLen entry, and the
 * Comb flag decides which of them reports it.
 */
using GemBox.Binary;
using GemBox.IO;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace GemBox.Pdf.Forms
{
    using Objects;

    internal sealed class PdfTextField : PdfVariableTextField
    {
        /// <summary>
        /// Descriptor for the optional numeric MaxLen entry; it is also yielded by
        /// InheritableEntryInfos, so the MaxLen getter can resolve it through GetInheritableValue.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo MaxLenEntryInfo = new PdfDictionaryEntryInfo("MaxLen", PdfValueTypes.Number, 443, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        // CREATION

        internal static PdfTextField Create(PdfRectangle bounds)
        {
            // A fresh empty dictionary is wrapped first, and Initialize then fills it for the
            // given bounds.
            var textField = new PdfTextField(PdfDictionary.Create());

            textField.Initialize(bounds);

            return textField;
        }

        static PdfTextField()
        {
            // Lets the collection layer wrap a dictionary as a PdfTextField whenever this factory
            // is chosen for it.
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary<PdfTextField>(dictionary => new PdfTextField(dictionary)));
        }

        internal PdfTextField(PdfDictionary dictionary) : base(dictionary)
        {
        }

        private protected sealed override void Initialize(PdfRectangle bounds)
        {
            // Base setup must run first; the field is marked as text only after it.
            base.Initialize(bounds);

            FieldObjectType = PdfFieldObjectType.Text;
        }

        // GENERAL PROPERTIES

        public override PdfFieldType FieldType { get => PdfFieldType.Text; }

        // TEXT PROPERTIES

        private protected override object ValueCore
        {
            get => Value;
            set => Value = (string)value;
        }

        public string Value
        {
            get => FromValue((PdfBasicObject)base.ValueCore);
            set
            {
                // Comparing with the decoded current value stops an equal assignment from
                // rewriting the entry or regenerating the appearance.
                if (value != Value)
                {
                    base.ValueCore = PdfString.CreateOrNull(value);
                    UpdateAppearanceText();
                }
            }
        }

        private protected override object DefaultValueCore
        {
            get => base.DefaultValueCore;
            set => base.DefaultValueCore = value;
        }

        internal string DefaultValue
        {
            get => FromValue((PdfBasicObject)base.DefaultValueCore);
            set
            {
                if (value != DefaultValue)
                {
                    DefaultValueCore = PdfString.CreateOrNull(value);

                    // The default value is only displayed while Value is null, so the appearance
                    // text is regenerated only in that case.
                    if (Value == null)
                        UpdateAppearanceText();
                }
            }
        }

        public bool Required
        {
            get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Required);
            set => FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Required, value);
        }

        internal override string Text
        {
            get => Value;
            // Unlike the Value setter, this writes the entry without comparing it to the current
            // value and without calling UpdateAppearanceText.
            set => base.ValueCore = PdfString.CreateOrNull(value);
        }

        private static string FromValue(PdfBasicObject value)
        {
            // Strings convert directly, stream contents are decoded and read as a literal string,
            // null stays null, and any other object falls back to its own ToString.
            switch (value)
            {
                case PdfString str:
                    return str.ToString();

                case PdfStream stream:
                    {
                        using Stream streamData = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);

                        // The decoded stream bytes are copied into an array, wrapped as a literal
                        // PdfString and turned into text.
                        return PdfString.Create(PdfStringForm.Literal, new ByteArraySegment(streamData.AsMemory(true).ToArray())).ToString();
                    }

                case null:
                    return null;

                default:
                    return value.ToString();
            }
        }

        // MODE & POSITION PROPERTIES

        public bool UsedForFileSelection
        {
            get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.FileSelect);
            set
            {
                if (UsedForFileSelection != value)
                    FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.FileSelect, value);
            }
        }

        public bool Password
        {
            get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Password);
            set
            {
                if (Password != value)
                {
                    FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Password, value);
                    // Password mode changes rendering, so the appearance is notified;
                    // UsedForFileSelection and CheckSpelling change only flags.
                    Appearance.OnChanged();
                }
            }
        }

        public bool CheckSpelling
        {
            // The flag is stored inverted: the property is true while DoNotSpellCheck is clear,
            // and the setter writes the negated value.
            get => !PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.DoNotSpellCheck);
            set
            {
                if (CheckSpelling != value)
                    FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.DoNotSpellCheck, !value);
            }
        }

        public bool MultiLine
        {
            get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Multiline);
            set
            {
                if (MultiLine != value)
                {
                    FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Multiline, value);
                    Appearance.OnChanged();
                }
            }
        }

        public bool ScrollLongText
        {
            // Also inverted: scrolling is on while DoNotScroll is clear.
            get => !PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.DoNotScroll);
            set
            {
                if (ScrollLongText != value)
                {
                    FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.DoNotScroll, !value);
                    Appearance.OnChanged();
                }
            }
        }

        public bool AllowRichTextFormat
        {
            get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.RadiosInUnison);
            set
            {
                if (AllowRichTextFormat != value)
                {
                    FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.RadiosInUnison, value);
                    Appearance.OnChanged();
                }
            }
        }

        public int? LimitOfCharacters
        {
            // For example, MaxLen 10 with Comb set gives CombOfCharacters 10 and LimitOfCharacters
            // null; with Comb clear it is the other way round.
            get => !PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Comb) ? MaxLen : null;
            set
            {
                if (LimitOfCharacters != value)
                {
                    // A non-null limit clears Comb first, so the shared MaxLen becomes a plain
                    // limit.
                    if (value != null)
                    {
                        FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Comb, false);
                        MaxLen = value;
                    }
                    else if (!PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Comb))
                    {
                        // A null limit clears MaxLen only when Comb is off; in comb mode the entry
                        // holds the comb size and is left in place.
                        MaxLen = null;
                    }

                    Appearance.OnChanged();
                }
            }
        }

        public int? CombOfCharacters
        {
            get => PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Comb) ? MaxLen : null;
            set
            {
                if (CombOfCharacters != value)
                {
                    if (value != null)
                    {
                        // Comb spacing needs the three other modes off, so the setter throws an
                        // InvalidOperationException before it changes anything.
                        if (MultiLine || Password || UsedForFileSelection)
                            throw new InvalidOperationException($"May be set only if the {nameof(MultiLine)}, {nameof(Password)}, and {nameof(UsedForFileSelection)} properties are set to false.");

                        FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Comb, true);
                        MaxLen = value;
                    }
                    else if (PdfFieldFlagsHelper.Has(FieldFlags, PdfFieldFlags.Comb))
                    {
                        // Clearing comb mode resets both the flag and the shared MaxLen, so
                        // neither property reports a value afterwards.
                        FieldFlags = PdfFieldFlagsHelper.Set(FieldFlags, PdfFieldFlags.Comb, false);
                        MaxLen = null;
                    }

                    Appearance.OnChanged();
                }
            }
        }

        internal override int? MaxLen
        {
            // The getter resolves MaxLen through GetInheritableValue and returns null when no
            // PdfInteger is found; the setter writes to this field's own dictionary, storing null
            // when no value is given.
            get => ((PdfInteger)GetInheritableValue(MaxLenEntryInfo))?.Value;
            set => FieldDictionary[MaxLenEntryInfo] = value != null ? PdfInteger.Create(value.Value) : null;
        }

        // OTHER

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected override IEnumerable<PdfDictionaryEntryInfo> InheritableEntryInfos
        {
            get
            {
                // The base entries come first, then MaxLen is added, so that GetInheritableValue
                // can resolve it.
                foreach (var entryInfo in base.InheritableEntryInfos)
                    yield return entryInfo;

                yield return MaxLenEntryInfo;
            }
        }

        // PDF ANNOTATION METHODS

        internal override GemBox.Pdf.Annotations.PdfAnnotation CreateClone(PdfRectangle bounds) => PdfTextField.Create(bounds);

        // CREATION METHODS

        private void CloneMembersBeforeInsert(PdfTextField source)
        {
            // Reading through the getter copies the source's resolved MaxLen, which may have been
            // resolved through GetInheritableValue, into the clone's own dictionary.
            MaxLen = source.MaxLen;
        }

        // FIELD METHODS

        internal override void CloneMembersBeforeInsert(PdfField source)
        {
            // The base members are copied first; the cast then throws an InvalidCastException if
            // the source is not a PdfTextField.
            base.CloneMembersBeforeInsert(source);
            CloneMembersBeforeInsert((PdfTextField)source);
        }
    }
}
