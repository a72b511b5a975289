/*
 * Chooses whether lines overwrite or merge in CAD publish output, with fixed values 0 and 1.
 */
using System.ComponentModel;

namespace Contracts.Data
{
    public enum CADPublishMergeSetting
    {
        [Description("Lines overwrite")]
        LinesOverwrite = 0,
        [Description("Lines merge")]
        LinesMerge = 1
    }
}
