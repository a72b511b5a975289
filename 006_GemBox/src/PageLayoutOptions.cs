/*
 * Builds a table of named numeric values for a page of a given size. The constructor first stores
 * the converted width and height under two keys, then evaluates each expression in the shared
 * namedMultipliers table against this object and stores the result under the entry's name.
 * AddEntry stores each result before the next expression is evaluated, so the order of the table
 * decides which stored names exist when a later expression runs. Callers may add more expressions
 * later through AddEntries or AddEntry.
 */
using System;
using System.Collections.Generic;

internal sealed class PageLayoutOptions {
	private readonly double width;
	private readonly double height;

	private readonly Dictionary<string, double> multipliers
		= new Dictionary<string, double>(32, StringComparer.Ordinal);

	public PageLayoutOptions(double width, double height) {
		// The chained assignment converts the width with fx.nav once and keeps that converted
		// value both in the field and in the table, so GetWidth returns the converted width rather
		// than the raw argument.
		this[ResourceStrings.GetString(-1865225572)] = this.width = fx.nav(width);
		this[ResourceStrings.GetString(-1865222999)] = this.height = fx.nav(height);

		// Needs width and height already stored, because several table entries name their keys
		// (ids -1865225572 and -1865222999) as operands.
		AddEntries(namedMultipliers);
	}

	/// <summary>
	/// Static readonly, so it is built once before the first instance is created and is shared by
	/// all instances; only the evaluated values differ from one instance to the next. The
	/// MinimumValue entry (id -1865324780) comes before the entries that name that key, so its
	/// value is already stored when they are evaluated.
	/// </summary>
	private static readonly jni[] namedMultipliers = new jni[] {
		new jni(ResourceStrings.GetString(-1865028219), new fx(gss.LiteralValue, (ils)16200000, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028214), new fx(gss.LiteralValue, (ils)8100000, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028097), new fx(gss.LiteralValue, (ils)13500000, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028124), new fx(gss.LiteralValue, (ils)18900000, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865222661), new fx(gss.LiteralValue, (ils)ResourceStrings.GetString(-1865222999), default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028119), new fx(gss.LiteralValue, (ils)10800000, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028129), new fx(gss.LiteralValue, (ils)5400000, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028155), new fx(gss.LiteralValue, (ils)2700000, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028149), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)2)),
		new jni(ResourceStrings.GetString(-1865028558), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865222999), (ils)1, (ils)2)),
		new jni(ResourceStrings.GetString(-1865028552), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865222999), (ils)1, (ils)4)),
		new jni(ResourceStrings.GetString(-1865028562), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865222999), (ils)1, (ils)5)),
		new jni(ResourceStrings.GetString(-1865028588), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865222999), (ils)1, (ils)6)),
		new jni(ResourceStrings.GetString(-1865028582), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865222999), (ils)1, (ils)8)),
		new jni(ResourceStrings.GetString(-1865225443), new fx(gss.LiteralValue, (ils)0, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1864897896), new fx(gss.MaximumValue, (ils)ResourceStrings.GetString(-1865225572), (ils)ResourceStrings.GetString(-1865222999), default(ils))),
		new jni(ResourceStrings.GetString(-1865225269), new fx(gss.LiteralValue, (ils)ResourceStrings.GetString(-1865225572), default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865324780), new fx(gss.MinimumValue, (ils)ResourceStrings.GetString(-1865225572), (ils)ResourceStrings.GetString(-1865222999), default(ils))),
		new jni(ResourceStrings.GetString(-1865028608), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865324780), (ils)1, (ils)2)),
		new jni(ResourceStrings.GetString(-1865028491), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865324780), (ils)1, (ils)4)),
		new jni(ResourceStrings.GetString(-1865028486), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865324780), (ils)1, (ils)6)),
		new jni(ResourceStrings.GetString(-1865028497), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865324780), (ils)1, (ils)8)),
		new jni(ResourceStrings.GetString(-1865225611), new fx(gss.LiteralValue, (ils)0, default(ils), default(ils))),
		new jni(ResourceStrings.GetString(-1865028524), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865222999), (ils)1, (ils)2)),
		new jni(ResourceStrings.GetString(-1865028517), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)2)),
		new jni(ResourceStrings.GetString(-1865028543), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)4)),
		new jni(ResourceStrings.GetString(-1865028425), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)5)),
		new jni(ResourceStrings.GetString(-1865028419), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)6)),
		new jni(ResourceStrings.GetString(-1865028445), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)8)),
		new jni(ResourceStrings.GetString(-1865028439), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)10)),
		new jni(ResourceStrings.GetString(-1865028450), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)3)),
		new jni(ResourceStrings.GetString(-1865028476), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865222999), (ils)1, (ils)3)),
		new jni(ResourceStrings.GetString(-1865028470), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)12)),
		new jni(ResourceStrings.GetString(-1865028353), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865225572), (ils)1, (ils)32)),
		new jni(ResourceStrings.GetString(-1865028380), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865324780), (ils)1, (ils)16)),
		new jni(ResourceStrings.GetString(-1865028376), new fx(gss.MultiplyDivide, (ils)ResourceStrings.GetString(-1865324780), (ils)1, (ils)32))
	};

	public double GetWidth() {
		return width;
	}

	public double GetHeight() {
		return height;
	}

	/// <summary>
	/// Evaluates the expressions in array order, and a later expression can use the names stored by
	/// the earlier ones.
	/// </summary>
	public void AddEntries(jni[] expressions) {
		for (int i = 0; i < expressions.Length; i++)
			AddEntry(expressions[i]);
	}

	public void AddEntry(jni expression) {
		// ceoi supplies the name and ceoj the expression, which is evaluated against this table
		// through nas. A name that is already present is overwritten.
		this[expression.ceoi()] = expression.ceoj().nas(this);
	}

	[System.Runtime.CompilerServices.IndexerName("Entry")]
	public double this[string key] {
		// Throws KeyNotFoundException for a name that has not been stored; keys are compared
		// ordinally, so case matters.
		get { return multipliers[key]; }
		set { multipliers[key] = value; }
	}
}
