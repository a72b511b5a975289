/*
 * Exposes a document's form fields as a collection view over a tree of field items.
 * AnnotationTreeEnumerator walks that tree depth-first from the document's top-level items. Count,
 * position lookup, name lookup and IndexOf all restart that walk from the beginning on every call.
 * Each Add method follows the same order: check the requested name, create a control at a
 * rectangle, add it to the page, bind it to the field name, then set its default appearance.
 * Removal detaches a field from its page and prunes the tree around it. PruneDuplicateFields
 * rebuilds the catalog's form field array from the widgets found on every page.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Printing;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Threading;
using Microsoft.Win32.SafeHandles;





using System.Collections.Generic;

[global::System.Runtime.InteropServices.ComVisible(false)]
internal sealed partial class AnnotationCollection2 : EnumerableView<FieldSnapshot> {

	/// <summary>
	/// Set once by the constructor. The field items and the owning PdfDocument are both reached
	/// through it.
	/// </summary>
	private readonly AcroFormField document;
	/// <summary>
	/// Only the parameterless-name AddRadioButton overload reads this. It generates a name when the
	/// value is null and stores it, so later such calls reuse the same field name and their buttons
	/// join one field.
	/// </summary>
	private string defaultFieldName;

	/// <summary>
	/// The base receives null because items come from the document's field tree, not from an object
	/// source.
	/// </summary>
	internal AnnotationCollection2(AcroFormField document) : base(null) {
		this.document = document;
	}

	internal AcroFormField GetDocument() {
		return this.document;
	}

	#region Base types

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	internal override ObjectSource Source {
		get {
			throw new global::System.NotSupportedException();
		}
	}

	#endregion


	#region Newly introduced methods

	private OwnedItemCollection2 GetFieldItems() {
		return this.GetDocument().GetDictionaryView();
	}

	private PdfDocument GetPdfDocument() {
		return this.GetDocument().GetOwner();
	}

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public string DefaultFieldName {
		get {
			return this.defaultFieldName;
		}
		set {
			this.defaultFieldName = value;
		}
	}

	/// <summary>
	/// Scans the whole tree in enumeration order and returns the first field whose name equals the
	/// argument, or null. Each lookup costs a full walk in the worst case.
	/// </summary>
	[global::System.Runtime.CompilerServices.IndexerName("FieldByName")]
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public FieldSnapshot this[string name] {
		get {
			using (var e = this.CreateAnnotationEnumerator()) {
				while (e.MoveNext()) {
					var field = e.Current;
					if (field.awdc() == name) {
						return field;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Works in two passes. The first visits every shape on every page and keeps the widgets. For
	/// each widget it takes the ParentObject reached through awds(), and adds it to the catalog's
	/// form field array if the array does not already contain it. The second pass removes direct
	/// dictionary entries from that array whenever an indirect entry in the same array resolves to
	/// a dictionary with the same key.
	/// </summary>
	public void PruneDuplicateFields() {
		PdfArray copiedControls = null;
		using (PageCollection.bwm pages = this.GetPdfDocument().aubh().ackp()) {
			while (pages.MoveNext()) {
				var page = pages.Current;
				using (EnumerableView<hie>.ShapeNodeEnumerator shapes = page.__n227b1518adb6fb578aa6f8a2().bcng()) {
					while (shapes.MoveNext()) {
						var shape = shapes.Current;
						if (shape != null) {
							// Records the page on shapes that have no page link yet, so
							// DetachFromPage can later remove them from this page's shape
							// collection.
							if (shape.cfuc == null) {
								shape.cfuc = page;
							}
							if (shape.__ne4deb69d6c81fcf14ac379dc() == AnnotationFlags.Widget) {
								var controlData = ((FieldSnapshot)shape).awds().__n134d211ec1f5141df25a11ca().ParentObject;
								if (controlData != null) {
									// The array is fetched or created lazily, so the catalog is
									// untouched by this pass unless at least one widget supplies a
									// parent object.
									if (copiedControls == null) {
										copiedControls = this.GetOrCreateFieldArray();
									}
									if (!copiedControls.Contains(controlData)) {
										copiedControls.Add(controlData);
									}
								}
							}
						}
					}
				}
			}
		}

		// With no contributing widget, the existing form entry is only repaired, never created.
		if (copiedControls == null) {
			this.NormalizeAcroForm();
			return;
		}

		// The inner scan looks only at indirect entries, so a direct entry never matches itself.
		// Example: for [D1, R1], where R1 resolves to a dictionary with the same key as D1, D1 at
		// index 0 is removed. i then drops to -1 and returns to 0, where R1 now sits. R1 is
		// indirect and so is skipped.
		for (int i = 0; i < copiedControls.Count; i++) {
			var fieldData = copiedControls[i];
			if (fieldData.__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary) {
				var name = OwnedItemCollection2.bvqq((PdfDictionary)fieldData).GetKey();

				var exists = false;
				using (PdfArray.fql items = copiedControls.bbxy()) {
					while (items.MoveNext()) {
						var f = items.Current;
						if (f.__nf4a2788f9aeacdc340dc7741() == ValueKind.IndirectObject) {
							var otherField = ((IndirectObject)f).GetValue() as PdfDictionary;
							if (otherField != null && OwnedItemCollection2.bvqq(otherField).GetKey() == name) {
								exists = true;
								break;
							}
						}
					}
				}

				if (exists) {
					copiedControls.RemoveAt(i);
					// Removal shifts the next element into slot i. Stepping back keeps that
					// element from being skipped.
					i--;
				}
			}
		}
	}

	/// <summary>
	/// Makes sure the catalog holds a form dictionary with an array under ArrayEntry, and returns
	/// that array. A stream value is converted to a dictionary, and any other non-dictionary value
	/// is replaced by a fresh dictionary. A missing or non-array ArrayEntry becomes a new array. A
	/// missing form entry is added.
	/// </summary>
	private PdfArray GetOrCreateFieldArray() {
		PdfArray refTable;
		var catalog = this.GetPdfDocument().GetCatalog();
		if (catalog.TryGetValue(PdfDocument.AcroFormKey.GetName(), out PdfValue obj)) {
			obj = obj.atsj();
			if (obj.__nf4a2788f9aeacdc340dc7741() == ValueKind.Stream) {
				// Copies the stream's dictionary, keeping only keys that PdfStream.EnumerateKeys
				// does not list. The copy is written back to the catalog, so later lookups find a
				// dictionary instead of a stream.
				var converted = ((PdfStream)obj).GetDictionary().bikr(
					(IndirectObject item) => item,
					(BinarySequence key) => !PdfStream.EnumerateKeys().Any(entry => entry.GetName().Equals(key)));
				obj = converted;
				catalog[PdfDocument.AcroFormKey.GetName()] = converted;
			}
			if (obj.__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary) {
				var acroFormDict = (PdfDictionary)obj;
				if (acroFormDict.TryGetValue(AcroFormField.ArrayEntry.GetName(), out PdfValue data)) {
					data = data.atsj();
					if (data.__nf4a2788f9aeacdc340dc7741() == ValueKind.Array) {
						refTable = (PdfArray)data;
					}
					else {
						acroFormDict[AcroFormField.ArrayEntry.GetName()] = refTable = PdfArray.bbxq();
					}
				}
				else {
					acroFormDict.Add(AcroFormField.ArrayEntry.GetName(), refTable = PdfArray.bbxq());
				}
			}
			else {
				var acroForm = PdfDictionary.bika(1);
				acroForm.Add(AcroFormField.ArrayEntry.GetName(), refTable = PdfArray.bbxq());
				catalog[PdfDocument.AcroFormKey.GetName()] = acroForm;
			}
		}
		else {
			var acroForm = PdfDictionary.bika(1);
			acroForm.Add(AcroFormField.ArrayEntry.GetName(), refTable = PdfArray.bbxq());
			catalog.Add(PdfDocument.AcroFormKey.GetName(), acroForm);
		}
		return refTable;
	}

	/// <summary>
	/// Applies the same stream conversion and ArrayEntry repair as GetOrCreateFieldArray, with two
	/// differences. It never adds a form entry that is absent. It removes a form entry that is
	/// neither a stream nor a dictionary instead of replacing it.
	/// </summary>
	private void NormalizeAcroForm() {
		var catalog = this.GetPdfDocument().GetCatalog();
		if (catalog.TryGetValue(PdfDocument.AcroFormKey.GetName(), out PdfValue obj)) {
			obj = obj.atsj();
			if (obj.__nf4a2788f9aeacdc340dc7741() == ValueKind.Stream) {
				var converted = ((PdfStream)obj).GetDictionary().bikr(
					(IndirectObject item) => item,
					(BinarySequence key) => !PdfStream.EnumerateKeys().Any(entry => entry.GetName().Equals(key)));
				obj = converted;
				catalog[PdfDocument.AcroFormKey.GetName()] = converted;
			}
			if (obj.__nf4a2788f9aeacdc340dc7741() == ValueKind.Dictionary) {
				var dictionary = (PdfDictionary)obj;
				if (dictionary.TryGetValue(AcroFormField.ArrayEntry.GetName(), out PdfValue data)) {
					data = data.atsj();
					if (data.__nf4a2788f9aeacdc340dc7741() != ValueKind.Array) {
						dictionary[AcroFormField.ArrayEntry.GetName()] = PdfArray.bbxq();
					}
				}
				else {
					dictionary.Add(AcroFormField.ArrayEntry.GetName(), PdfArray.bbxq());
				}
			}
			else {
				catalog.Remove(PdfDocument.AcroFormKey.GetName());
			}
		}
	}

	public ShapeOwner AddSignatureField() {
		// Places the field on the page at index 0 of the page collection, as a zero-size rectangle
		// at the origin.
		return this.AddSignatureField(this.GetPdfDocument().aubh()[0], 0d, 0d, 0d, 0d);
	}

	public ShapeOwner AddSignatureField(ImageContext page, double x, double y, double width, double height) {
		// The field name comes from ShapeExtensions.bxmy, applied to the top-level field items
		// with a fixed prefix.
		return this.AddSignatureField(ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1060766512), null), page, x, y, width, height);
	}

	/// <summary>
	/// The name check runs before anything changes, so a conflicting name throws with the page and
	/// field tree still untouched. The control is added to the page before tls binds it under the
	/// field name. The appearance is set last.
	/// </summary>
	internal ShapeOwner AddSignatureField(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.Signature);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var signatureControl = ShapeOwner.bett(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(signatureControl);

		this.tls(signatureControl, fieldName);

		signatureControl.bnfs(null);

		TextShape appearance = signatureControl.betu();

		// Every Add method brackets its default appearance settings between a paired mrm and mrn
		// call on the appearance object.
		appearance.mrm();
		appearance.SetLineSpacing(10d);
		appearance.mrn();

		return signatureControl;
	}

	public jau AddPushButton(ImageContext page, double x, double y, double width, double height) {
		return this.AddPushButton(ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1061104716), null), page, x, y, width, height);
	}

	/// <summary>
	/// Follows the same order as AddSignatureField and requires any existing field with this name
	/// to be a button.
	/// </summary>
	internal jau AddPushButton(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.Button);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var buttonControl = jau.bydc(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(buttonControl);

		this.tls(buttonControl, fieldName);

		buttonControl.bnfs(null);

		ButtonItem appearance = buttonControl.bydd();

		appearance.mrm();
		appearance.SetTextStyle(new Brush3(12d, FontDefaults.bdea(StringTable.bvwc(-1061027309))));
		appearance.SetMaxSize(ColorSpecification2.mkc(0.75));
		appearance.mrn();

		return buttonControl;
	}

	public eut AddCheckBox(ImageContext page, double x, double y, double width, double height) {
		return this.AddCheckBox(ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1061104759), null), page, x, y, width, height);
	}

	/// <summary>
	/// Checked the same way as the other Add methods, against the check box kind.
	/// </summary>
	internal eut AddCheckBox(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.CheckBox);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var checkBoxControl = eut.awcj(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(checkBoxControl);

		this.tls(checkBoxControl, fieldName);

		checkBoxControl.bnfs(null);

		ebb autoAppearance = checkBoxControl.amgy();

		autoAppearance.mrm();
		autoAppearance.aqxt(ColorConstants.bonj);
		autoAppearance.aqxv(ColorConstants.bonl);
		autoAppearance.mrn();

		// These calls on the control come after the appearance bracket has been closed.
		checkBoxControl.amgy().mrh(ebb.aqxl);
		checkBoxControl.amhi(eut.awci);

		return checkBoxControl;
	}

	public bhv AddRadioButton(ImageContext page, double x, double y, double width, double height) {
		// When DefaultFieldName is set, it is used as given. The type check then accepts it only
		// if no field with that name exists or the existing one is a radio button; otherwise it
		// throws InvalidOperationException.
		return this.AddRadioButton(this.DefaultFieldName ?? (this.DefaultFieldName = ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1061096065), null)), page, x, y, width, height);
	}

	internal bhv AddRadioButton(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.RadioButton);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var radioButtonControl = bhv.ysx(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(radioButtonControl);

		// Taken before tls binds this control under the name. It is later parsed into a
		// BinarySequence for amhi.
		var stateName = this.tma(fieldName);

		this.tls(radioButtonControl, fieldName);

		radioButtonControl.bnfs(null);

		ebb autoAppearance = radioButtonControl.amgy();

		autoAppearance.mrm();
		autoAppearance.aqxt(ColorConstants.bonj);
		autoAppearance.aqxp(BorderStyle.Inset);
		autoAppearance.aqxv(ColorConstants.bonl);
		autoAppearance.mrn();

		radioButtonControl.amgy().mrh(ebb.aqxl);
		radioButtonControl.amhi(BinarySequence.Parse(stateName));

		return radioButtonControl;
	}

	public TextField2 AddTextField(ImageContext page, double x, double y, double width, double height) {
		return this.AddTextField(ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1061104743), null), page, x, y, width, height);
	}

	/// <summary>
	/// Same order as the other Add methods, checked against the text kind.
	/// </summary>
	internal TextField2 AddTextField(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.Text);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var textControl = TextField2.Create(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(textControl);

		this.tls(textControl, fieldName);

		textControl.bnfs(null);

		gfy appearance = textControl.bvfp();

		appearance.mrm();
		appearance.SetRotation(12d);
		appearance.mrn();

		return textControl;
	}

	public ListBoxControl AddListBox(ImageContext page, double x, double y, double width, double height) {
		return this.AddListBox(ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1061104660), null), page, x, y, width, height);
	}

	internal ListBoxControl AddListBox(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.ListBox);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var listBoxControl = ListBoxControl.Create(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(listBoxControl);

		this.tls(listBoxControl, fieldName);

		listBoxControl.bnfs(null);

		gfy appearance = listBoxControl.bvfp();

		appearance.mrm();
		appearance.SetRotation(12d);
		appearance.mrn();

		return listBoxControl;
	}

	public ijy AddComboBox(ImageContext page, double x, double y, double width, double height) {
		return this.AddComboBox(ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1061104669), null), page, x, y, width, height);
	}

	internal ijy AddComboBox(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.Dropdown);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var comboBoxControl = ijy.buax(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(comboBoxControl);

		this.tls(comboBoxControl, fieldName);

		comboBoxControl.bnfs(null);

		gfy appearance = comboBoxControl.bvfp();

		appearance.mrm();
		appearance.SetRotation(12d);
		appearance.mrn();

		return comboBoxControl;
	}

	public jau AddIconButton(ImageContext page, double x, double y, double width, double height) {
		return this.AddIconButton(ShapeExtensions.bxmy(this.GetFieldItems(), StringTable.bvwc(-1061104654), StringTable.bvwc(-1061104698)), page, x, y, width, height);
	}

	/// <summary>
	/// Like AddPushButton, but the control also gets a string through awef().apcf. Its appearance
	/// is set to show only an icon.
	/// </summary>
	internal jau AddIconButton(string fieldName, ImageContext page, double x, double y, double width, double height) {
		this.ValidateFieldType(fieldName, ControlKind.Button);

		Guard2.NotNull(page, StringTable.bvwc(-1060874472));

		var buttonControl = jau.bydc(BoundingBox3.CreateAt(x, y, new Size3(width, height)));
		page.__n227b1518adb6fb578aa6f8a2().Add(buttonControl);

		this.tls(buttonControl, fieldName);

		buttonControl.bnfs(null);

		buttonControl.awef().apcf(StringTable.bvwc(-1061104682));

		ButtonItem appearance = buttonControl.bydd();

		appearance.mrm();
		appearance.SetTextStyle(new Brush3(12d, FontDefaults.bdea(StringTable.bvwc(-1061027309))));
		appearance.SetMaxSize(ColorConstants.bonl);
		appearance.SetMinSize(ColorSpecification2.mkc(0.75293));
		appearance.SetDisplayMode(ButtonContentLayout.IconOnly);
		appearance.mrn();

		return buttonControl;
	}

	public AnnotationCollection2.AnnotationTreeEnumerator CreateAnnotationEnumerator() {
		return new AnnotationCollection2.AnnotationTreeEnumerator(this);
	}

	/// <summary>
	/// Counts by walking the whole tree, so each call costs a full traversal.
	/// </summary>
	private protected override int __nfd7ce8f39351a9ccdaba7c65() {
		var enumerator = new AnnotationCollection2.AnnotationTreeEnumerator(this);
		var count = 0;
		while (enumerator.MoveNext()) {
			count++;
		}
		return count;
	}

	private protected override PdfValue ToPdfObject(FieldSnapshot item) {
		throw new global::System.NotSupportedException();
	}

	private protected override FieldSnapshot FromPdfObject(PdfValue value) {
		throw new global::System.NotSupportedException();
	}

	/// <summary>
	/// The bounds check walks the tree up to twice, and the scan then walks again. Example: with
	/// fields A, B, C and index 2, the comparisons 0==2 and 1==2 fail, then 2==2 returns C.
	/// </summary>
	private protected override FieldSnapshot GetItemAt(int index) {
		if (index < 0 || index >= this.__nfd7ce8f39351a9ccdaba7c65()) {
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061104883), index, RangeFormatter.bqkw(0, this.__nfd7ce8f39351a9ccdaba7c65() - 1));
		}
		var enumerator = new AnnotationCollection2.AnnotationTreeEnumerator(this);
		var i = 0;
		while (enumerator.MoveNext()) {
			if (i++ == index) {
				return enumerator.Current;
			}
		}
		return null;
	}

	private protected override void InsertItem(int index, FieldSnapshot item) {
		throw new global::System.NotSupportedException();
	}

	private protected override void __naedd0ce2bd76ab91d37c8c25(int index, FieldSnapshot item) {
		throw new global::System.NotSupportedException();
	}

	/// <summary>
	/// Detaches the field from its page first, then removes it from the field tree and prunes its
	/// ancestors.
	/// </summary>
	private protected override void RemoveItemAt(int index) {
		if (index < 0 || index >= this.__nfd7ce8f39351a9ccdaba7c65()) {
			throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061104896), index, RangeFormatter.bqkw(0, this.__nfd7ce8f39351a9ccdaba7c65() - 1));
		}
		var field = this.GetItemAt(index);
		DetachFromPage(field);
		this.DetachAndPrune(field);
	}

	/// <summary>
	/// Every field is removed from its page before the top-level items are cleared. The document's
	/// signature state is then reset through SetSignatureState.
	/// </summary>
	private protected override void ClearItems() {
		using (var enumerator = this.CreateAnnotationEnumerator()) {
			while (enumerator.MoveNext()) {
				DetachFromPage(enumerator.Current);
			}
		}
		this.GetDocument().GetDictionaryView().Clear();
		this.GetDocument().SetSignatureState(hr.None);
	}

	/// <summary>
	/// Compares references, so two distinct fields that would compare equal are still told apart.
	/// </summary>
	private protected override int IndexOfItem(FieldSnapshot field) {
		var enumerator = new AnnotationCollection2.AnnotationTreeEnumerator(this);
		var i = 0;
		while (enumerator.MoveNext()) {
			if ((object)enumerator.Current == (object)field) {
				return i;
			}
			i++;
		}
		return -1;
	}

	private protected override IEnumerator<FieldSnapshot> GetItemEnumerator() {
		return this.CreateAnnotationEnumerator();
	}

	/// <summary>
	/// Does nothing for a field with no page link.
	/// </summary>
	private static void DetachFromPage(FieldSnapshot field) {
		field.cfuc?.__n227b1518adb6fb578aa6f8a2().Remove(field);
	}

	/// <summary>
	/// The name and parent are read before the field is removed from its collection. If no field
	/// with that name remains, empty ancestor groups that still have an owner are removed upward.
	/// If one remains and is alone in its group, the group is collapsed: the field takes the
	/// group's place in the group's owner and receives the group's bjpm() value. Removing a
	/// signature field refreshes the document's signature state.
	/// </summary>
	internal void DetachAndPrune(FieldSnapshot field) {
		var fieldName = field.awdc();
		ParentGroup parent = field.awdq();
		field.awdo().Remove(field);

		var remaining = this[fieldName];
		if (remaining == null) {
			while (parent != null && parent.bjph() != null && parent.bjpg().Count == 0) {
				ParentGroup next = parent.bjpj();
				parent.bjph().Remove(parent);
				parent = next;
			}
		}
		else if (remaining.awdq() != null && remaining.awdo().Count == 1) {
			ParentGroup group = remaining.awdq();
			OwnedItemCollection2 groupOwner = group.bjph();
			remaining.awdo().Remove(remaining);
			groupOwner.Remove(group);
			groupOwner.Add(remaining);
			remaining.cfnq = group.bjpm();
			group.bjpn(null);
		}

		if (field.__na37158945a09ce9fc6f37356() == ControlKind.Signature) {
			this.GetDocument().UpdateSignatureState();
		}
	}

	/// <summary>
	/// Throws exactly when TryValidateFieldType reports a conflict by returning true.
	/// </summary>
	internal void ValidateFieldType(string fieldName, ControlKind expectedType) {
		if (this.TryValidateFieldType(fieldName, expectedType, out var exception)) {
			throw exception;
		}
	}

	/// <summary>
	/// Returns true when there is a problem. A field found under this name with a different kind
	/// gives an exception with a message, while the same kind gives false. When nothing matches,
	/// the dotted path is checked for any node that would block creating the name.
	/// </summary>
	internal bool TryValidateFieldType(string fieldName, ControlKind expectedType, out Exception exception) {
		var field = this[fieldName];
		if (field != null) {
			if (field.__na37158945a09ce9fc6f37356() != expectedType) {
				exception = new InvalidOperationException(MessageFormatter2.nzv(field.__na37158945a09ce9fc6f37356(), fieldName, expectedType));
				return true;
			}
		} else {
			exception = FindConflictingField(this.GetFieldItems(), fieldName);
			return exception != null;
		}
		exception = null;
		return false;
	}

	/// <summary>
	/// Walks the dotted name one segment at a time, splitting at the first dot. Example: for "a.b"
	/// where top-level "a" is a ParentGroup and aweq on it gives null, the search continues with
	/// "b" among a's children. A missing segment means no conflict. A final segment that already
	/// exists, or a non-group node in the middle of the path, returns an exception with no message.
	/// </summary>
	private static Exception FindConflictingField(OwnedItemCollection2 fields, string fieldName) {
		var dotIndex = fieldName.IndexOf('.');
		var childName = dotIndex >= 0 ? fieldName.Substring(0, dotIndex) : fieldName;

		var childField = fields[childName];
		if (childField != null) {
			if (dotIndex >= 0) {
				var parentField = childField as ParentGroup;
				if (parentField == null || FieldSnapshot.aweq(parentField.__n134d211ec1f5141df25a11ca()) != null) {
					return new InvalidOperationException();
				}

				return FindConflictingField(parentField.bjpg(), fieldName.Substring(dotIndex + 1));
			}

			return new InvalidOperationException();
		}
		return null;
	}

	/// <summary>
	/// Splits off the last segment. A dotless name resolves to the top-level items; otherwise the
	/// parent path is resolved through ShapeExtensions.bxmx and its children are returned.
	/// </summary>
	private OwnedItemCollection2 GetParentFieldItems(string fieldName, out string lastFieldName) {
		string parentFieldName;
		lastFieldName = SplitFieldName(fieldName, out parentFieldName);

		if (parentFieldName == null) {
			return this.GetFieldItems();
		}

		return ShapeExtensions.bxmx(this.GetFieldItems(), parentFieldName).bjpg();
	}

	/// <summary>
	/// Splits at the last dot. "a.b.c" returns "c" with parent "a.b", and "c" returns "c" with a
	/// null parent.
	/// </summary>
	private static string SplitFieldName(string fieldName, out string parentFieldName) {
		var i = fieldName.LastIndexOf('.');
		if (i >= 0) {
			parentFieldName = fieldName.Substring(0, i);
			return fieldName.Substring(i + 1);
		}

		parentFieldName = null;
		return fieldName;
	}

	/// <summary>
	/// Evaluated lazily. The enumerator is disposed when iteration finishes or when the caller
	/// disposes its own enumerator.
	/// </summary>
	internal IEnumerable<FieldSnapshot> GetFieldsByName(string name) {
		using (var enumerator = this.CreateAnnotationEnumerator()) {
			while (enumerator.MoveNext()) {
				var field = enumerator.Current;
				if (field.awdc() == name) {
					yield return field;
				}
			}
		}
	}

	/// <summary>
	/// The cast throws InvalidCastException for a matching field that is not a TField.
	/// </summary>
	internal IEnumerable<TField> GetFieldsByName<TField>(string name) where TField : FieldSnapshot {
		using (var enumerator = this.CreateAnnotationEnumerator()) {
			while (enumerator.MoveNext()) {
				var field = enumerator.Current;
				if (field.awdc() == name) {
					yield return (TField)field;
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// Depth-first, pre-order walk driven by an explicit stack. Nodes whose IsEnabled is true are
	/// returned as leaves and their children are never visited. Every other node is cast to
	/// ParentGroup and its children are pushed. Example: for top-level [A(A1, A2), B], the order is
	/// A1, A2, B. Copies of this struct share one stack object, so advancing one copy also advances
	/// the others.
	/// </summary>
	public struct AnnotationTreeEnumerator : IEnumerator<FieldSnapshot> {
		private readonly AnnotationCollection2 owner;
		private readonly Stack<IBindingSource> pending;
		private FieldSnapshot current;

		internal AnnotationTreeEnumerator(AnnotationCollection2 collection) {
			this.owner = collection;
			this.pending = new Stack<IBindingSource>();
			this.current = null;

			// The root items are pushed at construction, so the first MoveNext can yield a field
			// immediately.
			this.PushChildren(this.owner.GetDocument().GetDictionaryView());
		}

		public FieldSnapshot Current {
			get {
				return this.current;
			}
		}

		public bool MoveNext() {
			while (this.pending.Count > 0) {
				var field = this.pending.Pop();
				if (field.IsEnabled()) {
					this.current = (FieldSnapshot)field;
					return true;
				}

				this.PushChildren(((ParentGroup)field).bjpg());
			}

			// Current is cleared once the walk ends.
			this.current = null;
			return false;
		}

		/// <summary>
		/// Nothing to release, because the stack is an ordinary managed object.
		/// </summary>
		public void Dispose() {
		}

		/// <summary>
		/// Children are pushed in reverse so they pop in their stored order. A null collection or a
		/// null entry is skipped.
		/// </summary>
		private void PushChildren(OwnedItemCollection2 fields) {
			if (fields != null) {
				for (int i = fields.Count - 1; i >= 0; i--) {
					var field = fields[i];
					if (field != null) {
						this.pending.Push(field);
					}
				}
			}
		}

		#region Explicit interface methods

		object IEnumerator.Current {
			get {
				return this.current;
			}
		}

		/// <summary>
		/// Rebuilds the stack from the current top-level items, so a reset walk sees any changes
		/// made since construction.
		/// </summary>
		void IEnumerator.Reset() {
			this.current = null;
			this.pending.Clear();
			this.PushChildren(this.owner.GetDocument().GetDictionaryView());
		}

		#endregion
	}
}
