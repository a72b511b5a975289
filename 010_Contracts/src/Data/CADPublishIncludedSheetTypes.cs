/*
 * Lists which sheets a CAD publish includes, and gives each option a display name and description
 * through the Display attribute.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Contracts.Data
{
    /// <summary>
    /// Numbering is implicit: ModelAndLayouts is 0, LayoutsOnly is 1 and ModelOnly is 2, so
    /// reordering the members changes their numbers.
    /// </summary>
    public enum CADPublishIncludedSheetTypes
    {
        [EnumMember]
        [Display(Name = "Model and Layouts", Description = "Inlcude both model and layout sheets")]
        ModelAndLayouts,
        [EnumMember]
        [Display(Name = "Layouts Only", Description = "Include layout sheets only")]
        LayoutsOnly,
        [EnumMember]
        [Display(Name = "Model Only", Description = "Inlcude model only")]
        ModelOnly,
    }
}
