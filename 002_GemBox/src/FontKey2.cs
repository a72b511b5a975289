/// <summary>
/// Identifies a font variant by style, weight and stretch, giving value equality, a hash and an
/// ordering that compares stretch first, then style, then weight by their integer members. It
/// converts to and from FontSimulation flags, and ToVector maps the three parts into a weighted
/// vector that IsLeftOf uses for nearest-match tests. Empty is the all-default key that IsEmpty
/// compares against.
/// </summary>
internal readonly struct FontKey2 : System.IEquatable<FontKey2>, System.IComparable<FontKey2>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly FontKey2 Empty;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FontStyle2 style;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FontWeightValue weight;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly FontStretchValue stretch;

	internal FontKey2(FontStyle2 slant, FontWeightValue weight, FontStretchValue stretch)
	{
		style = slant;
		this.weight = weight;
		this.stretch = stretch;
	}

	public FontStyle2 GetStyle()
	{
		return style;
	}

	public FontWeightValue GetWeight()
	{
		return weight;
	}

	public FontStretchValue GetStretch()
	{
		return stretch;
	}

	public bool IsEmpty()
	{
		return Equals(Empty);
	}

	internal FontKey2.Vector32 ToVector()
	{
		return new FontKey2.Vector32(this);
	}

	internal FontSimulation GetSimulation()
	{
		FontSimulation simulation = FontSimulation.None;
		// Bold is simulated when the weight's awpz exceeds 150 and italic when the style's agpf is
		// not zero, and each flag is set independently of the other.
		if (GetWeight().awpz > 150)
		{
			simulation |= FontSimulation.BoldSimulation;
		}
		if (GetStyle().agpf != 0)
		{
			simulation |= FontSimulation.ItalicSimulation;
		}
		return simulation;
	}

	internal static FontKey2 FromSimulation(FontSimulation simulations)
	{
		// Stretch is always Normal here, so FromSimulation(k.GetSimulation()) keeps only the bold
		// and italic information of a key k.
		return new FontKey2(((simulations & FontSimulation.ItalicSimulation) != 0) ? GemBox.Drawing.FontStyles.Italic : GemBox.Drawing.FontStyles.Normal, ((simulations & FontSimulation.BoldSimulation) != 0) ? GemBox.Drawing.FontWeights.Bold : GemBox.Drawing.FontWeights.Normal, GemBox.Drawing.FontStretches.Normal);
	}

	public int CompareTo(FontKey2 obj)
	{
		// Plain integer differences give the sign; e.g. two keys with equal stretch and style
		// whose weights have awpz 400 and 700 compare as -300, so the lighter key sorts first.
		int num = GetStretch().ahev - obj.GetStretch().ahev;
		if (num != 0)
		{
			return num;
		}
		num = GetStyle().agpf - obj.GetStyle().agpf;
		if (num != 0)
		{
			return num;
		}
		return GetWeight().awpz - obj.GetWeight().awpz;
	}

	public bool Equals(FontKey2 other)
	{
		return GetStyle() == other.GetStyle() && GetWeight() == other.GetWeight() && GetStretch() == other.GetStretch();
	}

	public override bool Equals(object other)
	{
		if (other is FontKey2 other2)
		{
			return Equals(other2);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// CombineHash is started from seed 0, and arkm is applied once to its combined result.
		return HashHelper2.arkm(CombineHash(0));
	}

	internal int CombineHash(int A_0)
	{
		// Each step passes the running value through arkl and adds the next component's hash, in
		// the order style, weight, stretch; a caller can pass its own running value as the seed.
		A_0 = HashHelper2.arkl(A_0) + GetStyle().GetHashCode();
		A_0 = HashHelper2.arkl(A_0) + GetWeight().GetHashCode();
		A_0 = HashHelper2.arkl(A_0) + GetStretch().GetHashCode();
		return A_0;
	}

	public override string ToString()
	{
		return string.Format((System.IFormatProvider)null, ResourceStrings.ResolveString(1898193957), GetStyle(), GetWeight(), GetStretch());
	}

	internal readonly struct Vector32 : System.IFormattable, System.IEquatable<FontKey2.Vector32>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly double stretchComponent;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly double styleComponent;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly double weightComponent;

		/// <summary>
		/// Stretch is scaled by 11, style by 7 and weight by 0.05, so one stretch step outweighs
		/// one style step and 100 weight units count as 5; e.g. stretch 5, style 1 and weight 400
		/// give (55, 7, 20).
		/// </summary>
		internal Vector32(FontKey2 tag)
			: this(tag.GetStretch().ahev * 11.0, tag.GetStyle().agpf * 7.0, (double)tag.GetWeight().awpz * 0.05)
		{
		}

		private Vector32(double A_0, double A_1, double A_2)
		{
			stretchComponent = A_0;
			styleComponent = A_1;
			weightComponent = A_2;
		}

		internal double LengthSquared()
		{
			return stretchComponent * stretchComponent + styleComponent * styleComponent + weightComponent * weightComponent;
		}

		/// <summary>
		/// Returns true when this vector matches target A_1 better than A_0: first by the smaller
		/// squared distance to A_1, then by the larger dot product with A_1, then by the larger
		/// stretch, style and weight components in turn; identical vectors return false.
		/// </summary>
		internal bool IsLeftOf(FontKey2.Vector32 A_0, FontKey2.Vector32 A_1)
		{
			// Example: target (55, 0, 20), this (55, 0, 25) and A_0 (55, 0, 10) give 25 - 100 =
			// -75, so this vector is the better match.
			double num = (this - A_1).LengthSquared() - (A_0 - A_1).LengthSquared();
			if (num < 0.0)
			{
				return true;
			}
			if (num > 0.0)
			{
				return false;
			}
			// Reached only when both distances are equal; of two points equally far from the
			// target, the one that projects further along the target's direction wins.
			num = this * A_1 - A_0 * A_1;
			if (num > 0.0)
			{
				return true;
			}
			if (num < 0.0)
			{
				return false;
			}
			num = stretchComponent - A_0.stretchComponent;
			if (num > 0.0)
			{
				return true;
			}
			if (num < 0.0)
			{
				return false;
			}
			num = styleComponent - A_0.styleComponent;
			if (num > 0.0)
			{
				return true;
			}
			if (num < 0.0)
			{
				return false;
			}
			num = weightComponent - A_0.weightComponent;
			if (num > 0.0)
			{
				return true;
			}
			return false;
		}

		public bool Equals(FontKey2.Vector32 other)
		{
			return stretchComponent == other.stretchComponent && styleComponent == other.styleComponent && weightComponent == other.weightComponent;
		}

		public override bool Equals(object other)
		{
			if (other is FontKey2.Vector32 other2)
			{
				return Equals(other2);
			}
			return false;
		}

		/// <summary>
		/// XOR of the three component hashes makes equal vectors hash alike, but vectors whose
		/// component values are swapped also produce the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			double num = stretchComponent;
			int num2 = num.GetHashCode();
			num = styleComponent;
			int num3 = (num2 ^ num.GetHashCode());
			num = weightComponent;
			return num3 ^ num.GetHashCode();
		}

		public override string ToString()
		{
			return FormatValue(null, null);
		}

		private string FormatValue(string A_0, global::System.IFormatProvider A_1)
		{
			// A comma separates the numbers unless the culture's decimal separator starts with a
			// comma, in which case a semicolon is used so the values stay distinguishable; A_0 is
			// appended after each of the first three resource fragments of the format string.
			char c = ',';
			global::System.Globalization.NumberFormatInfo instance = global::System.Globalization.NumberFormatInfo.GetInstance(A_1);
			if (instance.NumberDecimalSeparator.Length > 0 && c == instance.NumberDecimalSeparator[0])
			{
				c = ';';
			}
			return string.Format(A_1, ResourceStrings.ResolveString(1898193935) + A_0 + ResourceStrings.ResolveString(1898193921) + A_0 + ResourceStrings.ResolveString(1898193975) + A_0 + ResourceStrings.ResolveString(1898379879), (object)c, (object)stretchComponent, (object)styleComponent, (object)weightComponent);
		}

		public static FontKey2.Vector32 operator -(FontKey2.Vector32 A_0, FontKey2.Vector32 A_1)
		{
			return new FontKey2.Vector32(A_0.stretchComponent - A_1.stretchComponent, A_0.styleComponent - A_1.styleComponent, A_0.weightComponent - A_1.weightComponent);
		}

		public static double operator *(FontKey2.Vector32 A_0, FontKey2.Vector32 A_1)
		{
			return A_0.stretchComponent * A_1.stretchComponent + A_0.styleComponent * A_1.styleComponent + A_0.weightComponent * A_1.weightComponent;
		}

		public static bool operator ==(FontKey2.Vector32 A_0, FontKey2.Vector32 A_1)
		{
			return A_0.stretchComponent == A_1.stretchComponent && A_0.styleComponent == A_1.styleComponent && A_0.weightComponent == A_1.weightComponent;
		}

		public static bool operator !=(FontKey2.Vector32 A_0, FontKey2.Vector32 A_1)
		{
			// This is the component-by-component negation of ==, so != and == never agree.
			if (A_0.stretchComponent == A_1.stretchComponent && A_0.styleComponent == A_1.styleComponent)
			{
				return A_0.weightComponent != A_1.weightComponent;
			}
			return true;
		}

		string System.IFormattable.ToString(string A_0, global::System.IFormatProvider A_1)
		{
			return FormatValue(A_0, A_1);
		}
	}
}
