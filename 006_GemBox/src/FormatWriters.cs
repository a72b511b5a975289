/*
 * A static two-level table. An outer key maps to an inner dictionary, and each inner key maps to
 * the list of SaveFormat values it permits. Both levels of keys come from the resource string
 * table.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Diagnostics.Tracing;
using System.Text;

internal static class FormatWriters
{
    public static readonly IDictionary<string,
            IDictionary<string, IList<SaveFormat>>> ExportFormats =
        new Dictionary<string, IDictionary<string, IList<SaveFormat>>>
        {

            {
                ResourceStrings.GetString(-1865046160), new Dictionary<string, IList<SaveFormat>>
                {
                    { ResourceStrings.GetString(-1865046169), new List<SaveFormat>(3)
                        {
                            SaveFormat.WriteXlsx, SaveFormat.WriteXls, SaveFormat.WriteImage
                        }
                    },

                    { ResourceStrings.GetString(-1865329204), new List<SaveFormat>(2)
                        { SaveFormat.WriteDocx, SaveFormat.WriteImage }
                    },
                    { ResourceStrings.GetString(-1865046162), new List<SaveFormat>(2)
                        { SaveFormat.WritePptx, SaveFormat.WriteImage }
                    },

                    { ResourceStrings.GetString(-1865303306),
                        new List<SaveFormat>() },
                    { ResourceStrings.GetString(-1865303407), new List<SaveFormat>(1)
                        { SaveFormat.All }
                    },

                    { ResourceStrings.GetString(-1865011099), new List<SaveFormat>(1)
                        { SaveFormat.All }
                    }
                }
            }
        };
}
