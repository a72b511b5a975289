/*
 * Gathers several unrelated internal helpers for binary records, stroke settings, rendering
 * transforms, lazy bounds and table-of-contents switches. Records fix their type code through
 * static validators, and their Create factories stamp that code and set default field values. The
 * stroke settings class is immutable, and its flag bits decide both which fields Save writes and
 * which amounts GetVersion adds up, so the two must stay in step. The types share no mutable
 * state; each is filled by its constructor or factory and read through getters afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Document;

/// <summary>
/// Record with a title and a text, whose record type must equal 5 per RecordTypeValidator; the base
/// checks the type through the validator passed to it.
/// </summary>
internal sealed class TextRecord2 : RecordBase<TextRecord2> {
	private string title;
	private string text;
	
	public TextRecord2()
		: base(RecordTypeValidator) {
	}
	
	private static readonly Validator<ushort>.EqualityValidator RecordTypeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 5);
	private static readonly Validator<uint>.LessThanOrEqualValidator SizeValidator = new Validator<uint>.LessThanOrEqualValidator(ResourceStrings.GetString(-1864748925), 2000u);
	private static readonly Validator<ushort>.EqualityValidator FlagsValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864748925), 64);
	private static readonly Validator<uint>.DescribedValidator ReservedValidator = new Validator<uint>.DescribedValidator(ResourceStrings.GetString(-1864748863));
	
	public string GetTitle() {
		return title;
	}
	
	public void SetTitle(string a) {
		title = a;
	}
	
	public string GetText() {
		return text;
	}
	
	public void SetText(string a) {
		text = a;
	}
	
	/// <summary>
	/// Field order is the write layout: the title with a null encoding, then the fixed value held
	/// by FlagsValidator (64), then the text in UTF-16. Moving a line changes the output.
	/// </summary>
	protected override void WriteFields(PaddedStringWriter a) {
		a.WritePaddedString(GetTitle(), null, true, false, 1);
		a.Write(FlagsValidator.GetValue());
		a.WritePaddedString(GetText(), Encoding.Unicode, true, false, 1);
	}
	
	/// <summary>
	/// Factory for a fresh record: it stamps type 5 and empty strings so WriteFields never receives
	/// null from the getters.
	/// </summary>
	public static TextRecord2 Create() {
		TextRecord2 a = new TextRecord2();
		a.SetRecordType(RecordTypeValidator.GetValue());
		a.SetTitle(string.Empty);
		a.SetText(string.Empty);
		return a;
	}
	
	/// <summary>
	/// Copies only the record type, title and text; the other state of a new instance comes from
	/// the parameterless constructor.
	/// </summary>
	public override TextRecord2 Clone() {
		TextRecord2 a = new TextRecord2();
		a.SetRecordType(GetRecordType());
		a.SetTitle(GetTitle());
		a.SetText(GetText());
		return a;
	}
}

/// <summary>
/// Immutable stroke description; all fields are readonly and set once by a constructor, so a Clone
/// gives an equal object, not a changed one.
/// </summary>
internal sealed class StrokeSettings2 : IStreamSerializable, IEquatable<StrokeSettings2> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LineFlags flags;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AffineTransform transform;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CapStyle startCap;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CapStyle endCap;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly JoinStyle2 join;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float miterLimit;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LineStyleValue lineStyle;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DashCapStyle dashCap;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float dashOffset;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DashStyle2 dash;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FrameAlignment nonCenter;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CompoundStyle compound;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CustomCap startCustom;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CustomEndCapValue endCustom;
	
	public StrokeSettings2(LineFlags a, AffineTransform b, CapStyle c, CapStyle d, JoinStyle2 e, float f, LineStyleValue g, DashCapStyle h, float i, DashStyle2 j, FrameAlignment k, CompoundStyle l, CustomCap m, CustomEndCapValue n)
		: base() {
		flags = a;
		transform = b;
		startCap = c;
		endCap = d;
		join = e;
		miterLimit = f;
		lineStyle = g;
		dashCap = h;
		dashOffset = i;
		dash = j;
		nonCenter = k;
		compound = l;
		startCustom = m;
		endCustom = n;
	}
	
	/// <summary>
	/// Copy constructor used by Clone; it assigns each field as it stands, so the result compares
	/// equal to the source.
	/// </summary>
	protected StrokeSettings2(StrokeSettings2 a)
		: base() {
		flags = a.flags;
		transform = a.transform;
		startCap = a.startCap;
		endCap = a.endCap;
		join = a.join;
		miterLimit = a.miterLimit;
		lineStyle = a.lineStyle;
		dashCap = a.dashCap;
		dashOffset = a.dashOffset;
		dash = a.dash;
		nonCenter = a.nonCenter;
		compound = a.compound;
		startCustom = a.startCustom;
		endCustom = a.endCustom;
	}
	
	/// <summary>
	/// Fed into Equals and GetHashCode so that two instances only match when this value is the same
	/// for both.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected Type RuntimeType {
		get {
			return typeof(StrokeSettings2);
		}
	}
	[SpecialName]
	public uint GetVersion() {
		uint a = 0;
		if ((GetFlags() & LineFlags.Transform) != 0) {
			a += 24;
		}
		if ((GetFlags() & LineFlags.StartCap) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.EndCap) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.Join) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.MiterLimit) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.LineStyle) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.DashedLineCap) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.DashedLineOffset) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.DashedLine) != 0) {
			a += GetDash()?.GetVersion() ?? 0;
		}
		if ((GetFlags() & LineFlags.NonCenter) != 0) {
			a += 4;
		}
		if ((GetFlags() & LineFlags.CompoundLine) != 0) {
			a += GetCompound()?.GetVersion() ?? 0;
		}
		if ((GetFlags() & LineFlags.CustomStartCap) != 0) {
			a += GetStartCustom()?.GetVersion() ?? 0;
		}
		if ((GetFlags() & LineFlags.CustomEndCap) != 0) {
			a += GetEndCustom()?.GetVersion() ?? 0;
		}
		return a;
	}
	
	public LineFlags GetFlags() {
		return flags;
	}
	
	public AffineTransform GetTransform() {
		return transform;
	}
	
	public CapStyle GetStartCap() {
		return startCap;
	}
	
	public CapStyle GetEndCap() {
		return endCap;
	}
	
	public JoinStyle2 GetJoin() {
		return join;
	}
	
	public float GetMiterLimit() {
		return miterLimit;
	}
	
	public LineStyleValue GetLineStyle() {
		return lineStyle;
	}
	
	public DashCapStyle GetDashCap() {
		return dashCap;
	}
	
	public float GetDashOffset() {
		return dashOffset;
	}
	
	public DashStyle2 GetDash() {
		return dash;
	}
	
	public FrameAlignment GetNonCenter() {
		return nonCenter;
	}
	
	public CompoundStyle GetCompound() {
		return compound;
	}
	
	public CustomCap GetStartCustom() {
		return startCustom;
	}
	
	public CustomEndCapValue GetEndCustom() {
		return endCustom;
	}
	
	public void Accept(NodeVisitor2 a) {
	}
	
	/// <summary>
	/// Writes only the parts whose flag is set, with no marker in between. The order of these
	/// checks is the stream layout. A flagged but null dash, compound or custom cap writes nothing,
	/// and GetVersion adds 0 for it too.
	/// </summary>
	public void Save(Stream a) {
		if ((GetFlags() & LineFlags.Transform) != 0) {
			GetTransform().WriteTo(a);
		}
		if ((GetFlags() & LineFlags.StartCap) != 0) {
			StreamExtensions6.WriteEnum<CapStyle>(a, GetStartCap());
		}
		if ((GetFlags() & LineFlags.EndCap) != 0) {
			StreamExtensions6.WriteEnum<CapStyle>(a, GetEndCap());
		}
		if ((GetFlags() & LineFlags.Join) != 0) {
			StreamExtensions6.WriteEnum<JoinStyle2>(a, GetJoin());
		}
		if ((GetFlags() & LineFlags.MiterLimit) != 0) {
			StreamExtensions6.WriteSingle(a, GetMiterLimit());
		}
		if ((GetFlags() & LineFlags.LineStyle) != 0) {
			StreamExtensions6.WriteEnum<LineStyleValue>(a, GetLineStyle());
		}
		if ((GetFlags() & LineFlags.DashedLineCap) != 0) {
			StreamExtensions6.WriteEnum<DashCapStyle>(a, GetDashCap());
		}
		if ((GetFlags() & LineFlags.DashedLineOffset) != 0) {
			StreamExtensions6.WriteSingle(a, GetDashOffset());
		}
		if ((GetFlags() & LineFlags.DashedLine) != 0) {
			GetDash()?.Save(a);
		}
		if ((GetFlags() & LineFlags.NonCenter) != 0) {
			StreamExtensions6.WriteEnum<FrameAlignment>(a, GetNonCenter());
		}
		if ((GetFlags() & LineFlags.CompoundLine) != 0) {
			GetCompound()?.Save(a);
		}
		if ((GetFlags() & LineFlags.CustomStartCap) != 0) {
			GetStartCustom()?.Save(a);
		}
		if ((GetFlags() & LineFlags.CustomEndCap) != 0) {
			GetEndCustom()?.Save(a);
		}
	}
	/// <summary>
	/// Builds text in the form of a type name followed by braces around the member list. The space
	/// is appended only because PrintMembers reports that it wrote something, which it always does.
	/// </summary>
	public override string ToString() {
		StringBuilder a = new StringBuilder(ResourceStrings.GetString(-1865248892));
		a.Append(ResourceStrings.GetString(-1865244562));
		if (PrintMembers(a)) {
			a.Append(' ');
		}
		a.Append('}');
		return a.ToString();
	}
	
	protected bool PrintMembers(StringBuilder a) {
		// Throws InsufficientExecutionStackException when the stack is close to full, since
		// appending nested objects below calls their ToString and can recurse deeply.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		a.Append(ResourceStrings.GetString(-1865250469));
		a.Append(GetVersion().ToString());
		a.Append(ResourceStrings.GetString(-1865248776));
		a.Append(GetFlags().ToString());
		a.Append(ResourceStrings.GetString(-1865248816));
		a.Append(GetTransform());
		a.Append(ResourceStrings.GetString(-1865249227));
		a.Append(GetStartCap().ToString());
		a.Append(ResourceStrings.GetString(-1865249247));
		a.Append(GetEndCap().ToString());
		a.Append(ResourceStrings.GetString(-1865249249));
		a.Append(GetJoin().ToString());
		a.Append(ResourceStrings.GetString(-1865249265));
		a.Append(GetMiterLimit().ToString());
		a.Append(ResourceStrings.GetString(-1865249159));
		a.Append(GetLineStyle().ToString());
		a.Append(ResourceStrings.GetString(-1865249196));
		a.Append(GetDashCap().ToString());
		a.Append(ResourceStrings.GetString(-1865249097));
		a.Append(GetDashOffset().ToString());
		a.Append(ResourceStrings.GetString(-1865249119));
		// The cast to object picks the Append(object) overload, so a null nested value appends
		// nothing instead of failing.
		a.Append((object)GetDash());
		a.Append(ResourceStrings.GetString(-1865249145));
		a.Append(GetNonCenter().ToString());
		a.Append(ResourceStrings.GetString(-1865249025));
		a.Append((object)GetCompound());
		a.Append(ResourceStrings.GetString(-1865249069));
		a.Append((object)GetStartCustom());
		a.Append(ResourceStrings.GetString(-1865249483));
		a.Append((object)GetEndCustom());
		return true;
	}
	
	public static bool operator !=(StrokeSettings2 a, StrokeSettings2 b) {
		return !(a == b);
	}
	
	/// <summary>
	/// Reference check first, so two nulls are equal and a null never gets Equals called on it; a
	/// non-null left side leaves null handling to Equals.
	/// </summary>
	public static bool operator ==(StrokeSettings2 a, StrokeSettings2 b) {
		return object.ReferenceEquals(a, b) || (object)a != null && a.Equals(b);
	}
	
	public override int GetHashCode() {
		// Starts from RuntimeType and folds in each field that Equals compares, multiplying by
		// -1521134295 at every step, so equal objects hash alike. Overflow just wraps, because the
		// default context is unchecked.
		return (((((((((((((EqualityComparer<Type>.Default.GetHashCode(RuntimeType) * -1521134295 + EqualityComparer<LineFlags>.Default.GetHashCode(flags)) * -1521134295 + EqualityComparer<AffineTransform>.Default.GetHashCode(transform)) * -1521134295 + EqualityComparer<CapStyle>.Default.GetHashCode(startCap)) * -1521134295 + EqualityComparer<CapStyle>.Default.GetHashCode(endCap)) * -1521134295 + EqualityComparer<JoinStyle2>.Default.GetHashCode(join)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(miterLimit)) * -1521134295 + EqualityComparer<LineStyleValue>.Default.GetHashCode(lineStyle)) * -1521134295 + EqualityComparer<DashCapStyle>.Default.GetHashCode(dashCap)) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(dashOffset)) * -1521134295 + EqualityComparer<DashStyle2>.Default.GetHashCode(dash)) * -1521134295 + EqualityComparer<FrameAlignment>.Default.GetHashCode(nonCenter)) * -1521134295 + EqualityComparer<CompoundStyle>.Default.GetHashCode(compound)) * -1521134295 + EqualityComparer<CustomCap>.Default.GetHashCode(startCustom)) * -1521134295 + EqualityComparer<CustomEndCapValue>.Default.GetHashCode(endCustom);
	}
	
	public override bool Equals(object a) {
		return Equals(a as StrokeSettings2);
	}
	
	public bool Equals(StrokeSettings2 a) {
		// Compares every field with its default comparer. For the float fields this follows
		// float.Equals, so two NaN miter limits count as equal.
		return object.ReferenceEquals(this, a) || (object)a != null && RuntimeType == a.RuntimeType && EqualityComparer<LineFlags>.Default.Equals(flags, a.flags) && EqualityComparer<AffineTransform>.Default.Equals(transform, a.transform) && EqualityComparer<CapStyle>.Default.Equals(startCap, a.startCap) && EqualityComparer<CapStyle>.Default.Equals(endCap, a.endCap) && EqualityComparer<JoinStyle2>.Default.Equals(join, a.join) && EqualityComparer<float>.Default.Equals(miterLimit, a.miterLimit) && EqualityComparer<LineStyleValue>.Default.Equals(lineStyle, a.lineStyle) && EqualityComparer<DashCapStyle>.Default.Equals(dashCap, a.dashCap) && EqualityComparer<float>.Default.Equals(dashOffset, a.dashOffset) && EqualityComparer<DashStyle2>.Default.Equals(dash, a.dash) && EqualityComparer<FrameAlignment>.Default.Equals(nonCenter, a.nonCenter) && EqualityComparer<CompoundStyle>.Default.Equals(compound, a.compound) && EqualityComparer<CustomCap>.Default.Equals(startCustom, a.startCustom) && EqualityComparer<CustomEndCapValue>.Default.Equals(endCustom, a.endCustom);
	}
	
	public StrokeSettings2 Clone() {
		return new StrokeSettings2(this);
	}
	
	/// <summary>
	/// Hands out the fourteen values in constructor parameter order, so a tuple deconstruction can
	/// feed them straight back into the public constructor.
	/// </summary>
	public void Deconstruct(out LineFlags a, out AffineTransform b, out CapStyle c, out CapStyle d, out JoinStyle2 e, out float f, out LineStyleValue g, out DashCapStyle h, out float i, out DashStyle2 j, out FrameAlignment k, out CompoundStyle l, out CustomCap m, out CustomEndCapValue n) {
		a = GetFlags();
		b = GetTransform();
		c = GetStartCap();
		d = GetEndCap();
		e = GetJoin();
		f = GetMiterLimit();
		g = GetLineStyle();
		h = GetDashCap();
		i = GetDashOffset();
		j = GetDash();
		k = GetNonCenter();
		l = GetCompound();
		m = GetStartCustom();
		n = GetEndCustom();
	}
}

/// <summary>
/// Record carrying one unsigned 32-bit value; type must be 30 and the size value 4, matching the
/// single UInt32 that is read and written.
/// </summary>
internal sealed class ValueRecord2 : ValueBase<ValueRecord2> {
	private uint value;
	
	public ValueRecord2()
		: base(RecordTypeValidator, SizeValidator) {
	}
	
	private static readonly Validator<ushort>.EqualityValidator RecordTypeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 30);
	private static readonly Validator<uint>.EqualityValidator SizeValidator = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864922898), 4u);
	
	public uint GetValue() {
		return value;
	}
	
	public void SetValue(uint a) {
		value = a;
	}
	
	/// <summary>
	/// Stamps type 30 and size 4 from the validators so a new record already passes both checks,
	/// and starts the value at 0.
	/// </summary>
	public static ValueRecord2 Create() {
		ValueRecord2 a = new ValueRecord2();
		a.SetRecordType(RecordTypeValidator.GetValue());
		a.SetVersion(SizeValidator.GetValue());
		a.SetValue(0);
		return a;
	}
	
	public override ValueRecord2 Clone() {
		ValueRecord2 a = new ValueRecord2();
		a.SetRecordType(GetRecordType());
		a.SetVersion(GetVersion());
		a.SetValue(GetValue());
		return a;
	}
	
	/// <summary>
	/// Reads exactly four bytes; ReadFields and WriteFields must keep the same single field.
	/// </summary>
	protected override void ReadFields(BinaryDataReader a) {
		SetValue(a.ReadUInt32());
	}
	
	protected override void WriteFields(PaddedStringWriter a) {
		a.Write(GetValue());
	}
}

/// <summary>
/// Brush-like processor that stores a rotation angle and hands image work to a TileRotator.
/// </summary>
internal sealed class RotationBrush : TransformProcessor {
	private readonly float rotation;
	
	/// <summary>
	/// Uses the brush from BrushDefaults when none is given.
	/// </summary>
	public RotationBrush(float a, Size2 b)
		: this(a, BrushDefaults.GetDefault(), b) {
	}
	
	/// <summary>
	/// Builds the matrix from the angle and size first, then keeps the raw angle so GetRotation
	/// returns what the caller passed, not something read back from the matrix.
	/// </summary>
	public RotationBrush(float a, IBrush b, Size2 c)
		: this(MatrixHelper.CreateStretchMatrix(a, c), b, c) {
		rotation = a;
	}
	
	/// <summary>
	/// The base gets the size as mapped through the same matrix, so its target size matches the
	/// transformed area and not the input size.
	/// </summary>
	private RotationBrush(Matrix3x2 a, IBrush b, Size2 c)
		: base(a, b, MatrixHelper.TransformSize(c, a)) {
	}
	
	public float GetRotation() {
		return rotation;
	}
	
	public override ProcessorResult<TPixel> CreateProcessor<TPixel>(ExecutionSettings a, Image<TPixel> b, Context c) {
		return new TileRotator<TPixel>(a, this, b, c);
	}
}

/// <summary>
/// Element builder whose page orientation follows the owner's IsVertical check.
/// </summary>
internal sealed class ShapeBuilder : ElementEnumerableBase<SectionBreak, NodeWrapper, ShapeContext> {
	
	public ShapeBuilder()
		: base() {
	}
	
	[SpecialName]
	public override LayoutOptions CreateDefault() {
		LayoutOptions a = new LayoutOptions();
		a.SetPageSize(GetOwner().IsVertical() ? BreakType.Vertical : BreakType.Horizontal);
		return a;
	}
	
	/// <summary>
	/// Each call adds one new wrapper. Its border rectangle takes a.GetImaginary() for both of its
	/// first two values and zero for the last two. The second argument is not used.
	/// </summary>
	public override void Render(ScalarBase a, ShapeContext b) {
		NodeWrapper d = new NodeWrapper(GetOwner());
		d.GetOptions().SetPageSize(GetOwner().IsVertical() ? BreakType.Vertical : BreakType.Horizontal);
		d.GetOptions().SetBorderStyle(new LayoutRect(a.GetImaginary(), a.GetImaginary(), 0d, 0d));
		AddItem(d);
	}
	
	public override void Initialize(DrawingContextBase a) {
	}
}

/// <summary>
/// Struct that defers the bounds computation until Result is first asked for and then caches it in
/// its own field.
/// </summary>
internal struct LazyGeometry : IBounded {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextRun4 textRun;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 matrix;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Pen2 pen;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PathBuilder path;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Bounds bounds;
	
	/// <summary>
	/// Bounds start empty, which is what marks them as not yet computed. When d is given, it is
	/// used instead of building a path from the text run.
	/// </summary>
	public LazyGeometry(in TextRun4 a, in Matrix3x2 b, in Pen2 c, PathBuilder d = null) {
		textRun = a;
		matrix = b;
		pen = c;
		path = d;
		bounds = Bounds.Empty;
	}
	
	public void Invalidate(bool a) {
	}
	
	[SpecialName]
	public Bounds Result() {
		if (bounds.IsEmpty()) {
			PathBuilder c = path;
			if (c == null) {
				c = textRun.ToPath(matrix);
			}
			// The pen gets the default color before measuring; the bounds then come from the pen's
			// other settings, with the flag true and 0.25 passed to GetBounds.
			Pen2 a = pen.WithColor(PenColor.Default);
			bounds = c.GetBounds(in a, true, 0.25);
		}
		return bounds;
	}
	
	[SpecialName]
	public Matrix3x2 IdentityMatrix() {
		return Matrix3x2.Identity;
	}
}

internal sealed partial class TocFieldOptions {
	private bool hidden;
	private bool outlineEnabled;
	private bool underlined;
	private bool hasTabs;
	private string pagePrefix;
	private string listName;
	private OutlineLevelRange outlineStyle;
	private OutlineLevelRange fieldStyle;
	private OutlineLevelRange numberStyle;
	private string bookmark;
	
	/// <summary>
	/// Parses each instruction switch in turn. Only one-character switches count; longer ones and
	/// unknown letters are ignored. A later repeat of a switch overwrites the earlier one. 'f' and
	/// 'l' both set the field style, so whichever comes last wins.
	/// </summary>
	public TocFieldOptions(string a, StyleCollection b) {
		char c;
		foreach (FieldInstruction d in FieldInstruction.Parse(a)) {
			string e = d.GetSwitch();
			if (e != null) {
				int f = e.Length;
				if (f == 1) {
					c = e[0];
					switch (c) {
					case 'h':
						SetHidden(true);
						break;
					case 'u':
						SetUnderlined(true);
						break;
					case 'o':
						SetOutlineEnabled(true);
						// 'o' both turns the outline on and takes its level range from the
						// argument, which may be empty or missing.
						SetOutlineStyle(new OutlineLevelRange(d.GetArgument()));
						break;
					case 't':
						SetHasTabs(true);
						SetStyleLevels(ParseStyleLevels(d.GetArgument(), b));
						break;
					case 'f':
						SetFieldStyle(new OutlineLevelRange());
						// 'f' always resets the field style to the default range, and only records
						// a list name when an argument is present.
						if (string.IsNullOrEmpty(d.GetArgument())) {
							break;
						}
						SetListName(d.GetArgument());
						break;
					case 'p':
						if (string.IsNullOrEmpty(d.GetArgument())) {
							break;
						}
						// Only the first character of the argument is kept, so an argument of "ab"
						// gives a prefix of "a".
						c = d.GetArgument()[0];
						SetPagePrefix(c.ToString());
						break;
					case 'l':
						if (string.IsNullOrEmpty(d.GetArgument())) {
							break;
						}
						SetFieldStyle(new OutlineLevelRange(d.GetArgument()));
						break;
					case 'n':
						SetNumberStyle(new OutlineLevelRange(d.GetArgument()));
						break;
					case 'b':
						SetBookmark(d.GetArgument());
						break;
					}
				}
			}
		}
		// Guarantees GetOutlineStyle is never null after construction, even without an 'o' switch.
		// The field and number styles can still be null.
		if (GetOutlineStyle() == null) {
			SetOutlineStyle(new OutlineLevelRange());
		}
	}
	
	public bool GetHidden() {
		return hidden;
	}
	
	private void SetHidden(bool a) {
		hidden = a;
	}
	
	public bool GetOutlineEnabled() {
		return outlineEnabled;
	}
	
	private void SetOutlineEnabled(bool a) {
		outlineEnabled = a;
	}
	
	public bool GetUnderlined() {
		return underlined;
	}
	
	private void SetUnderlined(bool a) {
		underlined = a;
	}
	
	public bool GetHasTabs() {
		return hasTabs;
	}
	
	private void SetHasTabs(bool a) {
		hasTabs = a;
	}
	
	public string GetPagePrefix() {
		return pagePrefix;
	}
	
	private void SetPagePrefix(string a) {
		pagePrefix = a;
	}
	
	public string GetListName() {
		return listName;
	}
	
	private void SetListName(string a) {
		listName = a;
	}
	
	public OutlineLevelRange GetOutlineStyle() {
		return outlineStyle;
	}
	
	private void SetOutlineStyle(OutlineLevelRange a) {
		outlineStyle = a;
	}
	
	public OutlineLevelRange GetFieldStyle() {
		return fieldStyle;
	}
	
	private void SetFieldStyle(OutlineLevelRange a) {
		fieldStyle = a;
	}
	
	public OutlineLevelRange GetNumberStyle() {
		return numberStyle;
	}
	
	private void SetNumberStyle(OutlineLevelRange a) {
		numberStyle = a;
	}
	
	public string GetBookmark() {
		return bookmark;
	}
	
	private void SetBookmark(string a) {
		bookmark = a;
	}
	
	public IDictionary<ParagraphStyle, OutlineLevel> GetStyleLevels() {
		return styleLevels;
	}
	
	private void SetStyleLevels(IDictionary<ParagraphStyle, OutlineLevel> a) {
		styleLevels = a;
	}
	
	/// <summary>
	/// Reads the 't' argument as alternating style names and optional levels, split on the current
	/// culture's list separator, or on a resource string when that separator is null. A name counts
	/// only if the collection holds it as a ParagraphStyle and it is not yet in the map. With
	/// separator ",", "Title,2,Quote" gives Title at level 2 and Quote at level 1.
	/// </summary>
	private static Dictionary<ParagraphStyle, OutlineLevel> ParseStyleLevels(string a, StyleCollection b) {
		var c = new Dictionary<ParagraphStyle, OutlineLevel>();
		if (!string.IsNullOrEmpty(a)) {
			string d = CultureInfo.CurrentCulture.TextInfo.ListSeparator ?? ResourceStrings.GetString(-1865220891);
			string[] e = a.Split(new string[] { d }, StringSplitOptions.None);
			for (int f = 0; f < e.Length; f++) {
				string g = e[f].Trim();
				if (b.Contains(g)) {
					if (b[g] is ParagraphStyle h && !c.ContainsKey(h)) {
						int i;
						// A level is taken only from the next entry, and only when it is a plain
						// integer from 1 to 9 with no sign. Then that entry is skipped. Otherwise
						// the level is 1 and the next entry is tried as a name, so "Title,12"
						// gives Title level 1 and drops "12". A repeated style is skipped, but its
						// number is not consumed.
						if (f < e.Length - 1 && int.TryParse(e[f + 1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out i) && i >= 1 && i <= 9) {
							f++;
						}
						else {
							i = 1;
						}
						c.Add(h, (OutlineLevel)i);
					}
				}
			}
		}
		return c;
	}
}

/// <summary>
/// Abstract base that passes its package node through to the name provider, with 0 as the second
/// value when none is given.
/// </summary>
internal abstract class KeyedBase : NameProviderBase {
	
	public KeyedBase(PackageNode a)
		: base(a, 0) {
	}
	
	public KeyedBase(PackageNode a, int b)
		: base(a, b) {
	}
}
