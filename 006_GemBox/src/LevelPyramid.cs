using System;

/// <summary>
/// Tag tree: each level halves the grid (rounding up) until 1x1; nodes are stored column-major,
/// x*height+y.
/// </summary>
internal sealed class LevelPyramid
{
    // The dimensions.
    protected internal int height;
    protected internal int width;

    // The number of levels in the tree.
    protected internal int levelCount;

    // Values of the tree nodes.
    protected internal int[][] distances;

    // Current lower bounds of the tree nodes.
    protected internal int[][] lengths;

    public LevelPyramid(int width, int height)
    {
        if (height < 0 || width < 0)
            throw new ArgumentException();
        // Set dimensions
        this.height = height;
        this.width = width;
        // Determine number of levels in tree.
        if (height == 0 || width == 0)
        {
            // Zero-sized trees need no levels.
            levelCount = 0;
        }
        else
        {
            levelCount = 1;
            // For 5x3: 5x3, 3x2, 2x1, 1x1, giving four levels.
            while (width != 1 || height != 1)
            {
                height = (height + 1) >> 1;
                width = (width + 1) >> 1;
                levelCount += 1;
            }
        }

        // Allocate memory.
        distances = new int[levelCount][];
        lengths = new int[levelCount][];

        // Initialize the tree levels.
        height = this.height;
        width = this.width;
        for (int level = 0; level < levelCount; level++)
        {
            distances[level] = new int[(width * height)];
            // Values start at int.MaxValue, meaning not yet known.
            ArrayFiller.Fill(distances[level], int.MaxValue);
            lengths[level] = new int[(width * height)];
            height = (height + 1) >> 1;
            width = (width + 1) >> 1;
        }
    }

    public int GetHeight() => height;

    public int GetWidth() => width;

    /// <summary>
    /// Decodes the value at the given position from the top of the tree
    /// down, reading bits until the given threshold is reached.
    /// </summary>
    public int ComputeCost(int x, int y, int max, BitReader bbox)
    {
        // Negative x or y is not rejected here and would fail on array access.
        if (x >= width || y >= height || max < 0)
            throw new ArgumentException();

        // Start at the top level of the tree.
        int level = levelCount - 1;

        // Lower bound inherited from the parent node.
        int parentBound = lengths[level][0];

        int bound;
        int value;
        // Column-major index at this level; the level's height is the ceiling of height divided by
        // 2^level.
        int index = (x >> level) * (height + (1 << level) - 1 >> level) + (y >> level);
        for (; ; )
        {
            bound = lengths[level][index];
            value = distances[level][index];

            // Choose the greater of the node's bound and the parent's bound.
            if (bound < parentBound)
                bound = parentBound;

            // Read bits until the threshold is reached or the value is known.
            while (max > bound)
            {
                // A 0 bit raises the bound; a 1 bit fixes the value at the current bound. Once the
                // value is known the bound jumps to max.
                if (value >= bound)
                {
                    if (bbox.ReadBit() == 0)
                    {
                        bound++;
                    }
                    else
                    {
                        value = bound++;
                    }
                }
                else
                {
                    bound = max;
                    break;
                }
            }

            lengths[level][index] = bound;
            distances[level][index] = value;

            if (level <= 0)
                break;

            // Children inherit the smaller of this node's bound and value as their lower bound.
            parentBound = bound < value ? bound : value;
            level--;
            index = (x >> level) * (height + (1 << level) - 1 >> level) + (y >> level);
        }

        return value;
    }

    /// <summary>
    /// Returns the value stored at the given position.
    /// </summary>
    public int GetValue(int x, int y)
    {
        if (x >= width ||
            y >= height)
            throw new ArgumentException();

        // Valid only after ComputeCost has decoded this position; otherwise returns int.MaxValue.
        return distances[0][x * height + y];
    }
}
