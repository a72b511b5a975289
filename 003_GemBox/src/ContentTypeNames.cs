/// <summary>
/// Builds a fixed set of shared CellStyle instances once, in the static constructor, and exposes
/// them as readonly static fields. Each style is configured by calling some of carj, carl, carn,
/// carp, carr and cart with labels from StringTable, and then assigned to its field. Different
/// styles set different subsets of these members. Header and Total pass the same labels to carl and
/// cart. Emphasis and Strong do not use a label for carn. They take that value from the finished
/// Accent style instead, so the order in which the styles are built matters.
/// </summary>
internal abstract class ContentTypeNames
{
	public static readonly CellStyle Body;

	public static readonly CellStyle Title;

	public static readonly CellStyle Header;

	public static readonly CellStyle Total;

	public static readonly CellStyle Note;

	public static readonly CellStyle Calculation;

	public static readonly CellStyle Highlight;

	public static readonly CellStyle Warning;

	public static readonly CellStyle Accent;

	public static readonly CellStyle Emphasis;

	public static readonly CellStyle Strong;

	static ContentTypeNames()
	{
		CellStyle bodyStyle = new CellStyle();
		bodyStyle.carn(StringTable.GetLabel(-535461554));
		Body = bodyStyle;
		CellStyle titleStyle = new CellStyle();
		titleStyle.carj(StringTable.GetLabel(-535464163));
		Title = titleStyle;
		CellStyle headerStyle = new CellStyle();
		headerStyle.carj(StringTable.GetLabel(-535461760));
		headerStyle.carl(StringTable.GetLabel(-535463390));
		headerStyle.cart(StringTable.GetLabel(-535795509));
		headerStyle.carr(StringTable.GetLabel(-535461644));
		Header = headerStyle;
		CellStyle totalStyle = new CellStyle();
		totalStyle.carj(StringTable.GetLabel(-535461857));
		totalStyle.carl(StringTable.GetLabel(-535463390));
		totalStyle.cart(StringTable.GetLabel(-535795509));
		totalStyle.carn(StringTable.GetLabel(-535461768));
		totalStyle.carp(StringTable.GetLabel(-535460930));
		totalStyle.carr(StringTable.GetLabel(-535460937));
		Total = totalStyle;
		CellStyle noteStyle = new CellStyle();
		noteStyle.carn(StringTable.GetLabel(-535463559));
		noteStyle.carr(StringTable.GetLabel(-535460905));
		Note = noteStyle;
		CellStyle calculationStyle = new CellStyle();
		calculationStyle.carl(StringTable.GetLabel(-535463737));
		calculationStyle.carn(StringTable.GetLabel(-535463930));
		calculationStyle.cart(StringTable.GetLabel(-535460879));
		Calculation = calculationStyle;
		CellStyle highlightStyle = new CellStyle();
		highlightStyle.carj(StringTable.GetLabel(-535463165));
		highlightStyle.carl(StringTable.GetLabel(-535463020));
		highlightStyle.carn(StringTable.GetLabel(-535462955));
		highlightStyle.carp(StringTable.GetLabel(-535807151));
		highlightStyle.carr(StringTable.GetLabel(-535463276));
		Highlight = highlightStyle;
		CellStyle warningStyle = new CellStyle();
		warningStyle.carj(StringTable.GetLabel(-535463251));
		warningStyle.carr(StringTable.GetLabel(-535463405));
		Warning = warningStyle;
		CellStyle accentStyle = new CellStyle();
		accentStyle.carj(StringTable.GetLabel(-535460884));
		accentStyle.carl(StringTable.GetLabel(-535461045));
		accentStyle.carn(StringTable.GetLabel(-535461189));
		Accent = accentStyle;
		CellStyle emphasisStyle = new CellStyle();
		emphasisStyle.carj(StringTable.GetLabel(-535461134));
		emphasisStyle.carl(StringTable.GetLabel(-535461293));
		// Reads Accent through carm, so Accent must already be assigned above. If this block moved
		// before it, Accent would still be null and the call would throw a NullReferenceException.
		// Strong relies on the same order.
		emphasisStyle.carn(Accent.carm());
		Emphasis = emphasisStyle;
		CellStyle strongStyle = new CellStyle();
		strongStyle.carj(StringTable.GetLabel(-535460466));
		strongStyle.carl(StringTable.GetLabel(-535460374));
		strongStyle.carn(Accent.carm());
		Strong = strongStyle;
	}
}
