/*
 * Wraps a PDF dictionary as a cell. Its position comes from an attached KeyValueCollection2, and
 * its value and bounds live in a dea object that is built only when first needed. Attach, Detach
 * and PushValue write the numeric value into the owner's width table at the resolved index. Value
 * and bounds changes first call budn on the ChildGroup that Dependencies returns, and that tracker
 * exists only once an owner group is reachable. keepCellData is raised around ChildGroup
 * construction so that SetCellData cannot replace cell data that is already present.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

internal sealed class Cell : ObjectBase, jgb, FallbackBrush, EffectDefinition {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private KeyValueCollection2 collection;

	/// <summary>
	/// int.MinValue means the index is not resolved yet. Detach restores it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int Index;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private dea cellData;

	/// <summary>
	/// While this is true, SetCellData fills only an empty cellData.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool keepCellData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ChildGroup dependencies;

	/// <summary>
	/// Lets ObjectSource turn dictionaries into Cell instances through CellFactory, which always
	/// registers the new cell on its dictionary.
	/// </summary>
	static Cell() {
		ObjectSource.tnn(PdfObjectFactory.ForDictionary<Cell>(new Func<PdfDictionary, Cell>(CellFactory.Instance.Create)));
	}

	internal Cell(PdfDictionary dictionary, bool register = true) {
		this.Index = int.MinValue;
		this.bscn = dictionary;
		if (register) {
			this.bscn.cfcv = this;
		}
	}

	internal override ObjectSource Source {
		get {
			return this.bscn;
		}
	}

	internal override PdfDictionary __n134d211ec1f5141df25a11ca() {
		return this.bscn;
	}

	internal int ResolveIndex() {
		// Only the sentinel triggers a recompute. A detached cell keeps int.MinValue, so callers
		// test for index >= 0.
		if (this.Index == int.MinValue && this.collection != null) {
			this.collection.UpdateIndexes();
		}
		return this.Index;
	}

	internal dea GetCellData() {
		if (this.cellData == null) {
			// Reading Dependencies can itself build the tracker when an owner group exists. A
			// standalone ChildGroup is built only if that gives no tracker or still leaves
			// cellData empty, and an empty dea is the last fallback.
			if (this.Dependencies == null || this.cellData == null) {
				new ChildGroup(this, null, true);
			}
			if (this.cellData == null) {
				this.cellData = new dea();
			}
		}
		return this.cellData;
	}

	internal void SetCellData(dea data) {
		if (!this.keepCellData || this.cellData == null) {
			this.cellData = data;
		}
	}

	/// <summary>
	/// Does nothing while the index is negative or unresolved.
	/// </summary>
	internal void PushValue() {
		int index = this.ResolveIndex();
		if (index >= 0) {
			this.collection.owner.SetWidth((byte)index, this.GetNumericValue());
		}
	}

	internal void ClearCellData() {
		this.cellData = null;
	}

	public bool IsEmpty() {
		return this.GetCellData().alqv() == null;
	}

	public double GetNumericValue() {
		return this.GetCellData().alqt().bslh();
	}

	public void SetValue(double value) {
		// A value equal under DoubleComparer.lvc changes nothing. Otherwise budn runs first, then
		// the Point4 gets the new value and keeps its bsli part. If no tracker can be obtained,
		// for example for a cell with no owner group, this throws InvalidOperationException.
		if (!DoubleComparer.lvc.Equals(value, this.GetNumericValue())) {
			this.GetDependenciesOrThrow().budn();
			this.cellData.alqu(new Point4(value, this.cellData.alqt().bsli()));
		}
	}

	internal string GetAddressText() {
		// A one-byte code built from the index is looked up in the owner's descriptor map. On a
		// hit, the mapped bytes go through ByteOrderMarks.bshr into a pooled builder; otherwise
		// the font descriptor produces the text. A negative index gives an empty string.
		int index = this.ResolveIndex();
		if (index >= 0) {
			PdfFormXObject owner = this.collection.owner;
			GradientFunction map = owner.GetDescriptor();
			CharMapBase descriptor = owner.FontDescriptor;
			ByteSegment code = new ByteSegment(new byte[] { (byte)index });
			ByteSegment text;
			if (map != null && map.tzr(in code, out text)) {
				StringBuilder builder = StringBuilderPool.awai(16);
				ByteOrderMarks.bshr(builder, text);
				return StringBuilderPool.awak(builder);
			}
			return descriptor.__n7c493dd9465f3a92cd5337ee(code.bejw, code.beju, code.bejy());
		}
		return string.Empty;
	}

	public BoundingBox3 Bounds {
		get {
			return this.GetCellData().alqv();
		}
		set {
			// The change test handles null. Assigning null counts as a change only if bounds are
			// currently set, so assigning equal bounds skips both budn and the write.
			if (value != null ? !value.Equals(this.Bounds) : this.Bounds != null) {
				this.GetDependenciesOrThrow().budn();
				this.cellData.alqw(value);
			}
		}
	}

	public void SetBounds(double left, double bottom, double right, double top) {
		this.Bounds = BoundingBox3.Create(left, bottom, right, top);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfResourceDictionary OwnerGroup {
		get {
			return this.collection?.owner.Group;
		}
	}

	public ChildGroup Dependencies {
		get {
			// The tracker is built only when an owner group exists, so a detached cell returns
			// null. keepCellData is raised only if data already exists, so the construction may
			// still fill an empty cellData.
			if (this.dependencies == null && this.OwnerGroup != null) {
				if (this.cellData != null) {
					this.keepCellData = true;
				}
				this.dependencies = new ChildGroup(this, null, false);
				this.keepCellData = false;
			}
			return this.dependencies;
		}
		internal set {
			// A non-null group is finished through budm. Its items go to ebv.ardn, or the cell is
			// reset when it has none. In every case the cached tracker is dropped, so the next
			// read rebuilds it.
			if (value != null) {
				value.budm();
				if (value.waj().Count > 0) {
					ebv.ardn(this, value.waj(), null);
				} else {
					this.ResetDependencies();
				}
				this.dependencies = null;
				return;
			}
			this.ResetDependencies();
			this.dependencies = null;
		}
	}

	public ChildGroup CreateTracker(ChildGroup group) {
		FallbackBrush source = group;
		// A null group falls back to PdfResourceDictionary.Create(false).
		return this.CreateTracker(source ?? PdfResourceDictionary.Create(false));
	}

	internal ChildGroup CreateTracker(FallbackBrush source) {
		this.keepCellData = true;
		ChildGroup result = new ChildGroup(new evp(this, source, false), null, false);
		this.keepCellData = false;
		return result;
	}

	private ChildGroup GetDependenciesOrThrow() {
		ChildGroup group = this.Dependencies;
		if (group == null) {
			throw new InvalidOperationException(StringTable.bvwc(-1061102431));
		}
		return group;
	}

	private void ResetDependencies() {
		this.keepCellData = true;
		// Builds a standalone ChildGroup with existing data protected, then passes that group's
		// items to ebv.ardn.
		ChildGroup group = new ChildGroup(this, null, true);
		this.keepCellData = false;
		ebv.ardn(this, group.waj(), null);
	}

	internal void Attach(KeyValueCollection2 target) {
		// Attaching a second time throws, even for the same collection.
		if (this.collection != null) {
			throw new InvalidOperationException(StringTable.bvwc(-1061102163));
		}
		this.collection = target;
		int index = this.ResolveIndex();
		if (index >= 0) {
			this.collection.owner.SetWidth((byte)index, this.GetNumericValue());
		}
	}

	internal bool TryAttach(KeyValueCollection2 target) {
		// Returns false when it attaches now or is already in target. Returns true when the cell
		// belongs to another collection. Unlike Attach, it writes no width.
		if (this.collection == null) {
			this.collection = target;
			return false;
		}
		return this.IsOtherCollection(target);
	}

	internal void Detach(KeyValueCollection2 target) {
		// Throws unless the cell is attached to target, and zeroes the width slot before the
		// collection is forgotten.
		this.VerifySheet(target);
		int index = this.ResolveIndex();
		if (index >= 0) {
			this.collection.owner.SetWidth((byte)index, 0d);
		}
		this.collection = null;
		this.Index = int.MinValue;
	}

	internal void VerifySheet(KeyValueCollection2 target) {
		if (this.IsOtherCollection(target)) {
			throw new InvalidOperationException(target != null ? MessageFormatter2.nzc(this, target) : StringTable.bvwc(-1061102163));
		}
	}

	private bool IsOtherCollection(KeyValueCollection2 target) {
		return (object)this.collection != target;
	}

	public override string ToString() {
		string indexText = null;
		BinarySequence key = null;
		int index = this.ResolveIndex();
		if (index >= 0) {
			indexText = index.ToString();
			key = this.collection.owner.FontDescriptor[index];
		} else if (index == -1) {
			using (KeyValueCollection2.KeyValueEnumerator enumerator = this.collection.CreateEnumerator()) {
				while (enumerator.MoveNext()) {
					KeyValuePair<BinarySequence, Cell> pair = enumerator.Current;
					if ((object)pair.Value == this) {
						key = pair.Key;
						break;
					}
				}
			}
		}
		string text = StringTable.bvwc(-1061102089) + indexText
			+ StringTable.bvwc(-1061102139) + key
			+ StringTable.bvwc(-1061102123) + this.GetAddressText()
			+ StringTable.bvwc(-1061102303) + this.GetCellData()
			+ StringTable.bvwc(-1060649552);
		// Reading Dependencies here can build the tracker as a side effect. The suffix is added
		// only when a tracker exists and holds no items.
		return string.Concat(text, this.Dependencies?.waj().Count == 0 ? StringTable.bvwc(-1061102322) : string.Empty);
	}

	PdfResourceDictionary FallbackBrush.__nf98d9e2831beddb1be2c047e() {
		return this.OwnerGroup;
	}

	DataNode2 jgb.__n8ebc5113a68f9ad1d30e21a2() {
		return this.bscn.bikd();
	}

	void jgb.__nac5fdbe859456395f58d9918(DataNode2 node) {
		throw new NotSupportedException();
	}

	bool jgb.__n963f553ce857f6985b2e312b() {
		return true;
	}

	bool jgb.__nc6189a56e6ab96194a3dfa6c() {
		return false;
	}

	bool jgb.__n774f8bb7b31c9807f4a959b4() {
		return true;
	}

	bool jgb.__n7b047bbc8cac2e80421c328d() {
		return this.IsEmpty();
	}

	PdfDocument jgb.__nad47f55cc4c8fab9f0171954() {
		// Throws NotSupportedException when there is no owning dictionary or nothing is registered
		// on it.
		IContentPackage package = this.bscn.OwningDictionary?.cfcv;
		if (package == null) {
			throw new NotSupportedException();
		}
		return (PdfDocument)(object)package;
	}

	ImplicitMode jgb.__na7ec67d10d5b03f76052bfb7() {
		return ImplicitMode.Explicit;
	}

	ImageContext jgb.__n420947751093a79a739ebbb8() {
		return null;
	}

	FormInstance jgb.__nfbf11e0735b0cfea2ff97dc4() {
		return null;
	}

	Cell jgb.__n1ac6f579494279e4e092e863() {
		return this;
	}

	void jgb.__n177532481ff7d89eb1e027f6(PdfResourceDictionary resources) {
		throw new NotSupportedException();
	}

	AffineTransform2 EffectDefinition.__n591a572a6c7e81ffa37c42d6() {
		return (this.collection ?? throw new NotSupportedException()).owner.GetMatrix();
	}

	private BoundingBox3 GetBoundsOrDefault() {
		// Uses the cell's own bounds, then the owner's bjwo() result, and throws when neither is
		// available, for example for a detached cell.
		return this.Bounds ?? this.collection?.owner.bjwo() ?? throw new NotSupportedException();
	}

	BoundingBox3 EffectDefinition.__ne29a9029dfabf7f3b2cddd34() {
		return this.GetBoundsOrDefault();
	}

	BoundingBox3 EffectDefinition.__n4fd6e6cd92634155c44a47c1(DeviceKind kind) {
		return this.GetBoundsOrDefault();
	}

	ChildGroup EffectDefinition.__n417b121827abd1488c422d49(ColorSpace3 colorSpace, PdfResourceDictionary resources) {
		// With no resources and an owner group present, the shared Dependencies tracker is reused.
		// Otherwise a tracker is built over the given resources, and null resources throw
		// ArgumentNullException.
		if ((object)colorSpace == ColorSpace3.bdab) {
			if (resources == null && this.OwnerGroup != null) {
				return this.Dependencies ?? throw new NotSupportedException();
			}
			return this.CreateTracker((FallbackBrush)(resources ?? throw new ArgumentNullException(StringTable.bvwc(-1061102320))));
		}
		// Other color spaces get a fresh ChildGroup, wrapped in evp when resources are given.
		this.keepCellData = true;
		ChildGroup result;
		if (resources == null) {
			result = new ChildGroup(this, colorSpace, false);
		} else {
			result = new ChildGroup(new evp(this, resources, false), colorSpace, false);
		}
		this.keepCellData = false;
		return result;
	}

	AnnotationCollection3 EffectDefinition.__n227b1518adb6fb578aa6f8a2() {
		return null;
	}

	PdfResourceDictionary EffectDefinition.__nf98d9e2831beddb1be2c047e() {
		return this.OwnerGroup;
	}

	[Serializable]
	private sealed class CellFactory {
		public static readonly CellFactory Instance = new CellFactory();

		internal Cell Create(PdfDictionary dictionary) {
			return new Cell(dictionary, true);
		}
	}
}
