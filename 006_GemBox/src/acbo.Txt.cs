/*
 * Supports page-content geometry and a reversible integer wavelet. ItemNodeList exposes its base
 * entries as typed items and carries one extra list value. WaveletLifting53 rebuilds interleaved
 * samples from low- and high-pass arrays with integer 5/3 inverse lifting and mirrored boundaries,
 * using one routine for each sample phase. ShapeGeometry3 computes outline-aware bounding boxes
 * and tests whether an element lies inside rectangular clip paths after transforming their
 * corners. It also chains matrices before calling back into content. LabelRecord writes a label, a
 * separator value and a description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#pragma warning disable 1591 // CS1591: Missing XML comment for publicly visible type or member

internal sealed class ItemNodeList : ItemNodeBase
{
	#region Fields

	private Brush3 itemList;

	#endregion

	#region Constructors
	
	public ItemNodeList(NodeSeed baseInstance) :
		base(baseInstance)
	{
	}

	/// <summary>
	/// The base constructor receives the source node, and the item list is assigned from the source
	/// here without building a new Brush3.
	/// </summary>
	public ItemNodeList(ItemNodeList basePropertySet)
		: base(basePropertySet)
	{
		this.SetItemList(basePropertySet.GetItemList());
	}
	#endregion

	#region Properties

	/// <summary>
	/// The cast succeeds only if the stored entries object implements
	/// IReadOnlyList&lt;ItemEntry&gt;; otherwise it throws InvalidCastException.
	/// </summary>
	public IReadOnlyList<ItemEntry> GetItems()
	{
		return (IReadOnlyList<ItemEntry>)this.GetEntries();
	}

	public void SetItems(IReadOnlyList<ItemEntry> value)
	{
		this.SetEntries(value);
	}

	public Brush3 GetItemList()
	{
		return this.itemList;
	}

	public void SetItemList(Brush3 value)
	{
		this.itemList = value;
	}
	#endregion
}

/// <summary>
/// Inverse of the reversible 5/3 lifting transform; the property overrides are fixed constants for
/// this filter.
/// </summary>
internal sealed class WaveletLifting53 : PixelBlendBase
{
	#region Constructors

	public WaveletLifting53()
	{
	}

	#endregion

	#region Properties

	public override int ElementSize
	{
		get { return 2; }
	}

	public override int TrailingSize
	{
		get { return 2; }
	}

	public override int Stride
	{
		get { return 1; }
	}

	public override int ElementCount
	{
		get { return 1; }
	}

	public override int TrailingCount
	{
		get { return 1; }
	}

	public override int Padding
	{
		get { return 1; }
	}

	public override int Capacity
	{
		get { return 2; }
	}

	public override int Offset
	{
		get { return 2; }
	}

	public override int ColumnCount
	{
		get { return LiftingKind.Reversible; }
	}

	public override bool IsSorted
	{
		get { return true; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// Low samples become even positions and high samples odd positions of output, spaced by
	/// outputStep. Evens are restored first as x[2n] = L[n] - floor((H[n-1] + H[n] + 2) / 4), with
	/// H mirrored at both ends. Odds then use the restored evens as x[2n+1] = H[n] + floor((x[2n] +
	/// x[2n+2]) / 2). For length 4, low [10, 20] and high [2, 4]: x0 = 9, x2 = 18, x1 = 15, x3 =
	/// 22.
	/// </summary>
	public override void BlendRows(int[] low, int lowOffset, int lowLength, int lowStep, int[] high, int highOffset, int highLength, int highStep, int[] output, int outputOffset, int outputStep)
	{
		int outputIndex;
		int highIndex;
		int lowIndex;
		int position;
		int length = lowLength + highLength;
		int doubleStep = 2 * outputStep;

		lowIndex = lowOffset;
		highIndex = highOffset;
		outputIndex = outputOffset;

		// Even samples: undo the update step.
		if (length > 1)
		{
			// At the left edge H[-1] mirrors to H[0], so (2*H0 + 2) >> 2 reduces to (H0 + 1) >> 1;
			// a single sample is copied unchanged.
			output[outputIndex] = low[lowIndex] - ((high[highIndex] + 1) >> 1);
		}
		else
		{
			output[outputIndex] = low[lowIndex];
		}

		lowIndex += lowStep;
		highIndex += highStep;
		outputIndex += doubleStep;

		for (position = 2; position < length - 1; position += 2)
		{
			output[outputIndex] = low[lowIndex] - ((high[highIndex - highStep] + high[highIndex] + 2) >> 2);
			lowIndex += lowStep;
			highIndex += highStep;
			outputIndex += doubleStep;
		}

		// With an odd length, the last even sample has only a left high neighbour, which counts
		// twice.
		if (length % 2 == 1 && length > 2)
		{
			output[outputIndex] = low[lowIndex] - ((2 * high[highIndex - highStep] + 2) >> 2);
		}

		// Odd samples: undo the prediction step.
		highIndex = highOffset;
		// All evens must be restored before this loop, because each odd sample reads both
		// neighbouring evens from output.
		outputIndex = outputOffset + outputStep;

		for (position = 1; position < length - 1; position += 2)
		{
			output[outputIndex] = high[highIndex] + ((output[outputIndex - outputStep] + output[outputIndex + outputStep]) >> 1);
			highIndex += highStep;
			outputIndex += doubleStep;
		}

		// With an even length, the last odd sample has only a left even neighbour; mirrored, (2*x)
		// >> 1 is just that neighbour, so it is added directly.
		if (length % 2 == 0 && length > 1)
		{
			output[outputIndex] = high[highIndex] + output[outputIndex - outputStep];
		}
	}

	/// <summary>
	/// Handles the other phase: here low samples fill odd positions and high samples even ones.
	/// Odds are restored first as L[n] - floor((H[n] + H[n+1] + 2) / 4). Evens are then H[n] plus
	/// the floored average of their odd neighbours, mirrored at the ends. For length 3, low [8] and
	/// high [2, 6]: x1 = 6, x0 = 8, x2 = 12.
	/// </summary>
	public override void BlendColumns(int[] low, int lowOffset, int lowLength, int lowStep, int[] high, int highOffset, int highLength, int highStep, int[] output, int outputOffset, int outputStep)
	{
		int outputIndex;
		int highIndex;
		int position;
		int length = lowLength + highLength;
		int lowIndex;
		int doubleStep = 2 * outputStep;

		lowIndex = lowOffset;
		highIndex = highOffset;
		outputIndex = outputOffset + outputStep;

		// Odd samples: undo the update step.
		for (position = 1; position < length - 1; position += 2)
		{
			output[outputIndex] = low[lowIndex] - ((high[highIndex] + high[highIndex + highStep] + 2) >> 2);
			lowIndex += lowStep;
			highIndex += highStep;
			outputIndex += doubleStep;
		}

		// An even length leaves a last odd sample whose missing right high neighbour is mirrored
		// onto the left one.
		if (length > 1 && length % 2 == 0)
		{
			output[outputIndex] = low[lowIndex] - ((2 * high[highIndex] + 2) >> 2);
		}

		// Even samples: undo the prediction step.
		highIndex = highOffset;
		outputIndex = outputOffset;

		// The first even sample's only odd neighbour counts twice, so it is added directly; a lone
		// sample is halved with an arithmetic shift.
		if (length > 1)
		{
			output[outputIndex] = high[highIndex] + output[outputIndex + outputStep];
		}
		else
		{
			output[outputIndex] = high[highIndex] >> 1;
		}

		highIndex += highStep;
		outputIndex += doubleStep;

		for (position = 2; position < length - 1; position += 2)
		{
			output[outputIndex] = high[highIndex] + ((output[outputIndex - outputStep] + output[outputIndex + outputStep]) >> 1);
			highIndex += highStep;
			outputIndex += doubleStep;
		}

		// An odd length ends on an even sample that has only a left odd neighbour.
		if (length % 2 == 1 && length > 1)
		{
			output[outputIndex] = high[highIndex] + output[outputIndex - outputStep];
		}
	}

	/// <summary>
	/// Minimum band sizes: an even parity needs at least two low and one high sample, an odd parity
	/// at least two of each.
	/// </summary>
	public override bool IsInRange(int lowCount, int highCount, int parity)
	{
		if (parity % 2 == 0)
		{
			return lowCount >= 2 && highCount >= 1;
		}

		return lowCount >= 2 && highCount >= 2;
	}

	public override string ToString()
	{
		return ResourceStrings.GetString(-1865215477);
	}

	#endregion
}

/// <summary>
/// Page-geometry helpers; near-equality uses an absolute tolerance of 1e-6, while IsRectangle
/// compares exactly.
/// </summary>
internal static class ShapeGeometry3
{
	#region Fields

	private static double tolerance = 1e-06;

	#endregion

	#region Methods

	private static bool AreClose(double first, double second)
	{
		return Math.Abs(first - second) < tolerance;
	}

	/// <summary>
	/// Subtracts value from the page rectangle's height, so height 792 and value 100 give 692.
	/// </summary>
	public static double ComputeGap(double value, PdfPage page)
	{
		return page.GetRectangle().Height() - value;
	}

	public static double ScaleByFactor(double value, PdfPage page)
	{
		return value * page.GetScale();
	}

	/// <summary>
	/// Reads only M12 and M21 and tests that both are within tolerance of zero.
	/// </summary>
	public static bool HasZeroTranslation(Matrix matrix)
	{
		return AreClose(matrix.GetM12(), 0d) && AreClose(matrix.GetM21(), 0d);
	}

	/// <summary>
	/// Accepts -1 as well as 1 on the diagonal, so mirrored axes pass; it reads only M11, M12, M21
	/// and M22.
	/// </summary>
	public static bool IsIdentity(Matrix matrix)
	{
		return AreClose(Math.Abs(matrix.GetM11()), 1d) && AreClose(matrix.GetM12(), 0d) && AreClose(matrix.GetM21(), 0d) && AreClose(Math.Abs(matrix.GetM22()), 1d);
	}

	/// <summary>
	/// Applies the matrices in array order, so the first one acts on the point first.
	/// </summary>
	public static Point2D TransformPoint(Point2D point, Matrix[] matrices)
	{
		foreach (Matrix matrix in matrices)
		{
			point = matrix.Transform(point);
		}

		return point;
	}

	/// <summary>
	/// Unites the transformed boxes of Element7 items. A ShapePath counts only when its fill or
	/// outline is visible; other elements always count. A visible outline widens each side by half
	/// its width, so box 10..20 with width 2 becomes 9..21. If nothing contributes, minX is still
	/// double.MaxValue and default(Quad) is returned.
	/// </summary>
	public static Quad GetBounds(IEnumerable<ContentElement> elements, Matrix transform)
	{
		double minX = double.MaxValue;
		double minY = double.MaxValue;
		double maxX = double.MinValue;
		double maxY = double.MinValue;

		foreach (Element7 element in elements.Where(item => item is Element7))
		{
			if (!(element is ShapePath) || element.GetFormatting().GetFill().IsVisible() || element.GetFormatting().GetOutline().IsVisible())
			{
				Quad bounds = element.GetGeometry();
				transform.Transform(ref bounds);

				double left = bounds.MinX();
				double top = bounds.MinY();
				double right = bounds.MaxX();
				double bottom = bounds.MaxY();

				if (element.GetFormatting().GetOutline().IsVisible())
				{
					left -= element.GetFormatting().GetOutline().GetWidth() / 2d;
					top -= element.GetFormatting().GetOutline().GetWidth() / 2d;
					right += element.GetFormatting().GetOutline().GetWidth() / 2d;
					bottom += element.GetFormatting().GetOutline().GetWidth() / 2d;
				}

				if (left < minX)
				{
					minX = left;
				}

				if (top < minY)
				{
					minY = top;
				}

				if (right > maxX)
				{
					maxX = right;
				}

				if (bottom > maxY)
				{
					maxY = bottom;
				}
			}
		}

		if (minX == double.MaxValue)
		{
			return default(Quad);
		}

		return new Quad(new Point2D(minX, minY), new Point2D(maxX, minY), new Point2D(maxX, maxY), new Point2D(minX, maxY));
	}

	/// <summary>
	/// Every clip must be a ShapePath with at least one figure that encloses the element's
	/// transformed box. The first failing clip returns false, and an empty clip set returns true.
	/// </summary>
	public static bool IsFullyContained(Element7 element, IEnumerable<Element7> clips, Matrix transform, PageDimensions page, bool tolerant)
	{
		Quad bounds = element.GetGeometry();
		transform.Transform(ref bounds);

		foreach (Element7 clip in clips)
		{
			ShapePath path = clip as ShapePath;

			if (path == null)
			{
				return false;
			}

			if (!path.GetFigures().Any(figure => IsEnclosing(path, figure, bounds, transform, page, tolerant)))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Only figures with 3 or 4 segments (4 or 5 corners) that form an axis-aligned rectangle
	/// qualify. The rectangle grows by 1, or by 3 when tolerant, and any edge that then passes a
	/// page edge becomes infinite, so that side does not limit. Corners at x 0.5..100 with margin 1
	/// give left -0.5, which becomes negative infinity.
	/// </summary>
	private static bool IsEnclosing(ShapePath path, PathShape2 figure, Quad bounds, Matrix transform, PageDimensions page, bool tolerant)
	{
		if (figure.GetSegments().Count != 3 && figure.GetSegments().Count != 4 || !IsAxisAlignedRectangle(path, figure, transform))
		{
			return false;
		}

		IList<Point2D> corners = GetTransformedCorners(path, figure, transform);
		int margin = tolerant ? 3 : 1;

		double left = corners.Select(point => point.X()).Min() - margin;
		double right = corners.Select(point => point.X()).Max() + margin;
		double bottom = corners.Select(point => point.Y()).Max() + margin;
		double top = corners.Select(point => point.Y()).Min() - margin;

		left = left < 0d ? double.NegativeInfinity : left;
		right = right > page.Width() ? double.PositiveInfinity : right;
		top = top < 0d ? double.NegativeInfinity : top;
		bottom = bottom > page.Height() ? double.PositiveInfinity : bottom;

		if (left > bounds.MinX() || bottom < bounds.MaxY() || right < bounds.MaxX() || top > bounds.MinY())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// True when rect contains bounds with up to 5 units of slack on each side; top is the smaller
	/// y and bottom the larger.
	/// </summary>
	public static bool IsNearBounds(DoubleRect rect, Quad bounds)
	{
		return rect.GetLeft() <= bounds.MinX() + 5d && rect.GetBottom() >= bounds.MaxY() - 5d && rect.GetRight() >= bounds.MaxX() - 5d && rect.GetTop() <= bounds.MinY() + 5d;
	}

	public static bool IsAxisAlignedRectangle(ShapePath path, PathShape2 figure, Matrix transform)
	{
		return IsRectangle(GetTransformedCorners(path, figure, transform));
	}

	/// <summary>
	/// Compares the first four corners by exact equality, and a fifth, closing corner is ignored. A
	/// vertical first edge requires edge 2-3 to be vertical and edges 3-0 and 1-2 to be horizontal;
	/// a horizontal first edge mirrors that.
	/// </summary>
	private static bool IsRectangle(IList<Point2D> corners)
	{
		if (corners[0].X() == corners[1].X())
		{
			if (corners[2].X() == corners[3].X())
			{
				if (corners[0].Y() == corners[3].Y())
				{
					return corners[1].Y() == corners[2].Y();
				}
			}

			return false;
		}

		if (corners[0].Y() == corners[1].Y())
		{
			if (corners[2].Y() == corners[3].Y())
			{
				if (corners[0].X() == corners[3].X())
				{
					return corners[1].X() == corners[2].X();
				}
			}

			return false;
		}

		return false;
	}

	/// <summary>
	/// Collects the start point and then each segment's value, passing each through the path's own
	/// transform first and then the supplied one.
	/// </summary>
	public static IList<Point2D> GetTransformedCorners(ShapePath path, PathShape2 figure, Matrix transform)
	{
		List<Point2D> corners = new List<Point2D>();
		corners.Add(TransformPoint(figure.GetStartPoint(), new Matrix[] { path.GetTransform(), transform }));

		foreach (PairedValue segment in figure.GetSegments())
		{
			corners.Add(TransformPoint(segment.GetValue(), new Matrix[] { path.GetTransform(), transform }));
		}

		return corners;
	}

	/// <summary>
	/// The shape's transform is appended before the action runs, so the action receives the
	/// combined matrix.
	/// </summary>
	public static void InvokeWithTransform(AnchoredShape shape, Matrix transform, Action<ContentContainer, Matrix> action)
	{
		transform.Append(in shape.Transform);
		action(shape.GetContent(), transform);
	}

	public static void InvokeForNode(FormNode node, Matrix transform, Action<ContentContainer, Matrix> action)
	{
		InvokeWithTransform(node.GetShape(), ApplyNodeTransform(node, transform), action);
	}

	/// <summary>
	/// Appends the node's transform and then the form's media-box matrix, in that order;
	/// InvokeForNode appends the shape's transform after both.
	/// </summary>
	private static Matrix ApplyNodeTransform(this FormNode node, Matrix transform)
	{
		transform.Append(in node.Transform);
		FormXObject form = node.Form;
		Matrix mediaBox = form.GetMediaBox();
		transform.Append(in mediaBox);
		return transform;
	}

	#endregion
}

/// <summary>
/// Record of type 22 holding a label and a description.
/// </summary>
internal sealed class LabelRecord : RecordBase<LabelRecord>
{
	#region Fields

	private string label;
	private string description;

	#endregion

	#region Constructors

	public LabelRecord()
		: base(TypeKey)
	{
	}

	#endregion

	#region Constants

	private static readonly Validator<ushort>.EqualityValidator TypeKey = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 22);
	private static readonly Validator<ushort>.EqualityValidator SeparatorKey = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864748925), 62);

	#endregion

	#region Properties

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}

	public string GetDescription()
	{
		return this.description;
	}

	public void SetDescription(string value)
	{
		this.description = value;
	}

	#endregion

	#region Methods

	#region Public

	/// <summary>
	/// Uses the same text for both label and description.
	/// </summary>
	public static LabelRecord CreateFrom(string text)
	{
		LabelRecord record = new LabelRecord();

		record.InitializeDefault(TypeKey.GetValue());
		record.SetLabel(text);
		record.SetDescription(text);

		return record;
	}

	public static LabelRecord CreateEmpty()
	{
		LabelRecord record = new LabelRecord();

		record.InitializeDefault(TypeKey.GetValue());
		record.SetLabel(string.Empty);
		record.SetDescription(string.Empty);

		return record;
	}

	public override LabelRecord Clone()
	{
		LabelRecord record = new LabelRecord();

		record.InitializeDefault(this.GetDefault());
		record.SetLabel(this.GetLabel());
		record.SetDescription(this.GetDescription());

		return record;
	}

	#endregion

	#region Protected

	/// <summary>
	/// Writes the label with a null encoding argument, then the separator value 62, then the
	/// description as UTF-16; changing this order changes the written layout.
	/// </summary>
	protected override void WriteFields(PaddedStringWriter writer)
	{
		writer.WritePaddedString(this.GetLabel(), null, true, false, 1);
		writer.Write(SeparatorKey.GetValue());
		writer.WritePaddedString(this.GetDescription(), Encoding.Unicode, true, false, 1);
	}

	#endregion
	#endregion
}

#pragma warning restore 1591
