/// <summary>
/// Folds boolean values from formula arguments into one result, and leaves the starting value and
/// the combining step to subclasses through InitialValue and Combine. Evaluate rejects an empty
/// argument list. Aggregate then walks ranges cell by cell, reference items in index order and
/// plain values directly, and converts each one through ValueConverter3.ToNullableBool. Blank cells
/// are skipped, and so is text inside ranges or references. If no usable value turns up, or a
/// conversion raises a coded error, Evaluate returns that error value instead of a boolean.
/// </summary>
internal abstract class BoolOperationBase : CalcFunctionBase {
    protected abstract bool InitialValue();

    protected abstract bool Combine(bool p0, bool p1);

    protected BoolOperationBase() {}

    private bool Aggregate(Expression[] args) {
        bool result = InitialValue();
        Expression arg;
        bool found = false;
        {
            int argIndex = 0;
            System.Nullable<bool> value;
            int column;
            int row;
            int index;
            IRange range;
            ReferenceValue reference;
            int argCount = args.Length;
            for (; argIndex < argCount; argIndex++) {
                arg = args[argIndex];
                if ((object)arg is IRange) {
                    range = (IRange)(object)arg;
                    int columnCount = range.GetColumnCount();
                    int rowCount = range.GetRowCount();
                    for (column = 0; column < columnCount; column++) {
                        for (row = 0; row < rowCount; row++) {
                            // Cells are read column by column with rows innermost, and text is
                            // ignored because ignoreText is true.
                            value = ValueConverter3.ToNullableBool(range.GetCell(column, row), true);
                            if (value.HasValue) {
                                result = Combine(result, System.Convert.ToBoolean((object)value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
                                found = true;
                            }
                        }
                    }
                } else if ((object)arg is ReferenceValue) {
                    reference = (ReferenceValue)(object)arg;
                    for (index = reference.FirstIndex(); index <= reference.LastIndex(); index++) {
                        value = ValueConverter3.ToNullableBool(reference.GetItem(index), true);
                        if (value.HasValue) {
                            result = Combine(result, value.Value);
                            found = true;
                        }
                    }
                } else {
                    // A direct BlankValue argument gives no value, so it neither changes the
                    // result nor counts as found.
                    if ((object)arg == (object)BlankValue.Instance) {
                        value = default(System.Nullable<bool>);
                    } else {
                        // Direct values pass ignoreText false, so text must match one of the
                        // boolean labels or it raises the Value error.
                        value = ValueConverter3.ToNullableBool(arg, false);
                    }
                    if (value.HasValue) {
                        result = Combine(result, System.Convert.ToBoolean((object)value, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
                        found = true;
                    }
                }
            }
        }
        // When no boolean was found at all, for example with only blanks or text-filled ranges,
        // the Value error is raised.
        if (!found) {
            throw new CodedException(ErrorValue.Value);
        }
        return result;
    }

    public Expression Evaluate(Expression[] args, int row, int column) {
        if (args.Length < 1) {
            return ErrorValue.Value;
        }
        bool result;
        try {
            result = Aggregate(args);
        } catch (CodedException exception) {
            return exception.Error();
        }
        return BooleanOperand.FromBool(result);
    }
}
