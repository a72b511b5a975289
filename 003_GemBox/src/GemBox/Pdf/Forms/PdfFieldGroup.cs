/*
 * Wraps a field dictionary as a non-terminal node of the form field tree. Its named children live
 * in the Kids array, and it points upward through its Parent entry. Each wrapper is attached to
 * its dictionary, so the same dictionary maps back to the same group, and the static constructor
 * registers the factory that GetOrCreateAttachedObject uses to build one. ParentCollection
 * resolves to the parent group's children or, at top level, to the form's field objects; setting
 * it only rewrites the Parent entry. GetParent checks a raw Parent reference before treating it as
 * a group.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfFieldGroup : PdfObject, IPdfFieldObject, IPdfFieldGroupOrInteractiveForm
    {
        /// <summary>
        /// Parent must be an indirect dictionary; T and Kids may be absent.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo ParentEntryInfo = new PdfDictionaryEntryInfo("Parent", PdfValueTypes.Dictionary, 440, PdfVersion.PDF_1_0, PdfValueOptions.Indirect);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo TEntryInfo = new PdfDictionaryEntryInfo("T", PdfValueTypes.String, 441, PdfVersion.PDF_1_0, PdfValueOptions.Optional);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo KidsEntryInfo = new PdfDictionaryEntryInfo("Kids", PdfValueTypes.Array, 441, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfDictionary dictionary;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfFieldObjectCollection fieldObjects;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override PdfBasicCollection Source => this.dictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override PdfDictionary Dictionary => this.dictionary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfDocument Document => (PdfDocument) this.dictionary.Root?.AttachedObject;

        static PdfFieldGroup()
        {
            // Lets any dictionary be wrapped on demand through
            // GetOrCreateAttachedObject<PdfFieldGroup>, which is how GetParent and the field
            // object collection obtain groups.
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfFieldGroup(dictionary)));
        }

        private PdfFieldGroup(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
            // The back-link lets GetParent recognise an already wrapped parent without
            // revalidating it.
            this.dictionary.AttachedObject = this;
        }

        internal static PdfFieldGroup Create()
        {
            var instance = new PdfFieldGroup(PdfDictionary.Create());
            // Only newly created groups get an empty Kids array; groups wrapped from existing
            // dictionaries keep whatever they have.
            instance.Initialize();

            return instance;
        }

        internal override void Initialize()
        {
            this.KidsEntry = PdfArray.Create();
        }

        public PdfFieldObjectCollection FieldObjects
        {
            get
            {
                // Created once and bound lazily to the Kids entry, so repeated access shares one
                // collection.
                if (this.fieldObjects == null)
                    this.fieldObjects = new PdfFieldObjectCollection(this, PdfArrayProvider.Create(this, KidsEntryInfo));

                return this.fieldObjects;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfFieldObjectCollection ParentCollection
        {
            get
            {
                // The parent group wins; otherwise the group counts as top level only if the
                // document's form actually contains it, and null means it is detached.
                if (this.Parent != null)
                    return this.Parent.FieldObjects;

                var form = this.Document?.Form;

                if (form != null && form.FieldObjects.Contains(this))
                    return form.FieldObjects;

                return null;
            }

            // Only the owning group is recorded; when the collection has no ParentField, the
            // Parent entry is set to null.
            set => this.Parent = value?.ParentField;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfFieldGroup Parent
        {
            // Uses the validating path, so a Parent entry that fails the checks reads as no
            // parent.
            get => GetParent(this.dictionary, validate: true, out _)?.GetOrCreateAttachedObject<PdfFieldGroup>();
            private set => this.dictionary[ParentEntryInfo] = value != null ? value.Dictionary : null;
        }

        internal static PdfDictionary GetParent(PdfDictionary dictionary, bool validate, out bool isValid)
        {
            var parent = dictionary.GetValue<PdfDictionary>(ParentEntryInfo);

            if (parent == null)
            {
                isValid = true;
                return null;
            }

            // A dictionary already wrapped as a group is accepted without further checks.
            if (parent.AttachedObject is PdfFieldGroup)
            {
                isValid = true;
                return parent;
            }

            if (validate)
            {
                // An unwrapped dictionary counts as a group only if it is not the child itself,
                // carries no other attached object, has Kids and T, and has no Subtype; it is then
                // wrapped so later calls take the fast path.
                isValid =
                    !ReferenceEquals(parent, dictionary) // Prevent self-reference.
                    && parent.AttachedObject == null // Disallow resused parents.
                    && parent.ContainsKey(KidsEntryInfo.Key)
                    && parent.ContainsKey(TEntryInfo.Key)
                    && !parent.ContainsKey(PdfDictionary.SubtypeEntryInfo.Key);

                if (isValid)
                    return parent.GetOrCreateAttachedObject<PdfFieldGroup>().dictionary;

                return null;
            }

            // Without validation, the raw Parent dictionary is returned unchecked.
            isValid = true;
            return parent;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string PartialName
        {
            get => ((PdfString) this.dictionary[TEntryInfo])?.ToString();
            set => this.dictionary[TEntryInfo] = PdfString.CreateOrNull(value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfArray KidsEntry
        {
            get => this.dictionary.GetValue<PdfArray>(KidsEntryInfo);
            set => this.dictionary[KidsEntryInfo] = value;
        }

        /// <summary>
        /// Acting as an owner, the group is its own parent and reports no form, so its collections
        /// find the form by walking up through ParentCollection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFieldGroup IPdfFieldGroupOrInteractiveForm.Parent => this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfInteractiveForm IPdfFieldGroupOrInteractiveForm.Form => null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFieldObjectCollection IPdfFieldObject.ParentCollection
        {
            get => this.ParentCollection;
            set => this.ParentCollection = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string IPdfFieldObject.PartialName => this.PartialName;
        /// <summary>
        /// Groups are never terminal; exporters and AllTerminal rely on this to recurse into them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IPdfFieldObject.IsTerminal => false;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfDictionary IPdfFieldObject.Dictionary => this.dictionary;
    }
}
