using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

internal sealed class SpacingBox
{
	/// <summary>
	///   <para>Creates a new instance of this class.</para>
	/// </summary>
	public SpacingBox()
	{
	}

	/// <summary>
	///   <para>Creates a new instance of this class and initializes it to contain the elements represented by the given
	///   string.</para>
	/// </summary>
	public SpacingBox(string a)
	{
		this.Parse(a);
	}

	internal SpacingBox(string a, bool b) : this(a)
	{
		this.isReadOnly = b;
	}

	/// <summary>
	/// Instances built from the seven values are read-only; Parse would throw on them.
	/// </summary>
	internal SpacingBox(double a, double b, double c, double d, double e, double f, double g)
	{
		this.SetComponent1(a);
		this.SetComponent2(b);
		this.SetComponent3(c);
		this.SetComponent4(d);
		this.SetComponent5(e);
		this.SetComponent6(f);
		this.SetComponent7(g);
		this.isReadOnly = true;
		this.Validate();
	}

	/// <summary>
	///   <para>Gets a string representing the current instance.</para>
	/// </summary>
	public string Serialize()
	{
		var a = new StringBuilder();
		a.Append(this.component1.ToString(CultureInfo.InvariantCulture));
		a.Append(',');
		a.Append(this.component2.ToString(CultureInfo.InvariantCulture));
		// Tracks the index of the last element written so that skipped zero elements become empty
		// comma slots. For example, 1,2,0,0,5 serializes as "1,2,,,5", and trailing zeros are
		// dropped.
		int b = 1;
		AppendComponent(this.component3, 2, ref b, a);
		AppendComponent(this.component4, 3, ref b, a);
		AppendComponent(this.component5, 4, ref b, a);
		AppendComponent(this.component6, 5, ref b, a);
		AppendComponent(this.component7, 6, ref b, a);
		return a.ToString();
	}

	/// <summary>
	///   <para>Sets the elements of this instance to contain the values represented by the given string.</para>
	/// </summary>
	public void Parse(string a)
	{
		if (this.isReadOnly)
			throw new NotSupportedException(ResourceStrings.GetString(-1865142676));

		ArgumentValidator.NotNull(a, ResourceStrings.GetString(-1865273197));
		int b = 0;
		this.SetComponent1(ReadComponent(a, ref b));
		this.SetComponent2(ReadComponent(a, ref b));
		// Only the first two elements are required; the others, when missing or blank, default to
		// 0.
		this.SetComponent3(ReadOptionalComponent(a, ref b));
		this.SetComponent4(ReadOptionalComponent(a, ref b));
		this.SetComponent5(ReadOptionalComponent(a, ref b));
		this.SetComponent6(ReadOptionalComponent(a, ref b));
		this.SetComponent7(ReadOptionalComponent(a, ref b));
		this.Validate();
	}

	#region Methods

	/// <summary>
	///   <para>Acquires a new instance of this class identical to the current instance.</para>
	/// </summary>
	internal SpacingBox Clone() => (SpacingBox)this.MemberwiseClone();

	private void Validate()
	{
		// Each group must sum to zero or more; this runs after every element is set, so a single
		// negative element can be balanced out by the others.
		if (this.SumHorizontal() < 0)
			throw new ArgumentException(ResourceStrings.GetString(-1865145517));

		if (this.SumVertical() < 0)
			throw new ArgumentException(ResourceStrings.GetString(-1865145802));
	}

	private static void AppendComponent(double a, int b, ref int c, StringBuilder d)
	{
		if (a != 0d)
		{
			d.Append(',', b - c);
			c = b;
			d.Append(a.ToString(CultureInfo.InvariantCulture));
		}
	}

	private static double ReadComponent(string a, ref int b)
	{
		while ((b < a.Length) && (a[b] == ' '))
			b++;

		int c = b;
		while ((c < a.Length) && (a[c] != ','))
			c++;

		int d = c;
		// Surrounding spaces are trimmed. Leading signs and decimal points are accepted, but
		// exponents and thousands separators make double.Parse throw.
		while ((d > b) && (a[d - 1] == ' '))
			d--;

		if (d > b)
		{
			string e = a.Substring(b, d - b);
			b = c + 1;
			return double.Parse(e, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
		}

		// A blank element is returned as NaN and the cursor moves past the comma; the required
		// element setters reject NaN.
		b = c + 1;
		return double.NaN;
	}

	private static double ReadOptionalComponent(string a, ref int b)
	{
		if (b < a.Length)
		{
			double c = ReadComponent(a, ref b);
			if (double.IsNaN(c))
				c = 0d;

			return c;
		}

		return 0d;
	}

	internal static void ClampComponent(ref double a, string b)
	{
		if (double.IsNaN(a))
			throw new ArgumentException(StringFormatter.amev(b));

		// Values above 100 are clamped to 100; NaN and negative values throw.
		if (a > 100d)
			a = 100d;
		else if (a < 0d)
			throw new ArgumentException(StringFormatter.ames(b));
	}

	#endregion

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double component1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double component2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double component3;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double component4;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double component5;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double component6;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double component7;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool isReadOnly;

	#region Fields, properties, methods and constructors

	// Gets the sum of the first, fourth and fifth elements.
	internal double SumHorizontal() => this.component1 + this.component4 + this.component5;

	// Gets the sum of the second, sixth and seventh elements.
	internal double SumVertical() => this.component2 + this.component6 + this.component7;

	/// <summary>
	///   <para>Gets the first element of this instance.</para>
	/// </summary>
	public double GetComponent1() => this.component1;

	// Sets the first element of this instance.
	private void SetComponent1(double a)
	{
		this.component1 = a;

		ClampComponent(ref this.component1, "Element A of the transformation matrix");
	}

	/// <summary>
	///   <para>Gets the second element of this instance.</para>
	/// </summary>
	public double GetComponent2() => this.component2;

	// Sets the second element of this instance.
	private void SetComponent2(double a)
	{
		this.component2 = a;

		ClampComponent(ref this.component2, "Element B of the transformation matrix");
	}

	/// <summary>
	///   <para>Gets the third element of this instance.</para>
	/// </summary>
	public double GetComponent3() => this.component3;

	// Sets the third element of this instance.
	private void SetComponent3(double a)
	{
		this.component3 = a;

		TextRun3.azti(ref this.component3, "Element C of the transformation matrix");
	}

	/// <summary>
	///   <para>Gets the fourth element of this instance.</para>
	/// </summary>
	public double GetComponent4() => this.component4;

	// Sets the fourth element of this instance.
	private void SetComponent4(double a)
	{
		this.component4 = a;

		TextRun3.azti(ref this.component4, "Element D of the transformation matrix");
	}

	/// <summary>
	///   <para>Gets the fifth element of this instance.</para>
	/// </summary>
	public double GetComponent5() => this.component5;

	// Sets the fifth element of this instance.
	private void SetComponent5(double a)
	{
		this.component5 = a;

		TextRun3.azti(ref this.component5, "Element E of the transformation matrix");
	}

	/// <summary>
	///   <para>Gets the sixth element of this instance.</para>
	/// </summary>
	public double GetComponent6() => this.component6;

	// Sets the sixth element of this instance.
	private void SetComponent6(double a)
	{
		this.component6 = a;

		TextRun3.azti(ref this.component6, "Element F of the transformation matrix");
	}

	/// <summary>
	///   <para>Gets the seventh element of this instance.</para>
	/// </summary>
	public double GetComponent7() => this.component7;

	// Sets the seventh element of this instance.
	private void SetComponent7(double a)
	{
		this.component7 = a;

		TextRun3.azti(ref this.component7, "Element G of the transformation matrix");
	}

	/// <summary>
	///   <para>Returns a Boolean value indicating whether the current instance is logically equal to the specified
	///   object.</para>
	/// </summary>
	public override bool Equals(object a)
	{
		var b = a as SpacingBox;
		return (b != null) && this.EqualsCore(b);
	}

	private bool EqualsCore(SpacingBox a)
	{
		if (a == null)
			return false;

		return (a.component1 == this.component1) && (a.component2 == this.component2) && (a.component3 == this.component3) && (a.component4 == this.component4) && (a.component5 == this.component5) && (a.component6 == this.component6) && (a.component7 == this.component7);
	}

	/// <summary>
	///   <para>Provides a hash code to the given instance of this class.</para>
	/// </summary>
	public override int GetHashCode() => ((((((int)(this.component1 * 300d) * 101 + (int)(this.component2 * 300d)) * 101 + (int)(this.component3 * 300d)) * 101 + (int)(this.component4 * 300d)) * 101 + (int)(this.component5 * 300d)) * 101 + (int)(this.component6 * 300d)) * 101 + (int)(this.component7 * 300d);

	/// <summary>
	///   <para>Gets a string representing the current instance.</para>
	/// </summary>
	public override string ToString() => this.Serialize();

	#endregion
}
