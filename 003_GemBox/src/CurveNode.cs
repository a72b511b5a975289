/// <summary>
/// Quadtree node that owns four children and a pair of convolution filters, and on construction
/// gives every leaf a threshold. Transform turns a leaf into an inner node holding the two filters
/// and four fresh children. ComputeThresholds repeatedly walks to the next leaf without a threshold
/// and builds that leaf's two kernels by convolving upward through each ancestor's filters. It then
/// stores the product of the two kernels' Euclidean norms in the leaf. A negative threshold means
/// unassigned, so every walk visits children in upper-left, upper-right, lower-left, lower-right
/// order.
/// </summary>
internal sealed class CurveNode : QuadTreeNode
{
	public CurveNode parentNode;

	public CurveNode upperLeftChild;

	public CurveNode upperRightChild;

	public CurveNode lowerLeftChild;

	public CurveNode lowerRightChild;

	public ConvolutionFilterBase startCurve;

	public ConvolutionFilterBase endCurve;

	/// <summary>
	/// -1 marks an unassigned node; a leaf then gets its norm product, and an inner node gets 0
	/// once its last child is done.
	/// </summary>
	public float threshold = -1f;

	public float weight;

	public CurveNode()
	{
	}

	public CurveNode(int a, int b, int c, int d, int e, ControlPoint[] f, ControlPoint[] g)
		: base(a, b, c, d, e, f, g)
	{
		ComputeThresholds();
	}

	public override QuadTreeNode __nab0adac63efd87a2d56a6e00()
	{
		return parentNode;
	}

	public override QuadTreeNode GetTopLeft()
	{
		return upperLeftChild;
	}

	public override QuadTreeNode GetTopRight()
	{
		return upperRightChild;
	}

	public override QuadTreeNode __nae594481b3914acafb31cdeb()
	{
		return lowerLeftChild;
	}

	public override QuadTreeNode GetBottomRight()
	{
		return lowerRightChild;
	}

	public override ControlPoint GetFirstFilter()
	{
		return startCurve;
	}

	public override ControlPoint __nedd05a0c2b98e91cd937255a()
	{
		return endCurve;
	}

	/// <summary>
	/// Splitting a node twice throws ArgumentException; the children start unassigned with null
	/// filters, and the upper-left one is returned.
	/// </summary>
	protected internal override QuadTreeNode Transform(ControlPoint a, ControlPoint b)
	{
		if (HasChildren)
		{
			throw new System.ArgumentException();
		}
		HasChildren = true;
		startCurve = (ConvolutionFilterBase)a;
		endCurve = (ConvolutionFilterBase)b;
		upperLeftChild = new CurveNode();
		lowerLeftChild = new CurveNode();
		upperRightChild = new CurveNode();
		lowerRightChild = new CurveNode();
		upperLeftChild.parentNode = this;
		upperRightChild.parentNode = this;
		lowerLeftChild.parentNode = this;
		lowerRightChild.parentNode = this;
		__n193acca1443032c42c919b0b();
		return upperLeftChild;
	}

	/// <summary>
	/// Fills a[0] and a[1] with the kernels of the first unassigned leaf below this node; throws
	/// when this node is already complete.
	/// </summary>
	private void GatherKernels(float[][] a)
	{
		if (threshold < 0f)
		{
			if (HasChildren)
			{
				if (upperLeftChild.threshold < 0f)
				{
					upperLeftChild.GatherKernels(a);
					// The start filter convolves left for the two left children and right for the
					// two right ones; the end filter convolves left for the upper children and
					// right for the lower ones.
					a[0] = startCurve.ConvolveLeft(a[0], null);
					a[1] = endCurve.ConvolveLeft(a[1], null);
				}
				else if (upperRightChild.threshold < 0f)
				{
					upperRightChild.GatherKernels(a);
					a[0] = startCurve.ConvolveRight(a[0], null);
					a[1] = endCurve.ConvolveLeft(a[1], null);
				}
				else if (lowerLeftChild.threshold < 0f)
				{
					lowerLeftChild.GatherKernels(a);
					a[0] = startCurve.ConvolveLeft(a[0], null);
					a[1] = endCurve.ConvolveRight(a[1], null);
				}
				else
				{
					if (!(lowerRightChild.threshold < 0f))
					{
						throw new System.InvalidOperationException(StringTable.GetLabel(-535650433));
					}
					lowerRightChild.GatherKernels(a);
					a[0] = startCurve.ConvolveRight(a[0], null);
					a[1] = endCurve.ConvolveRight(a[1], null);
				}
			}
			else
			{
				// A leaf starts from the one-element kernel {1} on both axes, which each
				// ancestor's convolution then widens.
				a[0] = new float[1];
				a[0][0] = 1f;
				a[1] = new float[1];
				a[1][0] = 1f;
			}
			return;
		}
		throw new System.InvalidOperationException(StringTable.GetLabel(-535650433));
	}

	private void AssignThreshold(float a)
	{
		if (threshold < 0f)
		{
			if (HasChildren)
			{
				if (upperLeftChild.threshold < 0f)
				{
					upperLeftChild.AssignThreshold(a);
				}
				else if (upperRightChild.threshold < 0f)
				{
					upperRightChild.AssignThreshold(a);
				}
				else if (lowerLeftChild.threshold < 0f)
				{
					lowerLeftChild.AssignThreshold(a);
				}
				else
				{
					if (!(lowerRightChild.threshold < 0f))
					{
						throw new System.InvalidOperationException(StringTable.GetLabel(-535650433));
					}
					lowerRightChild.AssignThreshold(a);
					// The lower-right child is visited last, so once it is assigned all four are,
					// and this node is marked complete with 0.
					if (lowerRightChild.threshold >= 0f)
					{
						threshold = 0f;
					}
				}
			}
			else
			{
				threshold = a;
			}
			return;
		}
		throw new System.InvalidOperationException(StringTable.GetLabel(-535650433));
	}

	private void ComputeThresholds()
	{
		int i;
		float[][] array = new float[2][];
		while (threshold < 0f)
		{
			GatherKernels(array);
			double num = 0.0;
			// Example: an unsplit node yields kernels {1} and {1}, whose norms are 1 and 1, so its
			// threshold becomes 1 and the loop ends.
			for (i = array[0].Length - 1; i >= 0; i--)
			{
				num += (float)(array[0][i] * (double)array[0][i]);
			}
			float num2 = (float)System.Math.Sqrt(num);
			num = 0.0;
			for (i = array[1].Length - 1; i >= 0; i--)
			{
				num += (float)(array[1][i] * (double)array[1][i]);
			}
			num2 *= (float)System.Math.Sqrt(num);
			array[0] = null;
			array[1] = null;
			AssignThreshold(num2);
		}
	}
}
