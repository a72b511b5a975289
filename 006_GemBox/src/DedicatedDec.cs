/*
 * Declares a block marker collection, a rational-valued element, and a tracker for nested block
 * containers. The tracker holds the current block collection and text-box list. Entering a nested
 * block saves both on stacks and exiting restores them, so EnterBlock and ExitBlock calls must be
 * paired.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;

#region DocumentStateException

#endregion

#region BlockElement

internal sealed class BlockElement : Collection2<ChartPoint> {

	public BlockElement() { }
	public override MarkerKind Kind() {
		return MarkerKind.Block;
	}
}

#endregion

#region RationalSize

internal sealed class RationalSize : ByteSetBase<TileDescriptor> {
	#region Constructors

	public RationalSize(CodeWrapper<TileDescriptor> model)
		: base(model) { }

	public RationalSize(ByteSource source)
		: base(source) { }

	private RationalSize(RationalSize model)
		: base(model) { }

	#endregion

	#region Overrides

	public override DataTypeCode MeasureUnit() {
		return DataTypeCode.Rational;
	}

	protected override string BuildDisplayString() {
		// Invariant culture keeps the display string the same whatever the thread's locale.
		return GetValue().ToString(CultureInfo.InvariantCulture);
	}

	public override bool Equals(object value) {
		if (base.Equals(value))
			return true;
		else if (value is SignedRational) {
			SignedRational rational = (SignedRational)value;
			if (rational.GetNumerator() >= 0L && rational.GetDenominator() >= 0L)
				SetValueInternal(new TileDescriptor((uint)rational.GetNumerator(), (uint)rational.GetDenominator()));
			return true;
		}

		return false;
	}

	public override ElementRef Copy() {
		return new RationalSize(this);
	}

	#endregion
}

#endregion

#region BlockContextTracker

internal sealed partial class BlockContextTracker {
	private readonly Stack<BlockCollection> stackBlocks;

	private BlockCollection currentBlocks;

	public BlockContextTracker() {
		stackBlocks = new Stack<BlockCollection>();
		stackTextBoxes = new Stack<List<TextBox>>();
	}

	public BlockCollection GetCurrentBlocks() {
		return currentBlocks;
	}
	public List<TextBox> GetTextBoxes() {
		return currentTextBoxes;
	}
	public void SetTextBoxes(List<TextBox> value) {
		currentTextBoxes = value;
	}

	/// <summary>
	/// Saves the enclosing blocks and text-box list, then starts the nested block with no text-box
	/// list. The first call pushes the initial null blocks.
	/// </summary>
	public void EnterBlock(BlockCollection blocks) {
		stackBlocks.Push(currentBlocks);
		stackTextBoxes.Push(GetTextBoxes());

		currentBlocks = blocks;
		SetTextBoxes(null);
	}
	/// <summary>
	/// Restores what the matching EnterBlock saved; calling it without one makes Stack.Pop throw
	/// InvalidOperationException.
	/// </summary>
	public void ExitBlock() {
		currentBlocks = stackBlocks.Pop();
		SetTextBoxes(stackTextBoxes.Pop());
	}

	/// <summary>
	/// Looks only at the innermost block; a null current collection, as before any EnterBlock,
	/// counts as outside a section.
	/// </summary>
	public bool IsInSection() {
		return currentBlocks != null &&
			currentBlocks.GetOwner().ElementType == ElementType.Section;
	}

	/// <summary>
	/// Checks the current block and every saved outer level, so text-box ownership at any depth
	/// counts.
	/// </summary>
	public bool IsInTextBox() {
		if (IsTextBoxBlock(currentBlocks))
			return true;

		foreach (BlockCollection blocks in stackBlocks) {
			if (IsTextBoxBlock(blocks))
				return true;
		}

		return false;
	}
	/// <summary>
	/// Null entries, such as the one pushed by the first EnterBlock, count as not text boxes.
	/// </summary>
	private static bool IsTextBoxBlock(BlockCollection blocks) {
		return (blocks != null) && (blocks.GetOwner().ElementType == ElementType.TextBox);
	}
}

#endregion

#region PaddedStringWriter

#endregion
