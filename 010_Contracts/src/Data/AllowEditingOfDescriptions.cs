using System.ComponentModel.DataAnnotations;

namespace Contracts.Data
{
    /// <summary>
    /// The ways in which editing of descriptions can be allowed for a particular task
    /// </summary>
    public enum AllowEditingOfDescriptions
    {
        /// <summary>
        /// Display names are the labels shown to users, while member names are stored.
        /// </summary>
        [Display(Name = "No")]
        No,

        [Display(Name = "Yes (Change user only)")]
        ChangeUser,

        [Display(Name = "Yes (Anyone)")]
        Anyone
    }
}
