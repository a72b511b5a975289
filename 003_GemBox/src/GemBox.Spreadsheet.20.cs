/*
 * Defines small internal helper types that share one pattern: each keeps its state in fields and
 * exposes it through plain get/set methods. ParentLink walks sibling chains to find the nearest
 * fgg node. PropertyList, RecordList and FileHeader write binary data, and the two list types end
 * their items with a fixed ushort marker. LineFormatBinding reads and writes a LineFormatData
 * value through delegates, and ShapeFactory and RenderOptions hold the delegates, palette and line
 * style that drawing code uses. SerializableBase.Read builds and fills any such serializable type.
 */
using System.Runtime.CompilerServices;

using GemBox.DrawingML;

internal sealed partial class ParentLink : cio<cvh>
{
	internal ParentLink(abk a)
	{
		igq = a;
	}

	public abk GetOwner()
	{
		return igq;
	}

	/// <summary>
	/// The abk owner is cast through object to bok, so this throws InvalidCastException unless the
	/// owner object also derives from or implements bok.
	/// </summary>
	private protected override bok ResolveOwner()
	{
		return (bok)(object)GetOwner();
	}

	private protected override void AttachTo(cvh a)
	{
		a.aatz(this);
	}

	/// <summary>
	/// Detaching passes null to the same aatz setter that AttachTo uses, so the target's link is
	/// cleared, not replaced.
	/// </summary>
	private protected override void Detach(cvh a)
	{
		a.aatz((ParentLink)null);
	}

	/// <summary>
	/// Starts at this link's bdtl; while that node is not an fgg, it casts the node to abk, takes
	/// its __n53f5acb233e618cab885becc() result and moves to that result's bdtl. Returns null when
	/// the chain ends before any fgg is found, and every non-fgg node on the way must be an abk.
	/// </summary>
	public fgg FindLeadingGroup()
	{
		cvh a = bdtl;
		fgg b = (object)a as fgg;
		while (a != null && b == null)
		{
			a = ((abk)(object)a).__n53f5acb233e618cab885becc().bdtl;
			b = (object)a as fgg;
		}
		return b;
	}

	/// <summary>
	/// Mirror of FindLeadingGroup that follows bdtn instead of bdtl.
	/// </summary>
	public fgg FindTrailingGroup()
	{
		cvh a = bdtn;
		fgg b = (object)a as fgg;
		while (a != null && b == null)
		{
			a = ((abk)(object)a).__n53f5acb233e618cab885becc().bdtn;
			b = (object)a as fgg;
		}
		return b;
	}
}
internal sealed partial class PropertyList : SerializableBase<PropertyList>
{
	public PropertyList()
	{
		ire = new System.Collections.Generic.List<hpg>();
	}

	static PropertyList()
	{
		// ird, with value 15, is the marker that Deserialize stops on and Serialize writes after
		// the items.
		ird = new ejh<ushort>.ejo(string.Empty, 15);
	}

	public System.Collections.Generic.IList<hpg> GetItems()
	{
		return ire;
	}

	public void SetItems(System.Collections.Generic.IList<hpg> a)
	{
		ire = a;
	}

	public static PropertyList CreateDefault()
	{
		PropertyList a = new PropertyList();
		System.Collections.Generic.List<hpg> b = new System.Collections.Generic.List<hpg>();
		hpg c = new hpg { bedn = bpz.vdz(bgn.tjn(-1279535090)) };
		c.ayqi(fhv.anbm(bgn.tjn(-1279535087)));
		b.Add(c);
		hpg c2 = new hpg { bedn = bpz.vdz(bgn.tjn(-1279534980)) };
		c2.ayqi(fhv.anbm(bgn.tjn(-1279533169)));
		b.Add(c2);
		a.SetItems(b);
		return a;
	}

	public override void Deserialize(System.IO.BinaryReader a)
	{
		// Appends one hpg per pass until bxg.whp reports that the value bec.tat takes from the
		// reader matches ird. The list from GetItems must accept Add, so a fixed-size list passed
		// to SetItems makes this throw.
		while (!bxg.whp(bec.tat(a), ird))
		{
			((System.Collections.Generic.ICollection<hpg>)GetItems()).Add(SerializableBase<hpg>.Read(a));
		}
	}

	public override void Serialize(System.IO.BinaryWriter a)
	{
		// The items are written first, and the ird marker follows them.
		foreach (hpg item in GetItems())
		{
			item.Serialize(a);
		}
		a.Write(ird.aile());
	}
}
internal sealed partial class LineFormatBinding : aw, fph<LineFormatData>, ddu<LineFormatData>
{
	private sealed partial class BindingContext
	{
		public BindingContext()
		{
		}
	}

	/// <summary>
	/// When c or d is null, the context's jcu methods stand in as getter and setter. The store jcl
	/// gets an enumerator delegate only when b is supplied.
	/// </summary>
	public LineFormatBinding(cnh a = null, System.Func<System.Collections.Generic.IEnumerable<LineFormatData>> b = null, System.Func<LineFormatData> c = null, System.Action<LineFormatData> d = null)
	{
		LineFormatBinding.BindingContext context = new LineFormatBinding.BindingContext();
		context.jct = b;
		context.jcs = this;
		jcj = context.jct;
		jch = c ?? ((System.Func<LineFormatData>)context.jcu);
		jci = d ?? ((System.Action<LineFormatData>)context.jcu);
		jcl = new hnv(a, ((System.Delegate)context.jct == (System.Delegate)null) ? null : new System.Func<System.Collections.Generic.IEnumerable<age>>(context.jcv), new System.Func<age>(context.jcw), new System.Action<age>(context.jcu));
	}

	private hnv GetStore()
	{
		return jcl;
	}

	private LineFormatData GetValue()
	{
		return jch();
	}

	private void SetValue(LineFormatData a)
	{
		jci(a);
	}

	/// <summary>
	/// Yields the current value first, then any extra values from jcj. Because the method is lazy,
	/// jch runs only when enumeration starts.
	/// </summary>
	private System.Collections.Generic.IEnumerable<LineFormatData> EnumerateValues()
	{
		yield return GetValue();
		if (jcj != null)
		{
			foreach (LineFormatData item in jcj())
			{
				yield return item;
			}
		}
	}

	hnu aw.__n0a99cf544f7bc5fead930814()
	{
		return GetStore();
	}

	ghm aw.__nd1738682dab905c4cb30d5aa()
	{
		return this;
	}

	LineFormatData ddu<LineFormatData>.Field
	{
		get
		{
			return GetValue();
		}
		set
		{
			SetValue(value);
		}
	}

	System.Collections.Generic.IEnumerable<LineFormatData> fph<LineFormatData>.Data => EnumerateValues();

	bool fph<LineFormatData>.IsDataAtomic => false;

	byv<LineFormatData> fph<LineFormatData>.Queue => null;

	void fph<LineFormatData>.SetData<TValue>(System.Action<LineFormatData, TValue> a, TValue b)
	{
		eik.aift(this, a, b);
	}

	void ghm.__n58ef09d4ccb158bf25e5171d(LineFormatDataDashType? a)
	{
		eik.aift(this, LineFormatData.DashTypeSet, a);
	}

	gtj<dut> ddu<gtj<dut>>.Field
	{
		get
		{
			// Yields null rather than throwing when no LineFormatData is present.
			return GetValue()?.Dashes;
		}
		set
		{
			eik.aift(this, LineFormatData.DashesSet, value);
		}
	}

	/// <summary>
	/// The dash list counts as atomic, unlike the whole LineFormatData, whose IsDataAtomic is
	/// false.
	/// </summary>
	bool fph<gtj<dut>>.IsDataAtomic => true;

	byv<gtj<dut>> fph<gtj<dut>>.Queue => null;

	void fph<gtj<dut>>.SetData<TValue>(System.Action<gtj<dut>, TValue> a, TValue b)
	{
		eik.aift(this, a, b);
	}
}
internal partial class ShapeFactory : bos
{
	public ShapeFactory(bool a, cvp b, cvp c, double d, double e, aeb f, System.Func<dam> g, eqc h, gpe i)
		: base(a, b, c, d, e, f)
	{
		jef = g;
		jeg = h;
		jeh = i;
	}

	public System.Func<dam> GetShapeFactory()
	{
		return jef;
	}

	public eqc GetLineStyle()
	{
		return jeg;
	}

	public gpe GetPalette()
	{
		return jeh;
	}

	public override dar CreateShape(ehv a, byi b, dcf c)
	{
		// Argument b is not used. The new jr receives the stored delegate, style and palette, the
		// result of uxq(), a and c.
		return new jr(GetShapeFactory(), GetLineStyle(), GetPalette(), uxq(), a, c);
	}
}
internal sealed partial class FileHeader : dor<FileHeader>
{
	public FileHeader()
		: base(jht)
	{
	}

	static FileHeader()
	{
		// jht (9) goes to the base constructor, and jhu (4) is the first value WriteHeader emits.
		jht = new ejh<ushort>.ejo(string.Empty, 9);
		jhu = new ejh<uint>.ejo(string.Empty, 4u);
	}

	public uint GetVersion()
	{
		return jhv;
	}

	public void SetVersion(uint a)
	{
		jhv = a;
	}

	public ushort GetFlags()
	{
		return jhw;
	}

	public void SetFlags(ushort a)
	{
		jhw = a;
	}

	/// <summary>
	/// The order is jhu's marker, then the version as a 4-byte uint, then the flags as a 2-byte
	/// ushort; a reader must follow the same order.
	/// </summary>
	protected override void WriteHeader(System.IO.BinaryWriter a)
	{
		a.Write(jhu.aile());
		a.Write(GetVersion());
		a.Write(GetFlags());
	}

	public static FileHeader CreateHeader()
	{
		FileHeader header = new FileHeader();
		header.__n07ed15a45ea21bea7875c21b(jht.aile());
		header.SetVersion(1699446224u);
		header.SetFlags(1);
		return header;
	}
}
internal sealed partial class ExpressionLeaf : fgg
{
	public ExpressionLeaf(ezg a)
	{
		jpl = a;
	}

	public ezg GetSource()
	{
		return jpl;
	}

	public bool IsEnabled()
	{
		return jpm;
	}

	public void SetEnabled(bool a)
	{
		jpm = a;
	}

	public override yz.zd Evaluate(yz a)
	{
		return a.msi(this);
	}

	public override void Apply(yz a, ag b)
	{
		a.msf(b, this);
	}

	public override double Measure(yz a)
	{
		// A leaf always measures 0.0 and never matches an fvv.
		return 0.0;
	}

	public override bool Matches(fvv a)
	{
		return false;
	}
}
internal sealed partial class RecordList : SerializableBase<RecordList>
{
	public RecordList()
	{
		jxg = new System.Collections.Generic.List<ahv>();
	}

	static RecordList()
	{
		jxf = new ejh<ushort>.ejo(string.Empty, 0);
	}

	public System.Collections.Generic.List<ahv> GetRecords()
	{
		return jxg;
	}

	public void SetRecords(System.Collections.Generic.List<ahv> a)
	{
		jxg = a;
	}

	public static RecordList Create()
	{
		return new RecordList();
	}

	/// <summary>
	/// Same layout as PropertyList.Serialize, except that the closing jxf marker has value 0.
	/// </summary>
	public override void Serialize(System.IO.BinaryWriter a)
	{
		foreach (ahv item in GetRecords())
		{
			item.Serialize(a);
		}
		a.Write(jxf.aile());
	}
}
internal partial class RenderOptions : fgk
{
	public gpe GetPalette()
	{
		return mbv;
	}

	public void SetPalette(gpe a)
	{
		mbv = a;
	}

	public eqc GetLineStyle()
	{
		return mbw;
	}

	public void SetLineStyle(eqc a)
	{
		mbw = a;
	}

	public bool IsVisible()
	{
		return mbx;
	}

	public void SetVisible(bool a)
	{
		mbx = a;
	}

	/// <summary>
	/// With no factory set, each call returns a new dam, so two calls never give the same instance.
	/// </summary>
	public dam GetCurrentShape()
	{
		if (mbu == null)
		{
			return new dam();
		}
		return mbu();
	}

	public void SetShapeFactory(System.Func<dam> a)
	{
		mbu = a;
	}

	public override hgy __nb2bb65326d5d86e50eeda25d()
	{
		return new gdk(this);
	}
}
internal abstract class SerializableBase<T0> : hcj where T0 : SerializableBase<T0>, new()
{
	/// <summary>
	/// The new() constraint supplies the empty instance, and Deserialize fills it from the reader's
	/// current position.
	/// </summary>
	public static T0 Read(System.IO.BinaryReader a)
	{
		T0 val = new T0();
		val.Deserialize(a);
		return val;
	}
}
internal sealed class NameResolver : hdn
{
	protected override string ResolveName(bool a, byi b, fol c, ref fdr d, ref string e, ref string f, ref int g)
	{
		// The count is passed back through g. For example, wkx = 3 gives g = 3 and a null result,
		// while zero or a negative value returns "GemBox".
		g = b.wkx;
		if (g > 0)
		{
			return null;
		}
		return "GemBox";
	}
}
