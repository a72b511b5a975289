/*
 * Exception that gathers several validation failures into one message, listing each with its XML
 * path, and takes its help link from the first failure, so the array needs at least one entry.
 */
#nullable disable
using System;
using System.Globalization;
using System.Linq;

internal sealed class AggregateFailureException : InvalidOperationException
{
    internal AggregateFailureException(CryptoHelpers[] exceptions) : base(GetMessage(exceptions))
    {
        this.HelpLink = exceptions[0].__n9f30279cbcd55e83cb5f79bf();
    }

    private static string GetMessage(CryptoHelpers[] exceptions)
    {
        string all = RangeFormatter.bqkm(exceptions.Select(e => string.Format(CultureInfo.InvariantCulture, "XML path: {0}, {1}", e.__n6f32276defb12aad013cbbe5(), e.__n9f30279cbcd55e83cb5f79bf())), Environment.NewLine, false);

        return "Encountered validation errors:" + Environment.NewLine + all + Environment.NewLine;
    }
}
