using System.Collections.Generic;

/// <summary>
/// Class <c>FormatWriterMap</c> contains the access kinds per format.
/// </summary>
internal static class FormatWriterMap
{
    /// <summary>
    /// The supported save output formats.
    /// </summary>
    public static readonly IDictionary<string, IDictionary<string, IList<AccessKind>>> WriterMap =
        new Dictionary<string, IDictionary<string, IList<AccessKind>>>
        {
            [StringPool.GetString(-1530324728)] = new Dictionary<string, IList<AccessKind>>
            {
                [StringPool.GetString(-1530324735)] =
                    new List<AccessKind>(3) { AccessKind.WriteXlsx, AccessKind.WriteXls, AccessKind.WriteImage },
                [StringPool.GetString(-1530324710)] = new List<AccessKind>(2) { AccessKind.WriteDocx, AccessKind.WriteImage },
                [StringPool.GetString(-1530324717)] = new List<AccessKind>(2) { AccessKind.WritePptx, AccessKind.WriteImage },
                [StringPool.GetString(-1530324700)] = new List<AccessKind>(),
                [StringPool.GetString(-1530310055)] = new List<AccessKind>(1) { AccessKind.All },
                [StringPool.GetString(-1530324675)] = new List<AccessKind>(1) { AccessKind.All }
            }
        };
}
