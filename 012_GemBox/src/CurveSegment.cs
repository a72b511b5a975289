/*
 * Builds a four-way tree of segments and gives every leaf an arcLength computed from its position
 * in the tree. Splitting a node with __nd200ddec438c1d70952f1612 sets the abne flag, stores its
 * two points, creates four linked children and returns the first one. ComputeArcLengths then
 * finishes one leaf per pass. CollectWeights and AssignArcLength both go down to the first
 * unfinished leaf, the first by producing a pair of vectors and the second by storing the number
 * derived from them. A negative arcLength marks a node as unfinished.
 */
using System;

internal sealed class CurveSegment : CurveNode
{
    public CurveSegment Parent;

    public CurveSegment FirstChild;

    public CurveSegment SecondChild;

    public CurveSegment ThirdChild;

    public CurveSegment FourthChild;

    public dwe StartPoint;

    public dwe EndPoint;

    public float flatness;

    /// <summary>
    /// A value of -1 means the node is not finished yet. Both walks only go into children that are
    /// still negative. A split node is set to 0, not to a length, once its fourth child is
    /// finished.
    /// </summary>
    public float arcLength = -1.0f;

    public CurveSegment() { }

    public CurveSegment(
        int startX, int startY, int endX, int endY, int level, BoundsBase[] startBounds, BoundsBase[] endBounds
    ) : base(startX, startY, endX, endY, level, startBounds, endBounds)
    {
        // This runs after the base constructor, so any children that exist by then are filled in
        // before the object is returned.
        ComputeArcLengths();
    }

    public override CurveNode GetParent() => Parent;

    public override CurveNode GetFirstChild() => FirstChild;

    public override CurveNode GetSecondChild() => SecondChild;

    public override CurveNode GetThirdChild() => ThirdChild;

    public override CurveNode GetFourthChild() => FourthChild;

    public override BoundsBase GetStartPoint() => StartPoint;

    public override BoundsBase GetEndPoint() => EndPoint;

    protected internal override CurveNode __nd200ddec438c1d70952f1612(BoundsBase start, BoundsBase end)
    {
        // A node can be split only once; a second call throws.
        if (abne)
            throw new ArgumentException();

        abne = true;
        
        // The double cast compiles for any BoundsBase, but it throws InvalidCastException at run
        // time unless the argument really is a dwe.
        StartPoint = (dwe) (object) start;
        EndPoint = (dwe) (object) end;

        FirstChild = new CurveSegment();
        ThirdChild = new CurveSegment();
        SecondChild = new CurveSegment();
        FourthChild = new CurveSegment();

        FirstChild.Parent = this;
        SecondChild.Parent = this;
        ThirdChild.Parent = this;
        FourthChild.Parent = this;

        __n84d6c60d1667f01051a2646d();
        
        return FirstChild;
    }

    /// <summary>
    /// Picks the first child with a negative arcLength, trying First, Second, Third and Fourth in
    /// that order, and recurses into it. At the leaf both vectors become {1}. Each ancestor then
    /// maps values[0] through its StartPoint and values[1] through its EndPoint. It uses
    /// __n48e0f61e29ee7e3d04bfa7e6 or __n423975f7b21f199404e48330, depending on which child was
    /// taken, so the result depends on the whole path from the root.
    /// </summary>
    private void CollectWeights(float[][] values)
    {
        if (arcLength < 0.0)
        {
            if (abne)
            {
                if (FirstChild.arcLength < 0.0)
                {
                    FirstChild.CollectWeights(values);

                    values[0] = StartPoint.__n48e0f61e29ee7e3d04bfa7e6(values[0], null);
                    values[1] = EndPoint.__n48e0f61e29ee7e3d04bfa7e6(values[1], null);
                }
                else if (SecondChild.arcLength < 0.0)
                {
                    SecondChild.CollectWeights(values);

                    values[0] = StartPoint.__n423975f7b21f199404e48330(values[0], null);
                    values[1] = EndPoint.__n48e0f61e29ee7e3d04bfa7e6(values[1], null);
                }
                else if (ThirdChild.arcLength < 0)
                {
                    ThirdChild.CollectWeights(values);

                    values[0] = StartPoint.__n48e0f61e29ee7e3d04bfa7e6(values[0], null);
                    values[1] = EndPoint.__n423975f7b21f199404e48330(values[1], null);
                }
                else if (FourthChild.arcLength < 0)
                {
                    FourthChild.CollectWeights(values);

                    values[0] = StartPoint.__n423975f7b21f199404e48330(values[0], null);
                    values[1] = EndPoint.__n423975f7b21f199404e48330(values[1], null);
                }
                else
                {
                    // This is reached only when a split node is still unfinished while all four of
                    // its children are finished.
                    throw new InvalidOperationException(StringResources.GetString(1104389560));
                }
            }
            else
            {
                values[0] = new float[1];
                values[0][0] = 1.0f;

                values[1] = new float[1];
                values[1][0] = 1.0f;
            }
        }
        else
        {
            throw new InvalidOperationException(StringResources.GetString(1104389560));
        }
    }

    /// <summary>
    /// Follows the same branch choices as CollectWeights, so the value lands on the leaf that was
    /// just visited. Only the fourth-child branch passes completion upward. When that child becomes
    /// non-negative, this node is set to 0, which can in turn finish its own parent.
    /// </summary>
    private void AssignArcLength(float value)
    {
        if (arcLength < 0.0)
        {
            if (abne)
            {
                if (FirstChild.arcLength < 0.0)
                {
                    FirstChild.AssignArcLength(value);
                }
                else if (SecondChild.arcLength < 0.0)
                {
                    SecondChild.AssignArcLength(value);
                }
                else if (ThirdChild.arcLength < 0)
                {
                    ThirdChild.AssignArcLength(value);
                }
                else if (FourthChild.arcLength < 0)
                {
                    FourthChild.AssignArcLength(value);

                    if (FourthChild.arcLength >= 0.0)
                        arcLength = 0.0f;
                }
                else
                {
                    throw new InvalidOperationException(StringResources.GetString(1104389560));
                }
            }
            else
            {
                arcLength = value;
            }
        }
        else
        {
            throw new InvalidOperationException(StringResources.GetString(1104389560));
        }
    }

    /// <summary>
    /// Each pass finishes exactly one leaf. The loop ends when the root itself becomes
    /// non-negative.
    /// </summary>
    private void ComputeArcLengths()
    {
        float[][] values = new float[2][];

        while (arcLength < 0.0)
        {
            CollectWeights(values);

            double angle = 0.0;

            // The value is the Euclidean norm of values[0] times the norm of values[1]. For an
            // unsplit node both vectors are {1}, which gives 1 × 1 = 1.
            for (int i = values[0].Length - 1; i >= 0; --i)
                angle += values[0][i] * values[0][i];

            float alpha = (float) System.Math.Sqrt(angle);

            angle = 0.0;

            for (int i = values[1].Length - 1; i >= 0; --i)
                angle += values[1][i] * values[1][i];

            alpha *= (float) System.Math.Sqrt(angle);

            values[0] = null;
            values[1] = null;

            AssignArcLength(alpha);
        }
    }
}
