using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    /// <summary>
    /// The possible modes for tracking CAD layouts
    /// </summary>
    [DataContract]
    public enum CADLayoutTrackingMode
    {
        /// <summary>
        /// Do not track layouts
        /// </summary>
        [Description("Do not track")]
        [Display(Name = "Do not track")]
        Ignore,
        /// <summary>
        /// Prompt the user to approve. 
        /// </summary>
        [Description("Prompt to add or remove layouts")]
        [Display(Name = "Prompt to add or remove layouts")]
        PromptToAddAndRemove,
        /// <summary>
        /// Automatically add or remove without user intervention.
        /// </summary>
        [Description("Automatically add or remove layouts")]
        [Display(Name = "Automatically add or remove layouts")]
        AutoAddAndRemove
    }
}
