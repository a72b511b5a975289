/// <summary>
/// A four-child tree node that, once subdivided with two edges, ends up with a non-negative
/// parameter on each leaf. Constructing it with values runs ComputeParameters. That method
/// repeatedly takes the first leaf, in child order, whose parameter is unset. It builds two
/// coefficient arrays for the leaf by applying each ancestor's edge split from the leaf upward,
/// then stores the product of the two arrays' Euclidean norms. A parameter of −1 means unset, and a
/// subdivided node is set to 0 once its fourth child is done.
/// </summary>
internal sealed class SubdivisionNode : TreeNodeBase
{
    public SubdivisionNode ParentNode;
    public SubdivisionNode FirstChild;
    public SubdivisionNode SecondChild;
    public SubdivisionNode ThirdChild;
    public SubdivisionNode FourthChild;

    public Edge FirstEdge;
    public Edge SecondEdge;
    /// <summary>
    /// Every check treats a negative value as unset, so −1 marks nodes still waiting for a
    /// parameter.
    /// </summary>
    public float Parameter = -1;
    public float Distance;

    public SubdivisionNode()
    {
    }

    public SubdivisionNode(int first, int second, int third, int fourth, int fifth, TreeValue[] firstValues, TreeValue[] secondValues) : base(first, second, third, fourth, fifth, firstValues, secondValues)
    {
        this.ComputeParameters();
    }

    public override TreeNodeBase GetParent()
    {
        return this.ParentNode;
    }

    public override TreeNodeBase GetFirstChild()
    {
        return this.FirstChild;
    }

    public override TreeNodeBase GetSecondChild()
    {
        return this.SecondChild;
    }

    public override TreeNodeBase GetThirdChild()
    {
        return this.ThirdChild;
    }

    public override TreeNodeBase GetFourthChild()
    {
        return this.FourthChild;
    }

    public override TreeValue GetStartCurve()
    {
        return this.FirstEdge;
    }

    public override TreeValue GetStartCurveAgain()
    {
        return this.FirstEdge;
    }

    protected internal override TreeNodeBase Subdivide(TreeValue first, TreeValue second)
    {
        // A node subdivides only once; a second call throws.
        if (this.IsSubdivided)
            throw new System.ArgumentException();

        this.IsSubdivided = true;

        this.FirstEdge = (Edge)first;
        this.SecondEdge = (Edge)second;

        this.FirstChild = new SubdivisionNode();
        this.ThirdChild = new SubdivisionNode();
        this.SecondChild = new SubdivisionNode();
        this.FourthChild = new SubdivisionNode();

        this.FirstChild.ParentNode = this;
        this.SecondChild.ParentNode = this;
        this.ThirdChild.ParentNode = this;
        this.FourthChild.ParentNode = this;

        // Runs once all four children exist and point back to this node.
        this.OnSubdivided();
        return this.FirstChild;
    }

    /// <summary>
    /// A leaf starts with [1] and [1]. On the way back up, each ancestor splits the first array by
    /// column (lower for the first and third child, upper for the second and fourth) and the second
    /// by row (lower for the first two, upper for the last two). For a leaf that is the root's
    /// second child, this gives FirstEdge.SplitUpper([1]) and SecondEdge.SplitLower([1]).
    /// </summary>
    private void CollectCoefficients(float[][] coefficients)
    {
        // Called only on nodes with an unset parameter; reaching a finished node is an error.
        if (this.Parameter >= 0)
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1865215001));

        if (!this.IsSubdivided)
        {
            coefficients[0] = new float[1];
            coefficients[0][0] = 1;
            coefficients[1] = new float[1];
            coefficients[1][0] = 1;
        }
        else if (this.FirstChild.Parameter < 0)
        {
            this.FirstChild.CollectCoefficients(coefficients);
            coefficients[0] = this.FirstEdge.SplitLower(coefficients[0], null);
            coefficients[1] = this.SecondEdge.SplitLower(coefficients[1], null);
        }
        else if (this.SecondChild.Parameter < 0)
        {
            this.SecondChild.CollectCoefficients(coefficients);
            coefficients[0] = this.FirstEdge.SplitUpper(coefficients[0], null);
            coefficients[1] = this.SecondEdge.SplitLower(coefficients[1], null);
        }
        else if (this.ThirdChild.Parameter < 0)
        {
            this.ThirdChild.CollectCoefficients(coefficients);
            coefficients[0] = this.FirstEdge.SplitLower(coefficients[0], null);
            coefficients[1] = this.SecondEdge.SplitUpper(coefficients[1], null);
        }
        else if (this.FourthChild.Parameter < 0)
        {
            this.FourthChild.CollectCoefficients(coefficients);
            coefficients[0] = this.FirstEdge.SplitUpper(coefficients[0], null);
            coefficients[1] = this.SecondEdge.SplitUpper(coefficients[1], null);
        }
        else
        {
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1865215001));
        }
    }

    /// <summary>
    /// Descends to the same leaf as CollectCoefficients, since both pick the first child with a
    /// negative Parameter in the same order.
    /// </summary>
    private void AssignParameter(float value)
    {
        if (this.Parameter >= 0)
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1865215001));

        if (!this.IsSubdivided)
        {
            this.Parameter = value;
            return;
        }

        if (this.FirstChild.Parameter < 0)
            this.FirstChild.AssignParameter(value);
        else if (this.SecondChild.Parameter < 0)
            this.SecondChild.AssignParameter(value);
        else if (this.ThirdChild.Parameter < 0)
            this.ThirdChild.AssignParameter(value);
        else if (this.FourthChild.Parameter < 0)
        {
            this.FourthChild.AssignParameter(value);
            // Only the fourth child finishing marks its parent with 0, so parents skip the whole
            // subtree from then on.
            if (this.FourthChild.Parameter >= 0)
                this.Parameter = 0;
        }
        else
            throw new System.InvalidOperationException(ResourceStrings.GetString(-1865215001));
    }

    private void ComputeParameters()
    {
        var coefficients = new float[2][];

        // Each pass sets exactly one leaf. An unsubdivided root ends after one pass, and a
        // subdivided one ends when its fourth child completes.
        while (this.Parameter < 0)
        {
            this.CollectCoefficients(coefficients);

            double sum = 0;
            // The squares are summed in double. The value is the norm of the first array times the
            // norm of the second, so an unsubdivided root gets 1 · 1 = 1.
            for (var i = coefficients[0].Length - 1; i >= 0; i--)
                sum += coefficients[0][i] * coefficients[0][i];
            var value = (float)System.Math.Sqrt(sum);

            sum = 0;
            for (var j = coefficients[1].Length - 1; j >= 0; j--)
                sum += coefficients[1][j] * coefficients[1][j];
            value = value * (float)System.Math.Sqrt(sum);

            // The old arrays are dropped before the next pass; the leaf case assigns fresh ones
            // anyway.
            coefficients[0] = null;
            coefficients[1] = null;

            this.AssignParameter(value);
        }
    }
}
