internal sealed partial class Link : Node
{
	/// <summary>
	/// Stores the three references first, then passes the optional options, which may be null, to
	/// zyk.
	/// </summary>
	public Link(Source item, Target series, Scope chart, Options position = null)
	{
		source = item;
		target = series;
		scope = chart;
		zyk(position);
	}

	public Source GetSource() { return source; }
	public Target GetTarget() { return target; }
	public Scope GetScope() { return scope; }
	public bool GetFlag() { return flag; }
	public void SetFlag(bool value) { flag = value; }
	/// <summary>
	/// Both Accept overloads hand this link to the visitor's amrc method, with or without a
	/// context.
	/// </summary>
	public override Visitor.Result Accept(Visitor visitor) { return visitor.amrc(this); }
	public override void Accept(Visitor visitor, Context context) { visitor.amrc(context, this); }
	/// <summary>
	/// A link always weighs zero, whatever visitor asks.
	/// </summary>
	public override double Weight(Visitor visitor) { return 0.0; }
	/// <summary>
	/// Always refuses a leaf.
	/// </summary>
	public override bool Accept(Leaf leaf) { return false; }
}
