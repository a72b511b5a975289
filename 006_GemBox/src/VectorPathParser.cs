/*
 * Reads a custom shape's vertex list, segment-info list and bounds from an attribute map and turns
 * them into a CustomGeometry. Both lists are semicolon-separated arrays with a leading
 * element-size field and an element-count field. Vertices are parsed as "(x,y)" pairs and segment
 * entries as 16-bit words. BuildGeometry walks the words in order, taking a command from the top 3
 * bits and a count from the low 13 bits, and consumes vertices as it goes. Any malformed part
 * makes the parse return false with a null geometry, rather than a partial shape.
 */
using System.Globalization;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;

internal static class VectorPathParser
{
    internal static bool TryParsePath(AttributeMap shape, out CustomGeometry geometry)
    {
        geometry = null;

        // Construct path from custom shape and return null if it fails.
        if (!TryReadVertices(shape, out var points) ||
            !TryReadSegmentInfo(shape, out var segmentInfo))
        {
            return false;
        }

        // Get shape coordinates.
        if (!TryReadBounds(shape, out var boundingRect))
        {
            // Cannot read shape coordinates.
            return false;
        }

        // Bounds attributes that are absent default to 0, 0, 21600, 21600, but a value that is
        // present and does not parse as an integer fails.
        return BuildGeometry(points, segmentInfo, boundingRect, out geometry);
    }

    private static bool BuildGeometry(Point[] points, ushort[] segmentInfo, Rectangle boundingRect, out CustomGeometry geometry)
    {
        geometry = null;

        var boundingBoxWidth = (long) boundingRect.Width;
        var boundingBoxHeight = (long) boundingRect.Height;

        // A right edge not greater than the left, or a bottom not greater than the top, fails
        // here.
        if (boundingBoxWidth <= 0 || boundingBoxHeight <= 0)
        {
            // Cannot read shape size.
            return false;
        }

        var figures = new List<GeometryPath>();

        GeometryPath? figure = null;
        GeometryPath.FigureBuilder? segment = null;
        // moveToStarted rejects drawing commands before the first MoveTo. allFiguresEnded records
        // that End was seen, after which only MoveTo is allowed.
        bool moveToStarted = false;
        bool allFiguresEnded = false;

        int i = 0;
        foreach (var command in segmentInfo)
        {
            // For example, 0x4000 >> 13 is 2 (MoveTo) with a count of 0, and 0x2003 is CurveTo
            // with a count of 3.
            var commandType = (PathCommand) (command >> 13);
            int count = command & 0x1FFF;

            if (allFiguresEnded && commandType != PathCommand.MoveTo)
            {
                return false;
            }

            switch (commandType)
            {
                case PathCommand.MoveTo:

                    // MoveTo consumes one vertex, and its count field must be 0.
                    if (count != 0 || i >= points.Length)
                    {
                        return false;
                    }

                    // A MoveTo after End starts a new figure, while a MoveTo inside an open figure
                    // adds a point to the same figure builder.
                    if (allFiguresEnded)
                    {
                        allFiguresEnded = false;
                        figure = null;
                        segment = null;
                        moveToStarted = false;
                    }

                    if (figure == null)
                    {
                        figure = new GeometryPath();
                        segment = figure.amjc();
                        // The figure's size is set from the bounds once, when the figure is
                        // created.
                        segment.amkg(boundingBoxWidth);
                        segment.amkh(boundingBoxHeight);
                    }

                    segment!.amkl(ToCoordinate(points[i++], boundingRect.Left, boundingRect.Top));

                    moveToStarted = true;
                    break;
                case PathCommand.LineTo:

                    // Checks that count vertices remain without computing i + count.
                    if (!moveToStarted || count == 0 || i > points.Length - count)
                    {
                        return false;
                    }

                    for (int l = 0; l < count; l++)
                    {
                        segment!.amkn(ToCoordinate(points[i++], boundingRect.Left, boundingRect.Top));
                    }

                    break;
                case PathCommand.CurveTo:
                    if (!moveToStarted || count == 0)
                    {
                        return false;
                    }

                    // Each curve uses three vertices; the cap keeps count * 3 within int.
                    const int maxCurveCount = int.MaxValue / 3;
                    if (count > maxCurveCount)
                    {
                        return false;
                    }

                    var requiredPointCount = count * 3;
                    if (i > points.Length - requiredPointCount)
                    {
                        return false;
                    }

                    for (int l = 0; l < count; l++)
                    {
                        // Takes three consecutive vertices per curve, in list order.
                        segment!.amkp(
                            ToCoordinate(points[i++], boundingRect.Left, boundingRect.Top),
                            ToCoordinate(points[i++], boundingRect.Left, boundingRect.Top),
                            ToCoordinate(points[i++], boundingRect.Left, boundingRect.Top));
                    }

                    break;
                case PathCommand.Close:
                    // Close requires a count field of exactly 1.
                    if (!moveToStarted || count != 1)
                    {
                        return false;
                    }

                    segment!.amkm();
                    break;
                case PathCommand.End:
                    if (!moveToStarted || count != 0)
                    {
                        return false;
                    }

                    // A figure is added to the result only when End closes it.
                    segment!.amkr();
                    figures.Add(figure!);
                    allFiguresEnded = true;
                    break;
                case PathCommand.Escape:

                    // Escape needs an open figure, and its validity is decided by ApplyEscape.
                    if (!moveToStarted ||
                        !ApplyEscape(command, segment!))
                    {
                        return false;
                    }

                    break;
                case PathCommand.ClientEscape:
                case PathCommand.Invalid:
                default:
                    // not implemented
                    return false;
            }
        }

        // Succeeds only if the last figure was ended, every vertex was consumed and at least one
        // figure exists, so leftover vertices fail.
        if (!allFiguresEnded || i != points.Length || figures.Count == 0)
        {
            return false;
        }

        geometry = new CustomGeometry(figures.ToArray(), null, null, null, null, default(gsb));
        return true;
    }

    private static bool ApplyEscape(ushort escapeInfo, GeometryPath.FigureBuilder segment)
    {
        // Bits 8 to 12 hold the escape code, and the low byte must be zero. For example, 0xAA00
        // gives 0xAA & 0x1F = 10, which means no fill.
        int escapeCode = (escapeInfo >> 8) & 0x1F;

        if ((escapeInfo & 0x00FF) != 0)
            return false;

        switch (escapeCode)
        {
            case 10: // No fill.
                segment.amki(FillMode3.None);
                return true;
            case 11: // No stroke.
                segment.amkj(false);
                return true;

            // Known escape codes that need no handling.
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
                // Codes 12 to 19 are accepted without changing the figure; any other code fails
                // the whole parse.
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Subtracts the bounds' top-left corner in long arithmetic, so the difference of two int
    /// values cannot wrap before the conversion.
    /// </summary>
    private static SizePair ToCoordinate(Point point, int offsetX, int offsetY) => new SizePair((FixedCoord) ((long) point.X - offsetX), (FixedCoord) ((long) point.Y - offsetY));

    private static bool TryReadVertices(AttributeMap shape, out Point[] points)
    {
        // Point array.
        points = null;

        if (!TryReadString(shape, ResourceStrings.GetString(-1864903462), out var geometryPoints))
        {
            // Cannot read geometry points.
            return false;
        }

        // The leading field must be 4 or 8 for the vertex list, whereas the segment list requires
        // 2.
        if (!TryParseArray(geometryPoints, out var commandCount, out var geometryVertices) ||
            (commandCount != 4 && commandCount != 8))
        {
            // Cannot read geometry points.
            return false;
        }

        points = new Point[geometryVertices.Length];
        for (int i = 0; i < geometryVertices.Length; ++i)
        {
            var pointString = geometryVertices[i];

            // For example, "(100,-20)" splits into "(100" and "-20)". Once the parentheses are
            // checked, the first part loses its first character and the second loses its last,
            // giving (100, -20). A vertex with any other number of commas fails.
            var pointParts = pointString.Split(new char[] { ',' });

            if (StringExtensions.cvja(pointString, '(') && StringExtensions.cviy(pointString, ')') &&
                pointParts.Length == 2 &&
                int.TryParse(pointParts[0].Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var pointX))
            {
                var temp = pointParts[1];
                // Values from 0x80000000 to 0x8000007F, read as unsigned (int.MinValue up to
                // int.MinValue + 127), are rejected for either coordinate.
                if (int.TryParse(temp.Substring(0, temp.Length - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var pointY) &&
                    !IsReservedValue(pointX) &&
                    !IsReservedValue(pointY))
                {
                    points[i] = new Point(pointX, pointY);
                    continue;
                }
            }

            // On any bad vertex the partly filled array is dropped.
            points = null;
            // Cannot read geometry points.
            return false;
        }

        return true;
    }

    private static bool TryReadSegmentInfo(AttributeMap shape, out ushort[] segmentInfo)
    {
        // Segment info.
        if (!TryReadString(shape, ResourceStrings.GetString(-1864903479), out var segmentInfoString))
        {
            // Cannot read segment info.
            segmentInfo = null;
            return false;
        }

        // Parse segment info.
        if (!TryParseArray(segmentInfoString, out var commandCount, out var commandArguments) ||
            commandCount != 2)
        {
            // Cannot read segment info.
            segmentInfo = null;
            return false;
        }

        segmentInfo = new ushort[commandArguments.Length];
        for (int i = 0; i < commandArguments.Length; i++)
            if (!ushort.TryParse(commandArguments[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out segmentInfo[i]))
            {
                segmentInfo = null;
                // Cannot read segment info.
                return false;
            }

        return true;
    }

    private static bool TryParseArray(string input, out int commandCount, out string[] commandArguments)
    {
        // Trailing semicolons are trimmed first. For example, "2;3;a;b;c" gives commandCount 2,
        // count 3 and 5 parts (3 + 2), so the arguments are a, b and c. A count that does not
        // match the number of fields, or any empty argument, fails.
        string[] command = input.TrimEnd(new[] { ';' }).Split(new[] { ';' });

        if (command.Length < 3 || // Needs to have at least 3 parts: Type, arguments count and arguments.
            !int.TryParse(command[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out commandCount) ||
            !int.TryParse(command[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var count) ||
            count <= 0 ||
            command.Length != count + 2 ||
            command.Skip(2).Any(string.IsNullOrEmpty)) // There shouldn't be empty arguments.
        {
            commandCount = 0;
            commandArguments = null;
            return false;
        }

        commandArguments = command.Skip(2).ToArray();
        return true;
    }

    private static bool TryReadBounds(AttributeMap shape, out Rectangle boundingRect)
    {
        // Size of custom shape.
        if (!TryReadInt(shape, ResourceStrings.GetString(-1864905946), 0, out var l) || // left
            !TryReadInt(shape, ResourceStrings.GetString(-1864905944), 0, out var t) || // top
            !TryReadInt(shape, ResourceStrings.GetString(-1864905957), 21600, out var r) || // right
            !TryReadInt(shape, ResourceStrings.GetString(-1864905972), 21600, out var b)) // bottom
        {
            boundingRect = Rectangle.Empty;
            return false;
        }

        boundingRect = Rectangle.FromLTRB(l, t, r, b);
        return true;
    }

    private static bool TryReadInt(AttributeMap shape, string name, int defaultValue, out int value)
    {
        // An absent key returns true with the default. A present value that does not parse returns
        // false and leaves value at 0.
        value = defaultValue;

        // Parse as int if contains value
        return
            !shape.TryGetValue(name, out var v) ||
            int.TryParse(v?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
    }

    private static bool TryReadString(AttributeMap shape, string name, out string value)
    {
        // Find value by name.
        // Exists and is not null.
        if (shape.TryGetValue(name, out var s) &&
            !string.IsNullOrWhiteSpace(s?.ToString()))
        {
            // A fixed substring is removed from the value before it is parsed.
            value = s.ToString().Replace(ResourceStrings.GetString(-1865220374), string.Empty);
            return true;
        }

        value = null;
        return false;
    }

    private static bool IsReservedValue(int x) => (uint) x >= 0x80000000u && (uint) x <= 0x8000007Fu;

    /// <summary>
    /// The order matters: a segment word's top 3 bits are cast directly to this enum, so LineTo is
    /// 0 and Invalid is 7.
    /// </summary>
    private enum PathCommand
    {
        LineTo,
        CurveTo,
        MoveTo,
        Close,
        End,
        Escape,
        ClientEscape,
        Invalid
    }
}
