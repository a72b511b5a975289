/// <summary>
/// Ordered sample points with strictly increasing positive positions and non-negative weights,
/// followed by an implicit point at the base step with weight zero. AddPoint grows both arrays
/// together by five slots when they are full. Each point adds one plus its weight to TotalWeight,
/// which starts at 1.
/// </summary>
internal sealed class SampledCurve {
    internal float BaseStep;
    internal int PointCount;
    internal int TotalWeight = 1;
    internal float[] Positions = new float[10];
    internal int[] Weights = new int[10];
    public SampledCurve(float baseStep) {
        if (baseStep <= 0f) {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898349328));
        }
        BaseStep = baseStep;
    }
    public float GetBaseStep() {
        return BaseStep;
    }
    public int GetTotalWeight() {
        return TotalWeight;
    }
    /// <summary>
    /// Counts the implicit final point. Example: with base step 10 and points (2, 3) and (5, 0),
    /// the length is 3, GetPosition(2) is 10, GetWeight(2) is 0, and TotalWeight is 1 + 4 + 1 = 6.
    /// </summary>
    public int GetLength() {
        return PointCount + 1;
    }
    public float GetPosition(int index) {
        if (index >= PointCount) {
            return BaseStep;
        }
        return Positions[index];
    }
    public int GetWeight(int index) {
        if (index >= PointCount) {
            return 0;
        }
        return Weights[index];
    }
    public void AddPoint(float position, int weight) {
        if (position <= 0f) {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898349407));
        }
        if (weight < 0) {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898349429));
        }
        // Positions are not checked against the base step, only against the previous point.
        if (PointCount > 0 && Positions[PointCount - 1] >= position) {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898349440));
        }
        if (Positions.Length == PointCount) {
            float[] oldPositions = Positions;
            int[] oldWeights = Weights;
            Positions = new float[Positions.Length + 5];
            Weights = new int[Weights.Length + 5];
            System.Array.Copy(oldPositions, 0, Positions, 0, PointCount);
            System.Array.Copy(oldWeights, 0, Weights, 0, PointCount);
        }
        Positions[PointCount] = position;
        Weights[PointCount] = weight;
        PointCount++;
        TotalWeight += 1 + weight;
    }
}
