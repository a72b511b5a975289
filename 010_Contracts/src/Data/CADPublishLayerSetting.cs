/*
 * Enumerates how layers are used in CAD publish output, from no layers up to including OFF and
 * FROZEN layers.
 */
using System.ComponentModel;

namespace Contracts.Data
{
    /// <summary>
    /// Values are pinned at 0, 1 and 2, and Description gives each option a readable label.
    /// </summary>
    public enum CADPublishLayerSetting
    {
        [Description("Don't use layers")]
        DoNotUseLayers = 0,
        [Description("Use all layers with visible entities")]
        UseLayersWithVisibleEntities = 1,
        [Description("Use all layers with entities, including OFF and FROZEN layers")]
        UseOffAndFrozenLayers = 2
    }
}
