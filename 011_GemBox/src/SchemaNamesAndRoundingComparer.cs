/// <summary>
/// Pairs a read-only sequence of names, built once when the type is first used, with an unrelated
/// equality comparer for doubles that counts two numbers as equal when they round to the same value
/// at a fixed number of decimal places. The names come from StringTable lookups handed to
/// XmlNameTableExtensions.AsNames together with the type itself. The comparer rounds every input
/// through one shared step, so its Equals and GetHashCode always agree.
/// </summary>
internal static class SchemaNames {
	/// <summary>
	/// The static initializer runs once, before the first access to this field, and the lookups are
	/// passed to AsNames in array order. Every entry is an encoded lookup, so the names can't be
	/// read from this line. Adding or removing a name means editing this array.
	/// </summary>
	public static readonly System.Collections.Generic.IEnumerable<string> ElementNames = XmlNameTableExtensions.AsNames (typeof (SchemaNames), new string [] { StringTable.bvwc (-1060680484), StringTable.bvwc (-1060729618), StringTable.bvwc (-1061146274), StringTable.bvwc (-1060862846), StringTable.bvwc (-1061145868), StringTable.bvwc (-1061154984), StringTable.bvwc (-1061145890), StringTable.bvwc (-1060856586), StringTable.bvwc (-1061146068), StringTable.bvwc (-1060920458), StringTable.bvwc (-1060859302), StringTable.bvwc (-1060858963), StringTable.bvwc (-1060858970), StringTable.bvwc (-1061158849), StringTable.bvwc (-1061158861), StringTable.bvwc (-1061155315), StringTable.bvwc (-1061155097), StringTable.bvwc (-1061146085), StringTable.bvwc (-1060858738), StringTable.bvwc (-1060858745), StringTable.bvwc (-1060869644), StringTable.bvwc (-1060857487), StringTable.bvwc (-1060856719), StringTable.bvwc (-1060859726), StringTable.bvwc (-1060862470), StringTable.bvwc (-1060935307), StringTable.bvwc (-1060857536), StringTable.bvwc (-1060870990), StringTable.bvwc (-1060871036), StringTable.bvwc (-1061145237), StringTable.bvwc (-1060862773), StringTable.bvwc (-1061158729), StringTable.bvwc (-1061145410), StringTable.bvwc (-1060723753), StringTable.bvwc (-1061146003), StringTable.bvwc (-1060858696), StringTable.bvwc (-1061155175), StringTable.bvwc (-1061155133), StringTable.bvwc (-1061155157), StringTable.bvwc (-1060880537), StringTable.bvwc (-1061155282), StringTable.bvwc (-1061015545), StringTable.bvwc (-1061012032), StringTable.bvwc (-1061155268), StringTable.bvwc (-1060882800), StringTable.bvwc (-1061158739), StringTable.bvwc (-1060730622), StringTable.bvwc (-1061158753), StringTable.bvwc (-1060853868), StringTable.bvwc (-1061158675), StringTable.bvwc (-1060871185), StringTable.bvwc (-1061146073), StringTable.bvwc (-1061146054), StringTable.bvwc (-1060857764), StringTable.bvwc (-1061145987), StringTable.bvwc (-1061155049), StringTable.bvwc (-1061154973), StringTable.bvwc (-1061155070), StringTable.bvwc (-1060872163), StringTable.bvwc (-1061158750), StringTable.bvwc (-1061155300), StringTable.bvwc (-1060858653), StringTable.bvwc (-1060858644), StringTable.bvwc (-1060871265), StringTable.bvwc (-1060859090), StringTable.bvwc (-1060858943), StringTable.bvwc (-1060858895), StringTable.bvwc (-1060858660), StringTable.bvwc (-1060858633), StringTable.bvwc (-1060858827), StringTable.bvwc (-1060858834), StringTable.bvwc (-1060870979), StringTable.bvwc (-1061158773), StringTable.bvwc (-1060858728), StringTable.bvwc (-1060935350), StringTable.bvwc (-1061145876), StringTable.bvwc (-1061145193), StringTable.bvwc (-1061145888), StringTable.bvwc (-1060782127), StringTable.bvwc (-1061145911), StringTable.bvwc (-1061145430), StringTable.bvwc (-1061145423), StringTable.bvwc (-1060862799), StringTable.bvwc (-1060862826), StringTable.bvwc (-1060680897), StringTable.bvwc (-1061154993), StringTable.bvwc (-1060856657), StringTable.bvwc (-1061152373), StringTable.bvwc (-1061146099), StringTable.bvwc (-1061146112), StringTable.bvwc (-1060858963), StringTable.bvwc (-1060858951), StringTable.bvwc (-1061155087), StringTable.bvwc (-1061158662), StringTable.bvwc (-1061158711), StringTable.bvwc (-1061158692), StringTable.bvwc (-1060935485), StringTable.bvwc (-1060858503), StringTable.bvwc (-1060858317), StringTable.bvwc (-1060858564), StringTable.bvwc (-1060858608), StringTable.bvwc (-1060869815), StringTable.bvwc (-1060858584), StringTable.bvwc (-1060858194), StringTable.bvwc (-1060869837), StringTable.bvwc (-1060869132), StringTable.bvwc (-1061158882), StringTable.bvwc (-1061158808), StringTable.bvwc (-1060869822), StringTable.bvwc (-1060869467), StringTable.bvwc (-1060866757), StringTable.bvwc (-1060857989), StringTable.bvwc (-1060934859), StringTable.bvwc (-1060858183), StringTable.bvwc (-1060858522), StringTable.bvwc (-1060869881), StringTable.bvwc (-1060869170), StringTable.bvwc (-1060859469), StringTable.bvwc (-1060869156), StringTable.bvwc (-1060858612), StringTable.bvwc (-1060858595), StringTable.bvwc (-1060869801), StringTable.bvwc (-1060858240), StringTable.bvwc (-1060869865), StringTable.bvwc (-1060869340), StringTable.bvwc (-1061158625), StringTable.bvwc (-1061158547), StringTable.bvwc (-1060858172), StringTable.bvwc (-1060856610), StringTable.bvwc (-1060859765), StringTable.bvwc (-1061158531), StringTable.bvwc (-1060856551), StringTable.bvwc (-1060856557), StringTable.bvwc (-1060856449), StringTable.bvwc (-1060871640), StringTable.bvwc (-1060856463), StringTable.bvwc (-1060856505), StringTable.bvwc (-1060856491), StringTable.bvwc (-1060855924), StringTable.bvwc (-1060855934), StringTable.bvwc (-1060855920), StringTable.bvwc (-1060855834), StringTable.bvwc (-1060855814), StringTable.bvwc (-1060855978), StringTable.bvwc (-1060859734), StringTable.bvwc (-1060859747), StringTable.bvwc (-1060720839), StringTable.bvwc (-1060859741), StringTable.bvwc (-1060723277), StringTable.bvwc (-1060729634), StringTable.bvwc (-1060855863), StringTable.bvwc (-1060855955), StringTable.bvwc (-1060855940), StringTable.bvwc (-1060855949), StringTable.bvwc (-1060855999), StringTable.bvwc (-1061155489), StringTable.bvwc (-1060854090), StringTable.bvwc (-1060859136), StringTable.bvwc (-1060859013), StringTable.bvwc (-1061155188), StringTable.bvwc (-1061155311), StringTable.bvwc (-1060871675), StringTable.bvwc (-1060871660), StringTable.bvwc (-1060871579), StringTable.bvwc (-1061145220), StringTable.bvwc (-1060881893), StringTable.bvwc (-1060872169), StringTable.bvwc (-1061145316), StringTable.bvwc (-1060869550), StringTable.bvwc (-1061158413), StringTable.bvwc (-1060869209), StringTable.bvwc (-1060869190), StringTable.bvwc (-1060869235), StringTable.bvwc (-1060859398), StringTable.bvwc (-1060886235), StringTable.bvwc (-1060869246), StringTable.bvwc (-1061158436), StringTable.bvwc (-1061152330), StringTable.bvwc (-1061152635), StringTable.bvwc (-1061152541), StringTable.bvwc (-1061152551), StringTable.bvwc (-1061152599), StringTable.bvwc (-1061152617), StringTable.bvwc (-1061152581), StringTable.bvwc (-1061152562), StringTable.bvwc (-1061157041), StringTable.bvwc (-1061157026), StringTable.bvwc (-1061152729), StringTable.bvwc (-1061152642), StringTable.bvwc (-1061152692), StringTable.bvwc (-1061152720), StringTable.bvwc (-1061152767), StringTable.bvwc (-1061152750), StringTable.bvwc (-1061152686), StringTable.bvwc (-1060885170), StringTable.bvwc (-1061152701), StringTable.bvwc (-1060871563) });
}
/// <summary>
/// Turns a tolerance check into exact equality of rounded values. This lets doubles that differ
/// only in low digits act as one key in a Dictionary or HashSet.
/// </summary>
internal class RoundingComparer : System.Collections.Generic.IEqualityComparer<double> {
	[System.Diagnostics.DebuggerBrowsable (System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int decimals;
	/// <summary>
	/// The count is stored without a check, so a value outside 0 to 15 fails only at the first
	/// Equals or GetHashCode call, not here.
	/// </summary>
	public RoundingComparer (int decimals)
	{
		this.decimals = decimals;
	}
	/// <summary>
	/// Math.Round with no MidpointRounding argument rounds halves to the even digit. For example,
	/// with decimals 2, 0.125 becomes 0.12 rather than 0.13, and 1.234 becomes 1.23. Both Equals
	/// and GetHashCode rely on this single step, so changing the rounding mode here changes both
	/// together.
	/// </summary>
	internal double Quantize (double value)
	{
		return System.Math.Round (value, decimals);
	}
	/// <summary>
	/// Both sides are rounded first and then compared exactly. With decimals 2, 1.234 and 1.2349
	/// both become 1.23 and count as equal. However, 1.234 and 1.236 become 1.23 and 1.24, so they
	/// differ even though they are closer than 0.01 apart. Because each value maps to one rounded
	/// value, the relation is transitive, which a plain tolerance check is not.
	/// </summary>
	public bool Equals (double x, double y)
	{
		return Quantize (x) == Quantize (y);
	}
	/// <summary>
	/// The hash is taken from the rounded value, not the raw one. Any two inputs that Equals
	/// accepts therefore produce the same hash, as hashed collections require. With decimals 2,
	/// 1.234 and 1.2349 both hash as 1.23.
	/// </summary>
	public int GetHashCode (double obj)
	{
		return Quantize (obj).GetHashCode ();
	}
}
