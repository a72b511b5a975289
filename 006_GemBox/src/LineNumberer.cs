using System.Globalization;
using GemBox.Document;

/// <summary>
/// Maps start keys to number formats and returns the label for a zero-based line.
/// </summary>
internal sealed class LineNumberer : NodeDictionary<CachedNumber, LineNumberFormat>
{
    internal LineNumberer(ElementNode a)
        : base(a)
    {
        AnnotationExtensions.AttachDictionary(this, a.GetNode());
    }

    private protected override Operand GetValueNode(LineNumberFormat a) => a.GetNode();

    internal string GetLineNumber(CachedNumber a)
    {
        if (Count == 0)
            return (a.GetInt32() + 1).ToString(CultureInfo.InvariantCulture);

        CachedNumber startKey = a;
        LineNumberFormat format;

        // Without an exact key, the scan keeps the last entry met before the first key not below
        // a. So it finds the nearest lower start only if entries enumerate in ascending key order.
        if (!TryGetValue(a, out format))
        {
            using (var enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var entry = enumerator.Current;

                    if (entry.Key.GetInt32() >= a.GetInt32())
                        break;

                    format = entry.Value;
                    startKey = entry.Key;
                }
            }
        }

        if (format == null)
            return (a.GetInt32() + 1).ToString(CultureInfo.InvariantCulture);

        // Bullet.
        if (format.GetNumberStyle() == NumberStyle.Bullet)
            return format.Prefix ?? string.Empty;

        // Number.
        string number = NumberFormatter.Format(format.GetStartValue() + (a.GetInt32() - startKey.GetInt32()), format.GetNumberStyle(), ResourceStrings.GetString(-1865224156));
        return format.Prefix + number;
    }
}
