/*
 * Defining TRACE keeps the System.Diagnostics.Trace calls below compiled in, since those methods
 * only run when that symbol is defined. The code copies item collections, steps a position index
 * through a layout context, lays child nodes out across a segment's width, and routes TextWriter
 * output to Trace. In BlockDistributor, ProcessSegment must run before DistributeSegments, because
 * the latter reads the node that ProcessSegment stored as the result. The child layout is computed
 * on the first call and reused afterwards.
 */
#define TRACE

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

#pragma warning disable 1058, 1570, 1573, 1591

#region ItemCollectionBase

[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView))]
internal abstract partial class ItemCollectionBase : IEnumerable<CollectionItem>, IEnumerable
{
	private sealed partial class CopiedItemCollection : ItemCollectionBase
	{
		/// <summary>
		/// The copy takes the source's capacity and sorted flag but copies only the first
		/// GetCount() entries, so its array is sized to the count rather than the capacity.
		/// </summary>
		public CopiedItemCollection(ItemCollectionBase items) : base(items.GetCapacity(), items.IsSorted())
		{
			this.items = new CollectionItem[items.GetCount()];

			for (int i = 0; i < this.items.Length; i++)
				this.items[i] = items[i];
		}
	}
}

#endregion

#region SegmentStepper

internal sealed class SegmentStepper : ProcessorBase<StepSource, StepResult, StepPosition>
{
	public SegmentStepper()
	{
	}

	[SpecialName]
	public override NodeState CreateDefaultState()
	{
		var state = new NodeState();

		state.SetCollapsed(false);
		state.SetHidden(false);
		state.SetLeading(0.0);
		state.SetTrailing(0.0);
		return state;
	}

	protected override void OnSetup()
	{
	}

	public override void ProcessStep(LayoutBox box, StepPosition position)
	{
		// A null position starts a new pass: a fresh context is built from the current first, last
		// and options, and the position begins at index 0. Otherwise the existing context is kept
		// and the index moves on by one, so index 3 becomes 4.
		if (position == null)
		{
			var context = new StepContext(GetLayoutContext());
			context.Initialize(GetFirst(), GetLast(), GetOptions());

			SetResult(new StepResult(new StepPosition(context, 0)));
			return;
		}

		SetResult(new StepResult(new StepPosition(position.GetContext(), position.GetIndex() + 1)));
	}

	protected override void OnCleanup()
	{
	}

	/// <summary>
	/// This applies the result stored by ProcessStep, so ProcessStep must have set one first.
	/// </summary>
	public override void FinishStep()
	{
		GetResult().Apply(GetFirst(), GetLast(), GetOptions());
	}
}

#endregion

#region BlockDistributor

internal sealed class BlockDistributor : ProcessorBase<SegmentSource, SegmentNode, SegmentInput>
{
	public BlockDistributor()
	{
	}

	[SpecialName]
	public override NodeState CreateDefaultState()
	{
		var state = new NodeState();

		state.SetCollapsed(false);
		state.SetHidden(false);
		state.SetTrailing(0.0);
		state.SetLeading(0.0);
		return state;
	}

	public override void ProcessSegment(LayoutBox box, SegmentInput input)
	{
		var node = new SegmentNode(GetLayoutContext());
		// The node starts with zero height, and DistributeSegments fills the height in from its
		// tallest child.
		node.GetState().SetBounds(new LayoutRect(box.GetX(), box.GetY(), box.GetWidth(), 0.0));

		SetResult(node);
	}

	public override void DistributeSegments()
	{
		LayoutBox bounds;
		ChildNode[] children;
		SegmentNode node;

		var distributor = new Distributor(GetFirst(), GetLast(), GetOptions());

		node = GetResult();
		bounds = node.GetState().GetBounds();

		bool useDeviceScale = GetLayoutContext().UsesDeviceScale();
		children = node.GetChildren();

		// Children are laid out only once per node, and later calls skip straight to arranging the
		// stored children.
		if (children == null)
		{
			// Width is divided by the device scale so distribution works in unscaled units, and
			// the height is scaled back. For example, width 200 at scale 2 distributes over 100,
			// and a tallest child of 15 gives a height of 30.
			double scale = useDeviceScale ? GetLayoutContext().GetDocument().GetUnitConverter().GetScale() : 1.0;
			double width = bounds.GetWidth() / scale;
			node.SetChildren(children = distributor.Distribute(GetLayoutContext().GetItems(), width));
			double maxHeight = 0.0;

			foreach (var child in children)
			{
				var childBounds = child.GetState().GetBounds();

				childBounds.SetY(0.0);
				maxHeight = Math.Max(maxHeight, childBounds.GetHeight());
			}

			bounds.SetHeight(maxHeight * scale);

			// In a reversed layout the box grows upward, so its Y moves up by its own height.
			if (GetLayoutContext().IsReversed())
				bounds.SetY(bounds.GetY() - bounds.GetHeight());
		}

		var area = new BoundsRect(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), bounds.GetHeight());

		// Each child is arranged on its own, at its own size, inside the shared segment area.
		foreach (var child in children)
		{
			var childBounds = child.GetState().GetBounds();

			var size = new SizeRange(childBounds.GetWidth(), childBounds.GetHeight());
			distributor.Distribute(new ChildNode[] { child }, size, area, default(ClipArea?), GetLayoutContext().IsReversed() ? ArrangeMode.Reversed : ArrangeMode.Normal, ArrangeOption.None, useDeviceScale, false);
		}
	}
}

#endregion

#region TraceWriterHost

internal sealed partial class TraceWriterHost
{
	private sealed partial class TraceTextWriter : TextWriter
	{
		/// <summary>
		/// Each member forwards to the static Trace class, so closing or flushing this writer
		/// closes or flushes every Trace listener.
		/// </summary>
		public override void Close()
		{
			Trace.Close();
		}

		public override void Flush()
		{
			Trace.Flush();
		}

		public override void Write(object value)
		{
			Trace.Write(value);
		}

		public override void Write(string value)
		{
			Trace.Write(value);
		}

		/// <summary>
		/// The text is formatted here with the writer's FormatProvider before it reaches Trace.
		/// </summary>
		public override void Write(string format, params object[] args)
		{
			Trace.Write(string.Format(FormatProvider, format, args));
		}

		public override void WriteLine(object value)
		{
			Trace.WriteLine(value);
		}

		public override void WriteLine(string value)
		{
			Trace.WriteLine(value);
		}

		public override void WriteLine(string format, params object[] args)
		{
			Trace.WriteLine(string.Format(FormatProvider, format, args));
		}
	}
}

#endregion
