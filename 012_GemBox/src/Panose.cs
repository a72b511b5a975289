/*
 * Turns the numeric codes of a FontClassification into a fixed vector of twenty signed bytes, one
 * per attribute enum in suitableProps, and compares such vectors. FromClassification picks a
 * builder by family type; each builder starts from an all -128 vector and fills only the
 * attributes its switch tables cover. Merge fills gaps in one vector from another. Distance scores
 * two vectors using caller weights and per-attribute step sizes computed once when the type is
 * initialized. Copies of the struct share one array, so Merge's in-place writes show through every
 * copy.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal partial struct Panose : IEquatable<Panose> {
	/// <summary>
	/// Holds one sbyte per attribute, in the order of suitableProps; each getter reads a fixed
	/// index of it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly sbyte[] props;
	/// <summary>
	/// Builds a vector of suitableProps.Length entries, all set to cRepl; the builders pass -128 so
	/// that unset attributes read as NoFit.
	/// </summary>
	public Panose(sbyte cRepl) : this(new sbyte[suitableProps.Length]) {
		props.AsSpan().Fill(cRepl);
	}
	/// <summary>
	/// Stores the given array without copying it, so the caller and the new value share the same
	/// storage.
	/// </summary>
	private Panose(sbyte[] props) {
		this.props = props;
	}

	// One enum per attribute, in the order the attributes are stored
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly static Type[] suitableProps = new Type[] {
		typeof(FamilyKind),
		typeof(SerifStyle),
		typeof(ArmStyle),
		typeof(Weight),
		typeof(Width),
		typeof(Contrast),
		typeof(Spacing),
		typeof(XHeight),
		typeof(StrokeVariation),
		typeof(StrokeDirection),
		typeof(Straightness),
		typeof(MidlineShape),
		typeof(Ornamentation),
		typeof(Slant),
		typeof(Alignment),
		typeof(Terminal),
		typeof(Sharpness),
		typeof(TerminalStyle),
		typeof(KerningType),
		typeof(Size2),
	};
	/// <summary>
	/// Step size per attribute, in suitableProps order; Distance indexes it in parallel with props.
	/// It is declared after suitableProps because static fields initialize in textual order, so the
	/// list is ready when GetPlacesMultipliers runs.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly static double[] placesMultipliers = GetPlacesMultipliers(suitableProps);

	/// <summary>
	/// FamilyType values 0 to 5 choose a builder, and any other value falls back to the NoFit
	/// builder. Each builder reads the other classification fields in its own way, so the same
	/// field can feed different attributes in different families.
	/// </summary>
	public static Panose FromClassification(FontClassification classification) {
		Panose panose;
		switch(classification.FamilyType) {
			case 0:
				panose = AnyComponent(classification);
				break;
			case 1:
				panose = NoFitComponent(classification);
				break;
			case 2:
				panose = TextComponent(classification);
				break;
			case 3:
				panose = HandWrittenComponent(classification);
				break;
			case 4:
				panose = DecorativeComponent(classification);
				break;
			case 5:
				panose = SymbolComponent(classification);
				break;
			default:
				panose = NoFitComponent(classification);
				break;
		}
		return panose;
	}
	/// <summary>
	/// Sets only the family to Any; the other nineteen attributes stay NoFit.
	/// </summary>
	private static Panose AnyComponent(FontClassification classification) {
		Panose panose = new Panose(-128);
		panose.SetFamilyKind(FamilyKind.Any);
		return panose;
	}
	/// <summary>
	/// Sets only the family to NoFit, which leaves the whole vector at -128.
	/// </summary>
	private static Panose NoFitComponent(FontClassification classification) {
		Panose panose = new Panose(-128);
		panose.SetFamilyKind(FamilyKind.NoFit);
		return panose;
	}
	/// <summary>
	/// The only builder that fills all twenty attributes. Each classification field sets several
	/// attributes at once through a tuple switch, and a code outside a table yields NoFit for those
	/// attributes.
	/// </summary>
	private static Panose TextComponent(FontClassification classification) {
		Panose panose = new Panose(-128);
		panose.SetFamilyKind(FamilyKind.Text);

		panose.ApplySerifCode(classification.SerifStyle);
		// Weight codes use the shared WeightFromCode table, so 8 gives Bold (4) and 12 or above
		// gives NoFit.
		panose.SetWeight(WeightFromCode(classification.Weight));

		(Width width, Contrast contrast, Spacing spacing) = classification.Proportion switch {
			0 => (Width.Any, Contrast.Any, Spacing.Any),
			1 => (Width.NoFit, Contrast.NoFit, Spacing.NoFit),
			2 => (Width.Normal, Contrast.OldStyle, Spacing.Proportional),
			3 => (Width.Normal, Contrast.Modern, Spacing.Proportional),
			4 => (Width.Normal, Contrast.EvenWidth, Spacing.Proportional),
			5 => (Width.Extended, Contrast.Any, Spacing.Proportional),
			6 => (Width.Condensed, Contrast.Any, Spacing.Proportional),
			7 => (Width.VeryExtended, Contrast.Any, Spacing.Proportional),
			8 => (Width.VeryCondensed, Contrast.Any, Spacing.Proportional),
			9 => (Width.NoFit, Contrast.NoFit, Spacing.Monospaced),
			_ => (Width.NoFit, Contrast.NoFit, Spacing.NoFit),
		};
		// Proportion 9 gives Monospaced spacing with Width and Contrast left at NoFit, while 5 to
		// 8 give Contrast Any, so a later Merge or Distance treats those two cases differently.
		panose.SetWidth(width);
		panose.SetContrast(contrast);
		panose.SetSpacing(spacing);

		// XHeight here comes from the classification's Contrast code through the shared table, so
		// 6 gives Medium (10).
		panose.SetXHeight(XHeightFromCode(classification.Contrast));

		(StrokeVariation variation, StrokeDirection direction) = classification.StrokeVariation switch {
			0 => (StrokeVariation.Any, StrokeDirection.Any),
			1 => (StrokeVariation.NoFit, StrokeDirection.NoFit),
			2 => (StrokeVariation.NoVariation, StrokeDirection.NoFit),
			3 => (StrokeVariation.Gradual, StrokeDirection.Diagnonal),
			4 => (StrokeVariation.Gradual, StrokeDirection.Transitional),
			5 => (StrokeVariation.Gradual, StrokeDirection.Vertical),
			6 => (StrokeVariation.Gradual, StrokeDirection.Horizontal),
			7 => (StrokeVariation.Rapid, StrokeDirection.Vertical),
			8 => (StrokeVariation.Rapid, StrokeDirection.Horizontal),
			9 => (StrokeVariation.Instant, StrokeDirection.Vertical),
			10 => (StrokeVariation.Instant, StrokeDirection.Horizontal),
			_ => (StrokeVariation.NoFit, StrokeDirection.NoFit),
		};
		// Code 2 sets NoVariation with direction NoFit; codes 3 to 10 set both variation and
		// direction.
		panose.SetStrokeVariation(variation);
		panose.SetDirection(direction);

		(Straightness straightness, MidlineShape midline, Ornamentation ornamentation) = classification.ArmStyle switch {
			0 => (Straightness.Any, MidlineShape.Any, Ornamentation.Any),
			1 => (Straightness.NoFit, MidlineShape.NoFit, Ornamentation.NoFit),
			2 => (Straightness.Straight, MidlineShape.Horizontal, Ornamentation.None),
			3 => (Straightness.Straight, MidlineShape.Wedge, Ornamentation.None),
			4 => (Straightness.Straight, MidlineShape.Vertical, Ornamentation.None),
			5 => (Straightness.Straight, MidlineShape.Any, Ornamentation.Single),
			6 => (Straightness.Straight, MidlineShape.Any, Ornamentation.Double),
			7 => (Straightness.NonStraight, MidlineShape.Horizontal, Ornamentation.None),
			8 => (Straightness.NonStraight, MidlineShape.Wedge, Ornamentation.None),
			9 => (Straightness.NonStraight, MidlineShape.Vertical, Ornamentation.None),
			10 => (Straightness.NonStraight, MidlineShape.Any, Ornamentation.Single),
			11 => (Straightness.NonStraight, MidlineShape.Any, Ornamentation.Double),
			_ => (Straightness.NoFit, MidlineShape.NoFit, Ornamentation.NoFit),
		};
		// Codes 5, 6, 10 and 11 leave the midline as Any and use ornamentation instead.
		panose.SetStraightness(straightness);
		panose.SetMidline(midline);
		panose.SetOrnamentation(ornamentation);

		(Slant slant, Alignment alignment, Terminal terminal) = classification.Letterform switch {
			0 => (Slant.Any, Alignment.Any, Terminal.Any),
			1 => (Slant.NoFit, Alignment.NoFit, Terminal.NoFit),
			2 => (Slant.Normal, Alignment.Centered, Terminal.Contact),
			3 => (Slant.Normal, Alignment.Centered, Terminal.Weighted),
			4 => (Slant.Normal, Alignment.Centered, Terminal.Boxed),
			5 => (Slant.Normal, Alignment.Centered, Terminal.Flattened),
			6 => (Slant.Normal, Alignment.Centered, Terminal.Rounded),
			7 => (Slant.Normal, Alignment.OffCenter, Terminal.Any),
			8 => (Slant.Normal, Alignment.Centered, Terminal.Square),
			9 => (Slant.Oblique, Alignment.Centered, Terminal.Contact),
			10 => (Slant.Oblique, Alignment.Centered, Terminal.Weighted),
			11 => (Slant.Oblique, Alignment.Centered, Terminal.Boxed),
			12 => (Slant.Oblique, Alignment.Centered, Terminal.Flattened),
			13 => (Slant.Oblique, Alignment.Centered, Terminal.Rounded),
			14 => (Slant.Oblique, Alignment.OffCenter, Terminal.Any),
			15 => (Slant.Oblique, Alignment.Centered, Terminal.Square),
			_ => (Slant.NoFit, Alignment.NoFit, Terminal.NoFit),
		};
		// Letterform codes 2 to 8 are upright and 9 to 15 oblique in the same order, and codes 7
		// and 14 leave the terminal as Any because they are off-center.
		panose.SetSlant(slant);
		panose.SetAlignment(alignment);
		panose.SetTerminal(terminal);

		(Sharpness sharpness, TerminalStyle terminalStyle) = classification.Midline switch {
			0 => (Sharpness.Any, TerminalStyle.Any),
			1 => (Sharpness.NoFit, TerminalStyle.NoFit),
			2 => (Sharpness.Standard, TerminalStyle.Trimmed),
			3 => (Sharpness.Standard, TerminalStyle.Pointed),
			4 => (Sharpness.Standard, TerminalStyle.Serifed),
			5 => (Sharpness.High, TerminalStyle.Trimmed),
			6 => (Sharpness.High, TerminalStyle.Pointed),
			7 => (Sharpness.High, TerminalStyle.Serifed),
			8 => (Sharpness.Constant, TerminalStyle.Trimmed),
			9 => (Sharpness.Constant, TerminalStyle.Pointed),
			10 => (Sharpness.Constant, TerminalStyle.Serifed),
			11 => (Sharpness.Low, TerminalStyle.Trimmed),
			12 => (Sharpness.Low, TerminalStyle.Pointed),
			13 => (Sharpness.Low, TerminalStyle.Serifed),
			_ => (Sharpness.NoFit, TerminalStyle.NoFit),
		};
		// The Midline code splits into a sharpness in blocks of three (2 to 4 Standard, 5 to 7
		// High, 8 to 10 Constant, 11 to 13 Low) and a terminal style that cycles Trimmed, Pointed,
		// Serifed.
		panose.SetSharpness(sharpness);
		panose.SetTerminalStyle(terminalStyle);

		(KerningType kerning, Size2 size) = classification.XHeight switch {
			0 => (KerningType.Any, Size2.Any),
			1 => (KerningType.NoFit, Size2.NoFit),
			2 => (KerningType.Constant, Size2.Small),
			3 => (KerningType.Constant, Size2.Standard),
			4 => (KerningType.Constant, Size2.Large),
			5 => (KerningType.Ducking, Size2.Small),
			6 => (KerningType.Ducking, Size2.Standard),
			7 => (KerningType.Ducking, Size2.Large),
			_ => (KerningType.NoFit, Size2.NoFit),
		};
		// Kerning and size both come from the classification's XHeight code: 2 to 4 are Constant
		// and 5 to 7 are Ducking, each running Small, Standard, Large.
		panose.SetKerning(kerning);
		panose.SetSize(size);
		return panose;
	}
	/// <summary>
	/// Sets family, weight, spacing, width, x-height, slant and size; serif, contrast, stroke, arm,
	/// terminal and kerning attributes stay NoFit.
	/// </summary>
	private static Panose HandWrittenComponent(FontClassification classification) {
		Panose panose = new Panose(-128);
		panose.SetFamilyKind(FamilyKind.HandWritten);

		panose.SetWeight(WeightFromCode(classification.Weight));
		panose.SetSpacing(SpacingFromCode(classification.Proportion));
		// Here the Contrast code sets width, running from VeryCondensed at 2 to VeryExtended at 6.
		panose.SetWidth(classification.Contrast switch {
			0 => Width.Any,
			1 => Width.NoFit,
			2 => Width.VeryCondensed,
			3 => Width.Condensed,
			4 => Width.Normal,
			5 => Width.Extended,
			6 => Width.VeryExtended,
			_ => Width.NoFit,
		});
		panose.SetXHeight(XHeightFromCode(classification.StrokeVariation));
		// Because 0 and 1 match first and the input is a byte, the ranges read as 2 to 5 Normal, 6
		// to 13 Oblique, and 14 or above NoFit.
		panose.SetSlant(classification.Letterform switch {
			0 => Slant.Any,
			1 => Slant.NoFit,
			<= 5 => Slant.Normal,
			<= 13 => Slant.Oblique,
			_ => Slant.NoFit,
		});
		// Codes 2 and 3 both give Small and 5 and 6 both give Large, so the vector keeps less
		// detail than the code.
		panose.SetSize(classification.XHeight switch {
			0 => Size2.Any,
			1 => Size2.NoFit,
			2 => Size2.Small,
			3 => Size2.Small,
			4 => Size2.Standard,
			5 => Size2.Large,
			6 => Size2.Large,
			_ => Size2.NoFit,
		});
		return panose;
	}
	/// <summary>
	/// Sets family, weight, width, x-height and the serif and arm pair; all other attributes stay
	/// NoFit.
	/// </summary>
	private static Panose DecorativeComponent(FontClassification classification) {
		Panose panose = new Panose(-128);
		panose.SetFamilyKind(FamilyKind.Decorative);

		panose.SetWeight(WeightFromCode(classification.Weight));
		panose.SetWidth(classification.Proportion switch {
			0 => Width.Any,
			1 => Width.NoFit,
			2 => Width.SuperCondensed,
			3 => Width.VeryCondensed,
			4 => Width.Condensed,
			5 => Width.Normal,
			6 => Width.Extended,
			7 => Width.VeryExtended,
			8 => Width.SuperExtended,
			_ => Width.NoFit,
		});
		// Codes 10 to 12 are checked before the shared table, which would give NoFit for them;
		// codes 0 to 9 then map as in the shared table.
		panose.SetXHeight(classification.Contrast switch {
			10 => XHeight.Low,
			11 => XHeight.Medium,
			12 => XHeight.High,
			_ => XHeightFromCode(classification.Contrast),
		});
		// The serif and arm pair comes from the StrokeVariation code here, not from the SerifStyle
		// code the text builder uses.
		panose.ApplySerifCode(classification.StrokeVariation);
		return panose;
	}
	/// <summary>
	/// Only the family and spacing are set, so two symbol vectors can differ only in spacing.
	/// </summary>
	private static Panose SymbolComponent(FontClassification classification) {
		Panose panose = new Panose(-128);
		panose.SetFamilyKind(FamilyKind.Symbol);
		panose.SetSpacing(SpacingFromCode(classification.Proportion));
		return panose;
	}

	/// <summary>
	/// Each branch sets both attributes, so a code fills at most one of serif and arm with a real
	/// style and sets the other to NoFit (or both to Any for 0). For example, 7 gives arm Thin (-4)
	/// with serif NoFit, and 13 gives serif Perpendicular (3) with arm NoFit.
	/// </summary>
	private void ApplySerifCode(byte code) {
		switch(code) {
			case 0:
				SetSerifStyle(SerifStyle.Any);
				SetArmStyle(ArmStyle.Any);
				break;
			case 1:
				SetSerifStyle(SerifStyle.NoFit);
				SetArmStyle(ArmStyle.NoFit);
				break;
			default:
				// Codes 2 to 10 name arm styles; the range test keeps the inner switch within its
				// listed cases.
				if(code < 11) {
					SetSerifStyle(SerifStyle.NoFit);
					SetArmStyle(code switch {
						2 => ArmStyle.Cove,
						3 => ArmStyle.ObtuseCove,
						4 => ArmStyle.SquareCove,
						5 => ArmStyle.ObtuseSquareCove,
						6 => ArmStyle.Square,
						7 => ArmStyle.Thin,
						8 => ArmStyle.Oval,
						9 => ArmStyle.Exaggerated,
						10 => ArmStyle.Triangle,
						_ => throw new NotSupportedException(),
					});
				} else if(code <= 15) {
					// Codes 11 to 15 name serif styles, in the order Normal, Obtuse,
					// Perpendicular, Flared, Rounded.
					SetSerifStyle(code switch {
						11 => SerifStyle.Normal,
						12 => SerifStyle.Obtuse,
						13 => SerifStyle.Perpendicular,
						14 => SerifStyle.Flared,
						15 => SerifStyle.Rounded,
						_ => throw new NotSupportedException(),
					});
					SetArmStyle(ArmStyle.NoFit);
				} else {
					SetSerifStyle(SerifStyle.NoFit);
					SetArmStyle(ArmStyle.NoFit);
				}
				break;
		}
	}
	/// <summary>
	/// Codes 2 to 11 run from VeryLight to ExtraBlack; 0 is Any, and 1 or anything above 11 is
	/// NoFit.
	/// </summary>
	private static Weight WeightFromCode(byte code) {
		return code switch {
			0 => Weight.Any,
			1 => Weight.NoFit,
			2 => Weight.VeryLight,
			3 => Weight.Light,
			4 => Weight.Thin,
			5 => Weight.Book,
			6 => Weight.Medium,
			7 => Weight.Demi,
			8 => Weight.Bold,
			9 => Weight.Heavy,
			10 => Weight.Black,
			11 => Weight.ExtraBlack,
			_ => Weight.NoFit,
		};
	}
	/// <summary>
	/// Codes 2 to 9 run from None (0) to VeryHigh (28); 0 is Any, and 1 or 10 and above is NoFit.
	/// </summary>
	private static XHeight XHeightFromCode(byte code) {
		return code switch {
			0 => XHeight.Any,
			1 => XHeight.NoFit,
			2 => XHeight.None,
			3 => XHeight.VeryLow,
			4 => XHeight.Low,
			5 => XHeight.MediumLow,
			6 => XHeight.Medium,
			7 => XHeight.MediumHigh,
			8 => XHeight.High,
			9 => XHeight.VeryHigh,
			_ => XHeight.NoFit,
		};
	}
	/// <summary>
	/// Only codes 2 and 3 name a real spacing; 0 is Any, and everything else is NoFit.
	/// </summary>
	private static Spacing SpacingFromCode(byte code) {
		return code switch {
			0 => Spacing.Any,
			1 => Spacing.NoFit,
			2 => Spacing.Proportional,
			3 => Spacing.Monospaced,
			_ => Spacing.NoFit,
		};
	}

	/// <summary>
	/// Each getter casts the stored sbyte back to its enum without checking it, so a value set
	/// through the constructor may have no named member.
	/// </summary>
	public FamilyKind GetFamilyKind() {
		return (FamilyKind)props[0];
	}
	public SerifStyle GetSerifStyle() {
		return (SerifStyle)props[1];
	}
	public ArmStyle GetArmStyle() {
		return (ArmStyle)props[2];
	}
	public Weight GetWeight() {
		return (Weight)props[3];
	}
	public Width GetWidth() {
		return (Width)props[4];
	}
	public Contrast GetContrast() {
		return (Contrast)props[5];
	}
	public Spacing GetSpacing() {
		return (Spacing)props[6];
	}
	public XHeight GetXHeight() {
		return (XHeight)props[7];
	}
	public StrokeVariation GetStrokeVariation() {
		return (StrokeVariation)props[8];
	}
	public StrokeDirection GetDirection() {
		return (StrokeDirection)props[9];
	}
	public Straightness GetStraightness() {
		return (Straightness)props[10];
	}
	public MidlineShape GetMidline() {
		return (MidlineShape)props[11];
	}
	public Ornamentation GetOrnamentation() {
		return (Ornamentation)props[12];
	}
	public Slant GetSlant() {
		return (Slant)props[13];
	}
	public Alignment GetAlignment() {
		return (Alignment)props[14];
	}
	public Terminal GetTerminal() {
		return (Terminal)props[15];
	}
	public Sharpness GetSharpness() {
		return (Sharpness)props[16];
	}
	public TerminalStyle GetTerminalStyle() {
		return (TerminalStyle)props[17];
	}
	public KerningType GetKerning() {
		return (KerningType)props[18];
	}
	public Size2 GetSize() {
		return (Size2)props[19];
	}

	// -128 is NoFit, 64 is Any, 0 is the neutral value of every attribute
	public Panose Merge(Panose other) {
		// Writes into this vector's own array, so every copy sharing it sees the result. Priority
		// runs NoFit, then Any, then 0, then any other value: -128 takes whatever other holds; 64
		// takes anything but -128; 0 takes anything but -128 and 64; any other value is kept. For
		// example, Weight 0 merged with 4 becomes 4, while 4 merged with 0 stays 4.
		for(int i = 0; i < props.Length; i++) {
			ref sbyte value = ref props[i];
			sbyte otherValue = other.props[i];
			if(value == -128) {
				value = otherValue;
			} else if(value == 64 && otherValue != -128) {
				value = otherValue;
			} else if(value == 0 && otherValue != -128 && otherValue != 64) {
				value = otherValue;
			}
		}
		return this;
	}

	/// <summary>
	/// Sums weights[i] times the squared difference for the first weights.Length attributes, so
	/// passing fewer weights ignores the later attributes. The weights span must not be longer than
	/// twenty entries, or the array reads throw IndexOutOfRangeException.
	/// </summary>
	public static double Distance(Panose first, Panose second, ReadOnlySpan<double> weights) {
		double distance = 0d;
		for(int i = 0; i < weights.Length; i++) {
			sbyte x = first.props[i];
			sbyte y = second.props[i];
			double difference;
			// NoFit on either side costs a full 1, which is more than any concrete difference can
			// reach, because the largest is (max - min) / (max - min + 1).
			if(x == -128 || y == -128) {
				difference = 1d;
			} else if(x == 64 || y == 64) {
				// Any on either side costs half a step. For Weight the step is 1/23, so this gives
				// 1/46.
				difference = placesMultipliers[i] / 2d;
			} else {
				// For example, Weight Bold (4) against Book (0) gives 4 * 1/23 ≈ 0.174, which
				// squares to about 0.030 before weighting.
				difference = Math.Abs(y - x) * placesMultipliers[i];
			}
			// Squaring makes the sum grow faster for larger gaps than for several small ones.
			distance += weights[i] * difference * difference;
		}
		return distance;
	}

	/// <summary>
	/// Reads the leftover props.Length % 4 bytes first, then packs each following group of four
	/// bytes into an int, mixes it into the running hash and completes it at the end. With twenty
	/// attributes the remainder is 0, so the hash starts at 0 and takes five full groups.
	/// </summary>
	public override int GetHashCode() {
		int index = props.Length % 4;
		int hash;
		switch(index) {
			case 1:
				hash = props[0];
				break;
			case 2:
				hash = (byte)props[1] << 8 | (byte)props[0];
				break;
			case 3:
				hash = (byte)props[2] << 16 | (byte)props[1] << 8 | (byte)props[0];
				break;
			default:
				hash = 0;
				break;
		}
		// Starting at the remainder index makes the groups end exactly at the last byte, so index
		// + 3 stays in range.
		for(; index < props.Length; index += 4) {
			hash = HashCombiner.Mix(hash) + ((byte)props[index + 3] << 24 | (byte)props[index + 2] << 16 | (byte)props[index + 1] << 8 | (byte)props[index]);
		}
		return HashCombiner.Complete(hash);
	}
	/// <summary>
	/// Compares element by element, walking this vector's length against other's array, so both
	/// must have the same length. Two values sharing one array are always equal.
	/// </summary>
	public bool Equals(Panose other) {
		for(int i = 0; i < props.Length; i++) {
			if(props[i] != other.props[i]) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Boxed non-Panose objects and null fail the type test and give false.
	/// </summary>
	public override bool Equals([NotNullWhen(true)] object obj) {
		if(obj is Panose other) {
			return Equals(other);
		}
		return false;
	}

	/// <summary>
	/// Joins one entry per attribute, in index order, with a separator and a closing string taken
	/// from StringResources. Each entry's index must match its getter, because FormatEntry also
	/// prints the raw byte at that index.
	/// </summary>
	public override string ToString() {
		string separator = StringResources.GetString(1104253788);
		return FormatEntry(1104253732, GetFamilyKind(), 0) + separator +
			FormatEntry(1104253766, GetSerifStyle(), 1) + separator +
			FormatEntry(1104253818, GetArmStyle(), 2) + separator +
			FormatEntry(1104253074, GetWeight(), 3) + separator +
			FormatEntry(1104253070, GetWidth(), 4) + separator +
			FormatEntry(1104253114, GetContrast(), 5) + separator +
			FormatEntry(1104253138, GetSpacing(), 6) + separator +
			FormatEntry(1104253129, GetXHeight(), 7) + separator +
			FormatEntry(1104253159, GetStrokeVariation(), 8) + separator +
			FormatEntry(1104252929, GetDirection(), 9) + separator +
			FormatEntry(1104252962, GetStraightness(), 10) + separator +
			FormatEntry(1104253004, GetMidline(), 11) + separator +
			FormatEntry(1104253037, GetOrnamentation(), 12) + separator +
			FormatEntry(1104253318, GetSlant(), 13) + separator +
			FormatEntry(1104253349, GetAlignment(), 14) + separator +
			FormatEntry(1104253403, GetTerminal(), 15) + separator +
			FormatEntry(1104253434, GetSharpness(), 16) + separator +
			FormatEntry(1104253208, GetTerminalStyle(), 17) + separator +
			FormatEntry(1104253246, GetKerning(), 18) + separator +
			FormatEntry(1104253249, GetSize(), 19) + StringResources.GetString(1104334907);
	}
	/// <summary>
	/// Prints the resource-supplied name, the enum value as text and the raw sbyte at index. An
	/// unnamed value prints as its number in both places.
	/// </summary>
	private string FormatEntry<TEnum>(int nameId, TEnum value, int index) where TEnum : Enum {
		return $"{StringResources.GetString(nameId)}{StringResources.GetString(1104353307)}{value}{StringResources.GetString(1104380155)}{props[index]}";
	}

	// The step of one unit of each attribute, relative to the range of its enum
	private static double[] GetPlacesMultipliers(ReadOnlySpan<Type> types) {
		// Runs once at type initialization; any exception here surfaces as a
		// TypeInitializationException on the first use of Panose.
		double[] multipliers = new double[types.Length];
		for(int i = 0; i < types.Length; i++) {
			Type type = types[i];
			if(!type.IsEnum) {
				throw new InvalidOperationException();
			}
			// Every member of each enum is checked, including NoFit and Any; these two are set
			// aside so that only concrete values fix the range.
			Array values = Enum.GetValues(type);
			int min = int.MaxValue;
			int max = int.MinValue;
			bool hasNoFit = false;
			bool hasAny = false;
			bool hasZero = false;
			for(int j = 0; j < values.Length; j++) {
				int value = Convert.ToInt32(values.GetValue(j));
				// Values -128 and 64 are recorded but excluded from min and max.
				if(value == -128) {
					hasNoFit = true;
					continue;
				}
				if(value == 64) {
					hasAny = true;
					continue;
				}
				if(value == 0) {
					hasZero = true;
				}
				if(value < min) {
					min = value;
				}
				if(value > max) {
					max = value;
				}
			}
			// Each attribute enum must define -128, 64 and 0, because Merge and Distance rely on
			// those three values.
			if(!hasNoFit || !hasAny || !hasZero) {
				throw new InvalidOperationException();
			}
			if(max <= min) {
				throw new InvalidOperationException();
			}
			// The step counts the ends inclusively. For Weight, min -9 and max 13 give 1 / 23; for
			// XHeight, 0 to 28 gives 1 / 29.
			multipliers[i] = 1d / (max - min + 1);
		}
		return multipliers;
	}
	/// <summary>
	/// Returns its argument unchanged, typed as TEnum.
	/// </summary>
	private static TEnum AsEnum<TEnum>(TEnum value) where TEnum : Enum {
		return value;
	}

	/// <summary>
	/// All attribute enums share the sbyte scale: -128 for NoFit, 64 for Any and 0 as the neutral
	/// value. The gaps between the other members are the distances Distance measures.
	/// </summary>
	public enum KerningType : sbyte {
		NoFit = -128,
		Constant = 0,
		Ducking = 1,
		Any = 64,
	}
	public enum Straightness : sbyte {
		NoFit = -128,
		Straight = 0,
		NonStraight = 1,
		Any = 64,
	}
	public enum Slant : sbyte {
		NoFit = -128,
		Normal = 0,
		Oblique = 1,
		Any = 64,
	}
	public enum Sharpness : sbyte {
		NoFit = -128,
		/// <summary>
		/// Values -2 and 1 have no member here, so the range -3 to 2 gives a step of 1/6.
		/// </summary>
		Constant = -3,
		Low = -1,
		Standard = 0,
		High = 2,
		Any = 64,
	}
	public enum ArmStyle : sbyte {
		NoFit = -128,
		Exaggerated = -39,
		Oval = -19,
		Triangle = -9,
		Thin = -4,
		ObtuseCove = -1,
		Cove = 0,
		SquareCove = 2,
		ObtuseSquareCove = 3,
		Square = 5,
		Any = 64,
	}
	public enum Contrast : sbyte {
		NoFit = -128,
		OldStyle = -1,
		Modern = 0,
		EvenWidth = 2,
		Any = 64,
	}
	public enum Spacing : sbyte {
		NoFit = -128,
		Proportional = 0,
		Monospaced = 1,
		Any = 64,
	}
	public enum MidlineShape : sbyte {
		NoFit = -128,
		Horizontal = -1,
		Wedge = 0,
		Vertical = 2,
		Any = 64,
	}
	public enum Terminal : sbyte {
		NoFit = -128,
		Contact = -5,
		Weighted = -3,
		Boxed = -1,
		Flattened = 0,
		Rounded = 2,
		Square = 4,
		Any = 64,
	}
	/// <summary>
	/// The gaps between members widen toward both ends, so SuperCondensed (-6) and SuperExtended
	/// (9) lie farther from Normal than their neighbours; the step is 1/16.
	/// </summary>
	public enum Width : sbyte {
		NoFit = -128,
		SuperCondensed = -6,
		VeryCondensed = -3,
		Condensed = -1,
		Normal = 0,
		Extended = 2,
		VeryExtended = 5,
		SuperExtended = 9,
		Any = 64,
	}
	public enum Alignment : sbyte {
		NoFit = -128,
		Centered = 0,
		OffCenter = 1,
		Any = 64,
	}
	public enum StrokeDirection : sbyte {
		NoFit = -128,
		Vertical = -2,
		Diagnonal = 0,
		Transitional = 1,
		Horizontal = 3,
		Any = 64,
	}
	public enum TerminalStyle : sbyte {
		NoFit = -128,
		Pointed = -1,
		Trimmed = 0,
		Serifed = 2,
		Any = 64,
	}
	public enum FamilyKind : sbyte {
		NoFit = -128,
		Decorative = -5,
		HandWritten = -2,
		Text = 0,
		Symbol = 1,
		Any = 64,
	}
	/// <summary>
	/// The range -9 to 13 gives Weight a step of 1/23, and Black (9) is 1 unit from Bold (4) only
	/// through intermediate values that have no member.
	/// </summary>
	public enum Weight : sbyte {
		NoFit = -128,
		VeryLight = -9,
		Light = -5,
		Thin = -2,
		Book = 0,
		Medium = 1,
		Demi = 3,
		Bold = 4,
		Heavy = 6,
		Black = 9,
		ExtraBlack = 13,
		Any = 64,
	}
	public enum SerifStyle : sbyte {
		NoFit = -128,
		Rounded = -9,
		Flared = -4,
		Normal = 0,
		Obtuse = 1,
		Perpendicular = 3,
		Any = 64,
	}
	/// <summary>
	/// XHeight is the only enum whose concrete values are all 0 or above, so None (0) is both the
	/// neutral value and the minimum.
	/// </summary>
	public enum XHeight : sbyte {
		NoFit = -128,
		None = 0,
		VeryLow = 1,
		Low = 3,
		MediumLow = 6,
		Medium = 10,
		MediumHigh = 15,
		High = 21,
		VeryHigh = 28,
		Any = 64,
	}
	public enum Ornamentation : sbyte {
		NoFit = -128,
		Single = -1,
		None = 0,
		Double = 2,
		Any = 64,
	}
	public enum StrokeVariation : sbyte {
		NoFit = -128,
		NoVariation = 0,
		Gradual = 1,
		Rapid = 3,
		Instant = 6,
		Any = 64,
	}
	public enum Size2 : sbyte {
		NoFit = -128,
		Small = -2,
		Standard = 0,
		Large = 1,
		Any = 64,
	}
}
