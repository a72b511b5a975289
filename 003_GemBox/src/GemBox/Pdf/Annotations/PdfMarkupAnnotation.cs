/*
 * Base for markup annotations, reading and writing the author, subject, intent and popup entries
 * of the annotation dictionary. Intent falls back to the Subtype and then the S entry when IT is
 * absent, and the setter leaves IT out when it would repeat that value. SetBoundsPadding checks a
 * new padding against the current bounds before storing it and can move the bounds by the change.
 * Cloning copies author, subject and the raw IT entry after the base members.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Annotations
{
#pragma warning disable 659
    abstract class PdfMarkupAnnotation : PdfAnnotation
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo TEntryInfo = new("T", PdfValueTypes.String, 399, PdfVersion.PDF_1_1);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo PopupEntryInfo = new("Popup", PdfValueTypes.Dictionary, 399, PdfVersion.PDF_1_3);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo SubjEntryInfo = new("Subj", PdfValueTypes.String, 400, PdfVersion.PDF_1_5);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo ITEntryInfo = new("IT", PdfValueTypes.Name, 400, PdfVersion.PDF_1_6);

        private protected PdfMarkupAnnotation(PdfDictionary dictionary) : base(dictionary)
        {
        }

        public string Author
        {
            get => dictionary[TEntryInfo]?.ToString();
            set => dictionary[TEntryInfo] = PdfString.CreateOrNull(value);
        }

        public string Subject
        {
            get => dictionary[SubjEntryInfo]?.ToString();
            set => dictionary[SubjEntryInfo] = PdfString.CreateOrNull(value);
        }

        public PdfMarkupAnnotationIntent Intent
        {
            get
            {
                // IT takes precedence, then Subtype, then S.
                var value = (PdfName)dictionary[ITEntryInfo] ?? (PdfName)dictionary[PdfDictionary.SubtypeEntryInfo] ?? (PdfName)dictionary[PdfDictionary.SEntryInfo];
                // The name is first matched against the Adobe-specific intent enum and converted,
                // then against the standard enum; if neither matches, the default value is
                // returned.
                return (PdfMarkupAnnotationIntent?)value.GetEnum<PdfMarkupAnnotationIntentAdobe>() ?? value.GetEnum<PdfMarkupAnnotationIntent>() ?? default;
            }
            internal set
            {
                var name = value.GetName();
                // If the intent equals the Subtype (or S when Subtype is absent), IT is removed,
                // because reading falls back to that same name anyway.
                if (name.Equals((PdfName)dictionary[PdfDictionary.SubtypeEntryInfo] ?? (PdfName)dictionary[PdfDictionary.SEntryInfo]))
                    name = null;

                dictionary[ITEntryInfo] = name;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfAnnotation Popup
        {
            get
            {
                var popup = dictionary.GetValue<PdfDictionary>(PopupEntryInfo);
                // A stored popup dictionary is wrapped through FromDictionary; a missing entry
                // gives null.
                return popup != null ? FromDictionary(popup) : null;
            }
            set => dictionary[PopupEntryInfo] = value?.Dictionary;
        }

        private protected void SetBoundsPadding(PdfDictionaryEntryInfo rdEntryInfo, PdfPadding value, bool updateBounds = false)
        {
            var oldValue = PdfPadding.FromArray(dictionary.GetValue<PdfArray>(rdEntryInfo));
            // An unchanged padding returns at once, with no checks and no appearance notification.
            if (value != oldValue)
            {
                if (value.Left < 0 || value.Bottom < 0 || value.Right < 0 || value.Top < 0)
                    throw new ArgumentException($"All padding values must be greater than or equal to 0, the sum of the left and right values must be less than the width of the annotation bounds, and the sum of the bottom and top values must be less than the height of the annotation bounds.", nameof(value));

                var oldBounds = Bounds;
                // Checked against the current bounds: with a width of 100, Left 60 and Right 40
                // sum to 100, so this throws.
                if (value.Left + value.Right >= oldBounds.Width || value.Bottom + value.Top >= oldBounds.Height)
                    throw new ArgumentException($"All padding values must be greater than or equal to 0, the sum of the left and right values must be less than the width of the annotation bounds, and the sum of the bottom and top values must be less than the height of the annotation bounds.", nameof(value));

                dictionary[rdEntryInfo] = value.ToArray();
                // The appearance is notified only after the new padding is stored.
                Appearance.OnChanged();

                if (updateBounds)
                    SetBounds(oldBounds.Left + oldValue.Left - value.Left, oldBounds.Bottom + oldValue.Bottom - value.Bottom, oldBounds.Right - oldValue.Right + value.Right, oldBounds.Top - oldValue.Top + value.Top);
            }
        }

        internal override void CloneMembers(PdfAnnotation source)
        {
            base.CloneMembers(source);
            CloneMembers((PdfMarkupAnnotation)source);
        }
        private void CloneMembers(PdfMarkupAnnotation source)
        {
            Author = source.Author;
            Subject = source.Subject;
            // IT is copied as is, including absence, instead of through the Intent setter and its
            // comparison with Subtype.
            dictionary[ITEntryInfo] = source.dictionary[ITEntryInfo];
        }
    }
}
