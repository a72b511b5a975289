/*
 * Exposes the fields of an interactive form as a flat collection whose items come from walking the
 * form's field tree depth-first: leaf fields are yielded, and partial-name nodes are expanded into
 * their children. Counting, indexing and lookup by name each re-walk the tree through the nested
 * Enumerator, so no separate list of items is kept. New fields are added through the Add methods,
 * which check the name against the tree, place a widget on a page, register it with the form and
 * set its default appearance. Removal detaches the widget from its page and then prunes or
 * collapses the tree. Refresh rebuilds the Fields array reached through the trailer's root from
 * the widget annotations found on the pages.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents a collection of form fields.
    /// </summary>
    [ComVisible(false)]
    public sealed partial class PdfFieldCollection : PdfCollection<PdfField>
    {
        #region Properties

        /// <summary>
        /// The form that owns this collection; every read and change goes through its field tree
        /// and document, so the collection holds no items of its own.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfInteractiveForm form;

        #endregion


        #region Constructors

        /// <summary>
        /// Passes null to the base because items are never stored in a backing array; Source and
        /// the basic-object conversions below throw instead.
        /// </summary>
        internal PdfFieldCollection(PdfInteractiveForm form)
            : base(null)
        {
            this.form = form;
        }

        #endregion


        #region Methods
        /// <summary>
        /// Gives the Enumerator and internal callers access to the owning form.
        /// </summary>
        internal PdfInteractiveForm GetForm()
        {
            return this.form;
        }

        #endregion


        #region Implementation

        /// <summary>
        /// The collection is not backed by a PDF array, so any base-class use of Source fails with
        /// NotSupportedException.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override PdfBasicCollection Source => throw new NotSupportedException();

        /// <summary>
        /// The top-level node collection of the form's field tree; name checks and unique-name
        /// generation start here.
        /// </summary>
        private PdfFieldNodeCollection GetCollection() => GetForm().GetFields();
        private PdfDocument GetDocument() => GetForm().GetDocument();

        #endregion


        #region Properties

        /// <summary>
        /// Name shared by radio buttons added through the public AddRadioButton overload; it stays
        /// set until a caller changes it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string newRadioButtonName;
        /// <summary>
        /// Once a name is set, later public AddRadioButton calls add buttons under it; when it is
        /// null, the next call generates a name and stores it here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string NewRadioButtonName
        {
            get => this.newRadioButtonName;
            set => this.newRadioButtonName = value;
        }

        /// <summary>
        /// Gets the field with the specified name.
        /// </summary>
        public PdfField? this[string fieldName]
        {
            // Linear search over the leaf fields in traversal order, matching the full Name
            // exactly; it returns the first hit, or null when none matches, and each call walks
            // the whole tree.
            get
            {
                foreach (var field in this)
                    if (field.Name == fieldName)
                        return field;
                return null;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Refreshes the fields, by removing all non-existent fields.
        /// </summary>
        public void Refresh()
        {
            // Created lazily by GetFindArray, so it stays null when no page carries a widget with
            // an indirect object, which selects the clearing branch below.
            PdfArray? findArray = null;
            foreach (var page in GetDocument().Pages)
                foreach (var annotation in page.Annotations)
                    if (annotation != null)
                    {
                        // Restores the page back-reference on annotations that lack one, so later
                        // removal through field.Page can find the owning page.
                        if (annotation.Page == null)
                            annotation.Page = page;
                        // Widget annotations are treated as fields here; the widget node's
                        // indirect object, when it has one, is what gets recorded in the Fields
                        // array.
                        if (annotation.AnnotationType == PdfAnnotationType.Widget)
                        {
                            // Find Indirect for widget annotation and use it to find field in AcroForm.
                            var widgetIndirect = ((PdfField)annotation).GetWidgetNode().GetDictionary().Indirect;
                            if (widgetIndirect != null)
                            {
                                findArray ??= GetFindArray();
                                // Contains keeps the array free of duplicates when the same widget
                                // object is reached twice.
                                if (!findArray.Contains(widgetIndirect))
                                    findArray.Add(widgetIndirect);
                            }
                        }
                    }

            // No widget with an indirect object was found on any page.
            if (findArray == null)
            {
                // In case fields collection is empty -> clear up Fields in AcroForm.
                ClearAcroFormFields();
                return;
            }

            // This second pass removes direct dictionaries whose full name is also held by an
            // indirect entry. After a removal, i is decremented so the element shifted into slot i
            // is not skipped. For example, [dictA named X, indirect object holding a dictionary
            // named X] becomes just the indirect entry.
            for (var i = 0; i < findArray.Count; i++)
            {
                var findField = findArray[i];
                if (findField.ObjectType == PdfBasicObjectType.Dictionary)
                {
                    // Check: Does dictionary with same reference name exist.
                    var refName = PdfFieldNodeCollection.CreateNode((PdfDictionary)findField).GetFullName();
                    var differentPageSameName = false;

                    // Only indirect entries that hold dictionaries are compared, so other direct
                    // dictionaries never cause a removal.
                    foreach (var field in findArray)
                        if (field.ObjectType == PdfBasicObjectType.IndirectObject)
                            if (((PdfIndirectObject)field).Value is PdfDictionary dictionary)
                            {
                                if (PdfFieldNodeCollection.CreateNode(dictionary).GetFullName() == refName)
                                {
                                    differentPageSameName = true;
                                    break;
                                }
                            }

                    if (differentPageSameName)
                    {
                        findArray.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the Fields array of the dictionary the trailer reaches through RootKey, creating
        /// or replacing entries so that an array always comes back. A root stored as a stream is
        /// first converted to a dictionary and written back into the trailer. A missing or
        /// non-array Fields value is replaced with a new empty array. A root that is missing or not
        /// a dictionary is replaced by a new one-entry dictionary holding an empty Fields array.
        /// </summary>
        private PdfArray GetFindArray()
        {
            PdfArray? findArray;
            var documentTrailer = GetDocument().GetTrailer();

            if (documentTrailer.TryGetValue(PdfDocument.RootKey.ToPdfName(), out var documentRoot))
            {
                // The root entry may be an indirect reference, so the object it refers to is
                // examined.
                documentRoot = documentRoot.Dereference();
                if (documentRoot.ObjectType == PdfBasicObjectType.Stream)
                {
                    var documentRootDictionary = documentTrailer;
                    var documentRootStreamDictionary = ((PdfStream)documentRoot).Dictionary;
                    var name = PdfDocument.RootKey.ToPdfName();
                    // The converted dictionary replaces the stream in the trailer and becomes the
                    // root examined next.
                    var value = documentRootStreamDictionary.ToDictionaryPreferExisting(GetIndirectValue, AreEqualNames);
#pragma warning disable CS8600 // Converting possible null value to non-nullable type. -- Checked below
                    documentRootDictionary[name] = documentRoot = value;
#pragma warning restore CS8600
                }

                if (documentRoot.ObjectType == PdfBasicObjectType.Dictionary)
                {
                    var documentRootDictionary = (PdfDictionary)documentRoot;
                    if (documentRootDictionary.TryGetValue(PdfInteractiveForm.FieldsKey.ToPdfName(), out var formFields))
                    {
                        // Dereferencing lets a Fields entry stored by reference still be
                        // recognised as an array.
                        formFields = formFields.Dereference();
                        if (formFields.ObjectType == PdfBasicObjectType.Array)
                        {
                            // The existing array is returned, so additions made by Refresh land in
                            // the document's own array.
                            findArray = (PdfArray)formFields;
                        }
                        else
                        {
                            documentRootDictionary[PdfInteractiveForm.FieldsKey.ToPdfName()] =
                                findArray = PdfArray.Create();
                        }
                    }
                    else
                    {
                        documentRootDictionary.Add(PdfInteractiveForm.FieldsKey.ToPdfName(),
                            findArray = PdfArray.Create());
                    }
                }
                else
                {
                    // A root that is neither a dictionary nor a stream is replaced outright.
                    var rootDictionary = PdfDictionary.Create(1);
                    rootDictionary.Add(PdfInteractiveForm.FieldsKey.ToPdfName(), findArray = PdfArray.Create());
                    documentTrailer[PdfDocument.RootKey.ToPdfName()] = rootDictionary;
                }
            }
            else
            {
                var rootDictionary = PdfDictionary.Create(1);
                rootDictionary.Add(PdfInteractiveForm.FieldsKey.ToPdfName(), findArray = PdfArray.Create());
                documentTrailer.Add(PdfDocument.RootKey.ToPdfName(), rootDictionary);
            }

            return findArray;
        }

        /// <summary>
        /// Makes the root's Fields entry an array without adding any fields. It converts a stream
        /// root the same way GetFindArray does, replaces a non-array Fields value with an empty
        /// array and adds one when the entry is absent. An existing array is left as it is, a root
        /// that is not a dictionary is removed, and nothing happens when the trailer has no root
        /// entry.
        /// </summary>
        private void ClearAcroFormFields()
        {
            var documentTrailer = GetDocument().GetTrailer();
            if (documentTrailer.TryGetValue(PdfDocument.RootKey.ToPdfName(), out var documentRoot))
            {
                documentRoot = documentRoot.Dereference();
                if (documentRoot.ObjectType == PdfBasicObjectType.Stream)
                {
                    var documentRootDictionary = documentTrailer;
                    var documentRootStreamDictionary = ((PdfStream)documentRoot).Dictionary;
                    var name = PdfDocument.RootKey.ToPdfName();
                    var value = documentRootStreamDictionary.ToDictionaryPreferExisting(GetIndirectValue, AreEqualNames);
#pragma warning disable CS8600 // Converting possible null value to non-nullable type. -- Checked below
                    documentRootDictionary[name] = documentRoot = value;
#pragma warning restore CS8600
                }

                if (documentRoot.ObjectType == PdfBasicObjectType.Dictionary)
                {
                    var documentRootDictionary = (PdfDictionary)documentRoot;
                    if (documentRootDictionary.TryGetValue(PdfInteractiveForm.FieldsKey.ToPdfName(), out var documentRootFields))
                    {
                        documentRootFields = documentRootFields.Dereference();
                        if (documentRootFields.ObjectType != PdfBasicObjectType.Array)
                        {
                            documentRootDictionary[PdfInteractiveForm.FieldsKey.ToPdfName()] = PdfArray.Create();
                        }
                    }
                    else
                    {
                        documentRootDictionary.Add(PdfInteractiveForm.FieldsKey.ToPdfName(), PdfArray.Create());
                    }
                }
                else
                {
                    documentTrailer.Remove(PdfDocument.RootKey.ToPdfName());
                }
            }
        }

        #endregion

        #region Add fields

        /// <summary>
        /// Adds a signature field at the default location.
        /// </summary>
        public PdfSignatureField AddSignature()
        {
            // Uses the first page and a zero-size rectangle at the origin; the overload below
            // supplies the generated name.
            return AddSignature(GetDocument().Pages[0], 0.0, 0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Adds a signature field at the specified location.
        /// </summary>
        public PdfSignatureField AddSignature(PdfPage page, double left, double bottom, double width, double height)
        {
            // Asks FieldNameHelper.GetUniqueName for a name built from the "Signature" base before
            // running the shared add sequence.
            return AddSignature(FieldNameHelper.GetUniqueName(this.GetCollection(), "Signature", null), page, left, bottom, width, height);
        }

        /// <summary>
        /// Shared sequence for the internal Add overloads. CheckName runs before anything changes,
        /// then the page is checked, and the widget is created from left, bottom, width and height.
        /// The widget is then added to the page, registered with the form under name, and its
        /// annotation name is cleared. For example, left 50, bottom 700, width 200 and height 20
        /// give a rectangle from (50, 700) to (250, 720).
        /// </summary>
        internal PdfSignatureField AddSignature(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            // Throws InvalidOperationException if the name is already used by a field of another
            // type or is held by a non-field node; a field of the same type with that name is
            // accepted.
            this.CheckName(name, PdfFieldType.Signature);
            Check.NotNull(page, "page");

            var signatureField = PdfSignatureField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            // The widget is placed on the page before it is registered with the form.
            page.Annotations.Add(signatureField);
            this.AddAcroFormField(signatureField, name);
            signatureField.SetAnnotationName(null);

            var appearance = signatureField.Appearance;
            // Signatures get a 10-point font; the text fields, list boxes and dropdowns below use
            // 12 points.
            appearance.BeginInit();
            {
                appearance.FontSize = 10.0;
            }
            appearance.EndInit();

            return signatureField;
        }


        /// <summary>
        /// Adds a button field at the specified location.
        /// </summary>
        public PdfButtonField AddButton(PdfPage page, double left, double bottom, double width, double height)
        {
            // Same flow as AddSignature, using the "Button" base name.
            return AddButton(FieldNameHelper.GetUniqueName(this.GetCollection(), "Button", null), page, left, bottom, width, height);
        }

        internal PdfButtonField AddButton(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            this.CheckName(name, PdfFieldType.Button);
            Check.NotNull(page, "page");

            var button = PdfButtonField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            page.Annotations.Add(button);
            this.AddAcroFormField(button, name);
            button.SetAnnotationName(null);

            // Push buttons get a 12-point Helvetica Narrow Bold font on a 0.75 gray background.
            var appearance = button.Appearance;
            appearance.BeginInit();
            {
                appearance.SetFont(new PdfFont(12.0, PdfFonts.GetStandardFontFace("HelveticaNarrowBold")));
                appearance.BackgroundColor = PdfColor.FromGray(0.75);
            }
            appearance.EndInit();

            return button;
        }


        /// <summary>
        /// Adds a check box field at the specified location.
        /// </summary>
        public PdfCheckBoxField AddCheckBox(PdfPage page, double left, double bottom, double width, double height)
        {
            return AddCheckBox(FieldNameHelper.GetUniqueName(this.GetCollection(), "CheckBox", null), page, left, bottom, width, height);
        }

        internal PdfCheckBoxField AddCheckBox(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            this.CheckName(name, PdfFieldType.CheckBox);
            Check.NotNull(page, "page");

            var checkBox = PdfCheckBoxField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            page.Annotations.Add(checkBox);
            this.AddAcroFormField(checkBox, name);
            checkBox.SetAnnotationName(null);

            var appearance = checkBox.Appearance;
            appearance.BeginInit();
            {
                appearance.BorderColor = PdfColors.Black;
                appearance.BackgroundColor = PdfColors.White;
            }
            appearance.EndInit();

            // A new check box starts in the Off state, and its default value is DefaultOnName.
            checkBox.Appearance.State = PdfToggleButtonAppearance.OffState;
            checkBox.SetDefaultButtonValue(PdfCheckBoxField.DefaultOnName);

            return checkBox;
        }


        /// <summary>
        /// Adds a radio button field at the specified location.
        /// </summary>
        public PdfRadioButtonField AddRadioButton(PdfPage page, double left, double bottom, double width, double height)
        {
            // Reuses NewRadioButtonName, generating and storing one on the first call, so
            // consecutive calls add buttons under the same name; CheckName accepts this because
            // the existing field is also a radio button.
            return AddRadioButton(NewRadioButtonName ?? (NewRadioButtonName = FieldNameHelper.GetUniqueName(this.GetCollection(), "RadioButton", null)), page, left, bottom, width, height);
        }

        internal PdfRadioButtonField AddRadioButton(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            this.CheckName(name, PdfFieldType.RadioButton);
            Check.NotNull(page, "page");

            var radioButton = PdfRadioButtonField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            page.Annotations.Add(radioButton);
            // Computed before AddAcroFormField registers the new button under name.
            var defaultOnName = this.GetOnStateName(name);
            this.AddAcroFormField(radioButton, name);
            radioButton.SetAnnotationName(null);

            var appearance = radioButton.Appearance;
            appearance.BeginInit();
            {
                appearance.BorderColor = PdfColors.Black;
                appearance.BorderStyle = PdfBorderStyle.Inset;
                appearance.BackgroundColor = PdfColors.White;
            }
            appearance.EndInit();

            radioButton.Appearance.State = PdfToggleButtonAppearance.OffState;
            // The computed on-state name becomes this button's default value, while the button
            // itself starts in the Off state.
            radioButton.SetDefaultButtonValue(PdfName.Create(defaultOnName));

            return radioButton;
        }


        /// <summary>
        /// Adds a text field at the specified location.
        /// </summary>
        public PdfTextField AddText(PdfPage page, double left, double bottom, double width, double height)
        {
            // Text, list box and dropdown fields follow the same flow with a 12-point font and no
            // colours set.
            return AddText(FieldNameHelper.GetUniqueName(this.GetCollection(), "Text", null), page, left, bottom, width, height);
        }

        internal PdfTextField AddText(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            this.CheckName(name, PdfFieldType.Text);
            Check.NotNull(page, "page");

            var textField = PdfTextField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            page.Annotations.Add(textField);
            this.AddAcroFormField(textField, name);
            textField.SetAnnotationName(null);

            var appearance = textField.Appearance;
            appearance.BeginInit();
            {
                appearance.FontSize = 12.0;
            }
            appearance.EndInit();

            return textField;
        }


        /// <summary>
        /// Adds a list box field at the specified location.
        /// </summary>
        public PdfListBoxField AddListBox(PdfPage page, double left, double bottom, double width, double height)
        {
            return AddListBox(FieldNameHelper.GetUniqueName(this.GetCollection(), "ListBox", null), page, left, bottom, width, height);
        }

        internal PdfListBoxField AddListBox(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            this.CheckName(name, PdfFieldType.ListBox);
            Check.NotNull(page, "page");

            var listBox = PdfListBoxField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            page.Annotations.Add(listBox);
            this.AddAcroFormField(listBox, name);
            listBox.SetAnnotationName(null);

            var appearance = listBox.Appearance;
            appearance.BeginInit();
            {
                appearance.FontSize = 12.0;
            }
            appearance.EndInit();

            return listBox;
        }


        /// <summary>
        /// Adds a dropdown field at the specified location.
        /// </summary>
        public PdfDropdownField AddDropdown(PdfPage page, double left, double bottom, double width, double height)
        {
            return AddDropdown(FieldNameHelper.GetUniqueName(this.GetCollection(), "Dropdown", null), page, left, bottom, width, height);
        }

        internal PdfDropdownField AddDropdown(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            this.CheckName(name, PdfFieldType.Dropdown);
            Check.NotNull(page, "page");

            var comboBox = PdfDropdownField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            page.Annotations.Add(comboBox);
            this.AddAcroFormField(comboBox, name);
            comboBox.SetAnnotationName(null);

            var appearance = comboBox.Appearance;
            appearance.BeginInit();
            {
                appearance.FontSize = 12.0;
            }
            appearance.EndInit();

            return comboBox;
        }

        /// <summary>
        /// Adds an image field at the specified location.
        /// </summary>
        public PdfButtonField AddImage(PdfPage page, double left, double bottom, double width, double height)
        {
            // Uses the "Button" base name with an extra AddImage argument; the resulting field is
            // a push button.
            return AddImage(FieldNameHelper.GetUniqueName(this.GetCollection(), "Button", @"AddImage"), page, left, bottom, width, height);
        }

        internal PdfButtonField AddImage(string name, PdfPage page, double left, double bottom, double width, double height)
        {
            // Checked as a Button, so an image field may share its name with an existing push
            // button.
            this.CheckName(name, PdfFieldType.Button);
            Check.NotNull(page, "page");

            var image = PdfButtonField.Create(PdfRectangle.Create(left, bottom, new PdfSize(width, height)));
            page.Annotations.Add(image);
            this.AddAcroFormField(image, name);
            image.SetAnnotationName(null);

            image.Actions.AddRunJavaScript(@"this.getField(""&name"").buttonSetCaption(""Choose file..."")");

            var appearance = image.Appearance;
            appearance.BeginInit();
            {
                appearance.SetFont(new PdfFont(12.0, PdfFonts.GetStandardFontFace("HelveticaNarrowBold")));
                appearance.BackgroundColor = PdfColors.White;
                appearance.BorderColor = PdfColor.FromGray(0.75293);
                // IconOnly shows the button's icon without a caption label.
                appearance.LabelPlacement = PdfTextPlacement.IconOnly;
            }
            appearance.EndInit();

            return image;
        }
        #endregion


        #region Enumerator

        /// <summary>
        /// Returns the struct enumerator, so foreach over this type uses it directly without
        /// boxing.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Walks the field tree depth-first, in pre-order, using an explicit stack. Leaf fields are
        /// yielded and not descended into, while partial-name nodes are replaced by their children.
        /// Pushing children in reverse keeps document order: for top-level [A, B], where A is a
        /// group with children [x, y], the order is A.x, A.y, B.
        /// </summary>
        public struct Enumerator : IEnumerator<PdfField>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly PdfFieldCollection collection;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Stack<PdfFieldNode> stack;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private PdfField? current;

            internal Enumerator(PdfFieldCollection collection)
            {
                this.collection = collection;
                this.stack = new Stack<PdfFieldNode>();
                this.current = null;
                // The stack is seeded at construction, so each new Enumerator starts from the tree
                // as it is at that moment.
                this.Push(this.collection.GetForm().GetFields());
            }

            /// <summary>
            /// Valid only after MoveNext has returned true; before that, or after the end, it is
            /// null.
            /// </summary>
            public PdfField Current => current!;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            object IEnumerator.Current => current!;

            public bool MoveNext()
            {
                while (stack.Count > 0)
                {
                    var item = stack.Pop();
                    // Any node that is not a field is cast to PdfPartialNameNode and expanded.
                    if (item.IsField())
                    {
                        this.current = ((PdfField)item);
                        return true;
                    }
                    this.Push(((PdfPartialNameNode)item).GetChildren());
                }

                // Clearing current at the end makes Current null once enumeration is exhausted.
                this.current = null;
                return false;
            }

            /// <summary>
            /// Reseeds from the form's current top-level fields, so changes made since construction
            /// are picked up.
            /// </summary>
            void IEnumerator.Reset()
            {
                this.current = null;
                this.stack.Clear();
                this.Push(this.collection.GetForm().GetFields());
            }

            public void Dispose()
            {
            }

            /// <summary>
            /// Pushes from last to first so the first node is popped first; a null collection or a
            /// null entry is skipped.
            /// </summary>
            private void Push(PdfFieldNodeCollection? nodes)
            {
                if (nodes != null)
                    for (var i = nodes.Count - 1; i >= 0; i--)
                    {
                        var item = nodes[i];
                        if (item != null)
                            this.stack.Push(item);
                    }
            }
        }

        #endregion


        #region ICollection<T> implementation

        /// <summary>
        /// Fields are never converted to or from basic objects because the collection has no
        /// backing array; these conversions throw NotSupportedException.
        /// </summary>
        private protected override PdfBasicObject ToBasicObject(PdfField item)
        {
            throw new NotSupportedException();
        }

        private protected override PdfField FromBasicObject(PdfBasicObject item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes every field's widget from its page before clearing the tree, because the
        /// enumeration that finds those fields walks that same tree. It then marks the cached
        /// signature flag as unknown.
        /// </summary>
        private protected override void ClearItemsCore()
        {
            foreach (var field in this)
                RemoveFromAnnotations(field);
            GetForm().GetFields().Clear();

            // Reset cached values
            GetForm().SetHasSignatureFields(PdfBooleanValue.None);
        }

        /// <summary>
        /// Each access walks the tree twice: once through GetCountCore for the range check, and
        /// again up to the requested position. Index 0 is the first field in traversal order.
        /// </summary>
        private protected override PdfField GetItemCore(int index)
        {
            if (index < 0 || index >= GetCountCore())
                throw new ArgumentOutOfRangeException("index", index, ErrorHelper.ZeroOrGreaterThanMaxFormat(0, GetCountCore() - 1));

            var enumerator = new Enumerator(this);
            var i = 0;
            while (enumerator.MoveNext())
                if (i++ == index)
                    return enumerator.Current;
            return null;
        }

        /// <summary>
        /// Positional replacement and insertion are not supported; fields are created through the
        /// Add methods instead.
        /// </summary>
        private protected override void SetItemCore(int index, PdfField? item)
        {
            throw new NotSupportedException();
        }

        private protected override void InsertItemCore(int index, PdfField? item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Detaches the widget from its page, then removes the field from the form tree through
        /// RemoveAcroFormField.
        /// </summary>
        private protected override void RemoveItemCore(int index)
        {
            if (index < 0 || index >= GetCountCore())
                throw new ArgumentOutOfRangeException("index", index, ErrorHelper.ZeroOrGreaterThanMaxFormat(0, GetCountCore() - 1));

            var field = GetItemCore(index);
            RemoveFromAnnotations(field!);
            RemoveAcroFormField(field!);
        }

        /// <summary>
        /// No count is cached, so the tree is walked in full every time; loops that index by
        /// position therefore cost quadratic time.
        /// </summary>
        private protected override int GetCountCore()
        {
            var enumerator = new Enumerator(this);
            var result = 0;
            while (enumerator.MoveNext()) result++;
            return result;
        }

        /// <summary>
        /// Returns the traversal position of the first field equal to item under ==, or -1 when
        /// none matches.
        /// </summary>
        private protected override int IndexOfCore(PdfField item)
        {
            var enumerator = new Enumerator(this);
            var i = 0;
            while (enumerator.MoveNext())
            {
                if (enumerator.Current == item)
                    return i;
                i++;
            }
            return -1;
        }

        #endregion


        #region Enumerable

        /// <summary>
        /// Routes the base enumeration to the struct enumerator.
        /// </summary>
        private protected override IEnumerator<PdfField> GetEnumeratorCore()
        {
            return GetEnumerator();
        }

        #endregion


        #region Other

        private static void CheckFieldIsValid(PdfField item)
        {
        }

        /// <summary>
        /// A field with no page is left untouched.
        /// </summary>
        private static void RemoveFromAnnotations(PdfField field)
        {
            field.Page?.Annotations.Remove(field);
        }

        /// <summary>
        /// Removes a field from the tree and tidies what is left. When no other field keeps the
        /// same full name, partial-name nodes left empty are removed upward until a node with
        /// children or without a parent collection is reached. When exactly one same-named field
        /// remains alone under its node, it replaces that node in the node's container and takes
        /// over the node's partial name. For example, a node named Name holding widgets w1 and w2
        /// becomes just w2, named Name, after w1 is removed.
        /// </summary>
        internal void RemoveAcroFormField(PdfField fieldToRemove)
        {
            // The name and parent are read before removal, since both depend on the field's
            // current place in the tree.
            var fullName = fieldToRemove.Name;
            var node = fieldToRemove.GetParentNode();
            fieldToRemove.GetParentCollection().Remove(fieldToRemove);
            var fieldWithSameName = this[fullName];
            while (fieldWithSameName == null && node != null && (node.GetParentCollection() != null) && (node.GetChildren().Count == 0))
            {
                var parentNode = node.GetParentNode();
                node.GetParentCollection().Remove(node);
                node = parentNode;
            }
            if (fieldWithSameName != null && (fieldWithSameName.GetParentNode() != null) && fieldWithSameName.GetParentCollection().Count == 1)
            {
                var currentNode = fieldWithSameName.GetParentNode();
                var nodeContainer = currentNode.GetParentCollection();
                fieldWithSameName.GetParentCollection().Remove(fieldWithSameName);
                nodeContainer.Remove(currentNode);
                nodeContainer.Add(fieldWithSameName);
                fieldWithSameName.partialName = currentNode.GetPartialName();
                currentNode.SetPartialName(null);
            }
            // Removing a signature field can change whether the form still has any, so the cached
            // flag is recomputed.
            if (fieldToRemove.FieldType == PdfFieldType.Signature)
                this.GetForm().UpdateHasSignatureFields();
        }

        /// <summary>
        /// Throws the exception built by the overload below whenever that overload reports a
        /// conflict.
        /// </summary>
        internal void CheckName(string name, PdfFieldType fieldType)
        {
            if (CheckName(name, fieldType, out var exception))
                throw exception!;
        }

        /// <summary>
        /// Returns true, with an exception, when the name cannot be used. That happens when a field
        /// with that full name exists but has a different type, or when no field has the name but
        /// FindName finds it taken in the node tree. A same-typed field with that name yields
        /// false, so adding under that name proceeds.
        /// </summary>
        internal bool CheckName(string name, PdfFieldType fieldType, out Exception? exception)
        {
            var field = this[name];

            if (field != null)
            {
                if (field.FieldType != fieldType)
                {
                    exception = new InvalidOperationException(SR.FieldNameHasDifferentTypeFormat(field.FieldType, name, fieldType));
                    return true;
                }
            }
            else
            {
                exception = FindName(this.GetCollection(), name);
                return exception != null;
            }

            exception = null;
            return false;
        }

        /// <summary>
        /// Walks the tree one dotted segment at a time, starting from the top. A matching final
        /// segment means the name is already taken. An intermediate segment must match a
        /// partial-name node without a widget, otherwise the name is rejected. An unmatched segment
        /// means the name is free. For "Address.City", a text field named Address rejects the name,
        /// while a group named Address containing only Street lets it pass.
        /// </summary>
        private static Exception? FindName(PdfFieldNodeCollection collection, string name)
        {
            var dotIndex = name.IndexOf('.');
            var currentName = dotIndex >= 0 ? name.Substring(0, dotIndex) : name;
            var found = collection[currentName];
            if (found != null)
            {
                if (dotIndex >= 0)
                {
                    var node = found as PdfPartialNameNode;
                    if (node == null || PdfField.GetWidget(node.GetDictionary()) != null)  // If found node has widget annotation -> it's not a partial name node.
                        return new InvalidOperationException();
                    return FindName(node.GetChildren(), name.Substring(dotIndex + 1));
                }
                return new InvalidOperationException();
            }
            return null;
        }

        /// <summary>
        /// Splits longName at its last dot: shortName receives the last segment, and the remaining
        /// prefix selects the parent. So "a.b.c" gives shortName "c" and the children of node
        /// "a.b", while a name without a dot maps to the top-level collection.
        /// </summary>
        private PdfFieldNodeCollection? FindParent(string longName, out string shortName)
        {
#pragma warning disable CS8603 // Possible null reference return.
            shortName = ExtractPartialName(longName, out var name);
            if (name == null)
                return this.GetCollection();
            return FieldNameHelper.FindNode(this.GetCollection(), name).GetChildren();
#pragma warning restore CS8603 // Possible null reference return.
        }

        /// <summary>
        /// Returns the part after the last dot and puts the part before it in shortName. For
        /// "a.b.c" it returns "c" with shortName "a.b"; for "abc" it returns "abc" with shortName
        /// null.
        /// </summary>
        private static string ExtractPartialName(string partialName, out string? shortName)
        {
            var lastDotIndex = partialName.LastIndexOf('.');
            if (lastDotIndex >= 0)
            {
                shortName = partialName.Substring(0, lastDotIndex);
                return partialName.Substring(lastDotIndex + 1);
            }

            shortName = null;
            return partialName;
        }

        /// <summary>
        /// Lazily yields every field whose full name matches, in traversal order, whereas the
        /// indexer stops at the first match.
        /// </summary>
        internal IEnumerable<PdfField> FindName(string name)
        {
            foreach (var field in this)
                if (field.Name == name)
                    yield return field;
        }

        /// <summary>
        /// The cast throws InvalidCastException if a matching field is not a TField.
        /// </summary>
        internal IEnumerable<TField> FindName<TField>(string name)
            where TField : PdfField
        {
            foreach (var field in this)
                if (field.Name == name)
                    yield return (TField)field;
        }

        #endregion
    }
}
