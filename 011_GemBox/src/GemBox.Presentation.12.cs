/*
 * Holds plain data and adapter types: a mutable bag of animation settings, a border set that adds
 * two diagonal borders to the four edges, an immutable border specification, and a wrapper
 * exposing a typed action through untyped hooks. The border indexer sends the two diagonals to
 * fields of its own and every other side to the base class. The adapter is built around one
 * delegate, hands that same delegate out, and invokes it after casting an object argument.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// The constructor sets nothing, so a new instance starts with zero opacity, scale, offsets and
/// rotation, a null duration, and both flags false. Callers must set these values themselves, and
/// no setter validates or clamps its input.
/// </summary>
internal sealed class AnimationState {
	private double offsetX;
	private double offsetY;
	private bool isVisible;
	private bool isLocked;
	private double opacity;
	private double rotation;
	private double scaleX;
	private double scaleY;
	private double? duration;
	private Anchor anchor;
	private Brush4 brush;
	private BreakKind2 easing;
	private double weight;
	public AnimationState() {
	}
	public double GetOffsetX() {
		return offsetX;
	}
	public void SetOffsetX(double value) {
		offsetX = value;
	}
	public double GetOffsetY() {
		return offsetY;
	}
	public void SetOffsetY(double value) {
		offsetY = value;
	}
	public bool GetIsVisible() {
		return isVisible;
	}
	public void SetIsVisible(bool value) {
		isVisible = value;
	}
	public bool GetIsLocked() {
		return isLocked;
	}
	public void SetIsLocked(bool value) {
		isLocked = value;
	}
	public double GetOpacity() {
		return opacity;
	}
	public void SetOpacity(double value) {
		opacity = value;
	}
	public double GetRotation() {
		return rotation;
	}
	public void SetRotation(double value) {
		rotation = value;
	}
	public double GetScaleX() {
		return scaleX;
	}
	public void SetScaleX(double value) {
		scaleX = value;
	}
	public double GetScaleY() {
		return scaleY;
	}
	public void SetScaleY(double value) {
		scaleY = value;
	}
	public double? GetDuration() {
		return duration;
	}
	public void SetDuration(double? value) {
		duration = value;
	}
	public Anchor GetAnchor() {
		return anchor;
	}
	public void SetAnchor(Anchor value) {
		anchor = value;
	}
	public Brush4 GetBrush() {
		return brush;
	}
	public void SetBrush(Brush4 value) {
		brush = value;
	}
	public BreakKind2 GetEasing() {
		return easing;
	}
	public void SetEasing(BreakKind2 value) {
		easing = value;
	}
	public double GetWeight() {
		return weight;
	}
	public void SetWeight(double value) {
		weight = value;
	}
}

internal class BorderCollection : SideValues {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Border diagonalDownBorder;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Border diagonalUpBorder;
	public BorderCollection() {
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BorderLine[] sides = new BorderLine[] { BorderLine.Left, BorderLine.Top, BorderLine.Right, BorderLine.Bottom, BorderLine.DiagonalDown, BorderLine.DiagonalUp };
	public virtual Border GetDiagonalDownBorder() {
		return this.diagonalDownBorder;
	}
	public virtual void SetDiagonalDownBorder(Border value) {
		this.diagonalDownBorder = value;
	}
	public virtual Border GetDiagonalUpBorder() {
		return this.diagonalUpBorder;
	}
	public virtual void SetDiagonalUpBorder(Border value) {
		this.diagonalUpBorder = value;
	}
	[SpecialName]
	protected override IEnumerable<BorderLine> EnumerateSides() {
		return BorderCollection.sides;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override Border this[BorderLine line] {
		get {
			if (line != BorderLine.DiagonalUp) {
				if (line == BorderLine.DiagonalDown) {
					return this.GetDiagonalDownBorder();
				}
			} else {
				return this.GetDiagonalUpBorder();
			}
			return base[line];
		}
		set {
			if (line != BorderLine.DiagonalUp) {
				if (line == BorderLine.DiagonalDown) {
					this.SetDiagonalDownBorder(value);
					return;
				}
			} else {
				this.SetDiagonalUpBorder(value);
				return;
			}
			base[line] = value;
		}
	}
}

/// <summary>
/// An immutable group of a brush value and two layout nodes, all set together by the constructor.
/// </summary>
internal readonly struct BorderSpec {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly BrushValue Value;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly LayoutNode2 FirstNode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly LayoutNode2 SecondNode;
	public BorderSpec(BrushValue value, LayoutNode2 firstNode, LayoutNode2 secondNode) {
		this.Value = value;
		this.FirstNode = firstNode;
		this.SecondNode = secondNode;
	}
}

/// <summary>
/// The wrapped action is set once and never replaced, so GetDelegate always returns the same
/// instance.
/// </summary>
internal sealed class ActionAdapter<T0> : ComputeBase {
	private readonly Action<T0> action;
	public ActionAdapter(Action<T0> action) {
		this.action = action;
	}
	public void InvokeWith(T0 argument, bool flag) {
		this.bnyj(argument, flag);
	}
	[SpecialName]
	protected override Delegate GetDelegate() {
		return this.action;
	}
	/// <summary>
	/// The cast throws if the argument is not a T0, and it also fails when T0 is a value type and
	/// the argument is null.
	/// </summary>
	protected override void __n3fcea80db86dd930b089eff5(object argument) {
		this.action((T0)argument);
	}
}
