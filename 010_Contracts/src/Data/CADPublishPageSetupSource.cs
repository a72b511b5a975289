/*
 * Selects whether CAD publishing uses the page setup stored in the drawing layout or overrides it
 * with custom settings.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// Implicit numbering makes UsePageSetupInDrawingLayout 0, the default value, and each member
    /// carries a Display name and description.
    /// </summary>
    public enum CADPublishPageSetupSource
    {
        [EnumMember]
        [Display(Name ="Use page setup defined in drawing layout", Description ="Use the page setup defined in the drawing layout")]
        UsePageSetupInDrawingLayout,
        [EnumMember]
        [Display(Name ="Use custom settings", Description ="Override the page setup defined in the drawing layout to the custom settings below")]
        OverrideToChosenPageSetup,
    }
}
