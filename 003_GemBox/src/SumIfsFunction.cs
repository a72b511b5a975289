/// <summary>
/// Sums the cells of the first range wherever every criteria range matches its criterion at the
/// same row and column. The arguments are the sum range followed by pairs of range and criterion.
/// Criteria are built for the evaluating cell, every range must match the sum range's size, and any
/// CodedException becomes the returned error value.
/// </summary>
internal sealed class SumIfsFunction : IImageMixer {
    #region Constructors
    public SumIfsFunction() {
    }
    #endregion
    #region Fields
    public static IImageMixer Instance = new SumIfsFunction();
    #endregion
    #region IImageMixer Members
    public Expression Evaluate(Expression[] arguments, EvalContext context) {
        IGridMatrix[] criteriaRanges;
        int argumentIndex;
        int criteriaIndex;
        Comparer2[] criteria;

        // At least one pair must follow the sum range, so the count must be odd and at least 3: 5
        // arguments give 2 pairs, while 4 would leave a range without its criterion.
        if (arguments.Length < 3 || arguments.Length % 2 == 0)
            return ErrorValue.Value;

        try {
            IGridMatrix sumRange = ToMatrix(arguments[0]);

            criteriaRanges = new IGridMatrix[(arguments.Length - 1) / 2];
            criteria = new Comparer2[criteriaRanges.Length];

            argumentIndex = 1;
            criteriaIndex = 0;

            while (argumentIndex < arguments.Length) {
                criteriaRanges[criteriaIndex] = ToMatrix(arguments[argumentIndex]);
                // Each criterion is created with the evaluating cell's row and column.
                criteria[criteriaIndex] = PairMinimum.Create(arguments[argumentIndex + 1], context.GetRow(), context.GetColumn());

                argumentIndex += 2;
                criteriaIndex += 1;
            }

            // Sizes are checked only after every argument has converted, so an argument that is
            // not a range reports ErrorValue.Value before any size mismatch is found.
            ValidateSizes(criteriaRanges, sumRange);

            return new NumberValue(SumMatching(criteriaRanges, criteria, sumRange));
        } catch (CodedException exception) {
            return exception.Error();
        }
    }
    #endregion
    #region Methods
    void ValidateSizes(IGridMatrix[] ranges, IGridMatrix sumRange) {
        foreach (IGridMatrix range in ranges) {
            // Row and column counts must both be equal, so a 3x1 range against a 1x3 sum range
            // fails.
            if (range.GetRowCount() != sumRange.GetRowCount() || range.GetColumnCount() != sumRange.GetColumnCount())
                throw CodedException.CreateDefault();
        }
    }
    static double SumMatching(IGridMatrix[] ranges, Comparer2[] criteria, IGridMatrix sumRange) {
        int row, column, criteriaIndex;
        double sum;
        bool matches;
        int rowCount = sumRange.GetRowCount();
        int columnCount = sumRange.GetColumnCount();
        sum = 0;

        for (row = 0; row < rowCount; row++) {
            for (column = 0; column < columnCount; column++) {
                matches = true;
                // Criteria are combined with AND, and the first failed match skips the rest for
                // that cell.
                for (criteriaIndex = 0; criteriaIndex < ranges.Length; criteriaIndex++) {
                    IGridMatrix range = ranges[criteriaIndex];

                    if (!criteria[criteriaIndex].Matches(range.GetColumn(row, column))) {
                        matches = false;
                        break;
                    }
                }

                if (matches)
                    sum += GetNumber(sumRange, row, column);
            }
        }

        return sum;
    }
    /// <summary>
    /// Only NumberValue cells add to the total, and any other value counts as 0.
    /// </summary>
    static double GetNumber(IGridMatrix matrix, int row, int column) {
        Expression value = matrix.GetColumn(row, column);

        if (value is NumberValue)
            return ((NumberValue)value).GetValue();

        return 0;
    }
    /// <summary>
    /// A matrix passes through unchanged, a reference yields its GetSubMatrix(0, 0, 0, 0), and
    /// anything else raises ErrorValue.Value.
    /// </summary>
    static IGridMatrix ToMatrix(Expression argument) {
        if (argument is IGridMatrix)
            return (IGridMatrix)argument;
        if (argument is ReferenceValue)
            return ((ReferenceValue)argument).GetSubMatrix(0, 0, 0, 0);
        throw new CodedException(ErrorValue.Value);
    }
    #endregion
}
