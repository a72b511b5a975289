    /// <summary>
    /// Lookup function: finds the key in the first column of the area, then returns the value from
    /// the requested column.
    /// </summary>
    internal sealed class Evaluator : OperationDispatcher {

        /// <summary>
        /// Used when the fourth argument is left out, so Apply matches with this constant
        /// condition.
        /// </summary>
        private static Expression defaultCondition = BooleanOperand.True;

        public Evaluator() {
        }

        public override Expression Apply(int row, int col, Expression arg1, Expression arg2, Expression arg3) {
            return this.Format(row, col, arg1, arg2, arg3, defaultCondition);
        }

        public override Expression Format(int row, int col, Expression arg1, Expression arg2, Expression arg3, Expression arg4) {
            try {
                var rows = ValueConverter3.acfb(arg1, row, col);
                var areas = FormulaHelpers.AsRange(arg2);
                var direction = FormulaHelpers.EvaluateCondition(arg4, row, col);
                var area = FormulaHelpers.FindMatch(rows, FormulaHelpers.CreateColumnRange(areas, 0), direction);
                var index = FormulaHelpers.FindIndex(arg3, row, col);
                return this.GetColumn(areas, index).__ne071ac979366b27ae0ad0875(area);
            } catch (CodedException ex) {
                return ex.Error();
            }
        }

        /// <summary>
        /// A column index at or past the area width raises the alternate coded error.
        /// </summary>
        private IndexList GetColumn(IRange areas, int index) {
            if (index >= areas.__n8f46ca9a91c880aa6d72f76f())
                throw CodedException.CreateAlternate();

            return FormulaHelpers.CreateColumnRange(areas, index);
        }
    }
