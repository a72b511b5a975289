using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using System.Collections.Generic;

namespace SynergyServerScripting
{
    /// <summary>
    /// This interface is used to describe a report that is attached to a particular entity within Synergy.
    /// Which users can run this report can be controlled via the report definition permissions.
    /// 
    /// By implementing the <see cref="SynergyServerScripting.IReport"/> interface your report 
    /// can also be run from Reporting module (options at the top of the Jobs Applet).
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IEntityReport : IBaseReport
    {
        /// <summary>
        /// The entity type to attach it to in Synergy.
        /// </summary>
        EntityType EntityType { get; }

        /// <summary>
        /// Called by the system to generate a report. The input data for the user 
        /// (which they provided) is provided in the <paramref name="inputs"/> parameter.
        /// </summary>
        /// <param name="entity_id">The id of the entity to report on.</param>
        /// <param name="inputs">The data the user provided.</param>
        /// <param name="output_file">Where to save the report.</param>
        /// <param name="database">The database to use to extract information for the report.</param>
        /// <returns>Successful or not.</returns>
        OperationResponse GenerateReport(EntityID entity_id, Dictionary<string,ScriptInput> inputs, string output_file,
                                        IDatabase database);

        /// <summary>
        /// Determines if a user (system or web) can access the report.
        /// </summary>
        /// <param name="reporting_on_id">The Id of the entity to run the report on.</param>
        /// <param name="reporter_id">The user to test permissions for.</param>
        /// <param name="database">The database to use for the check.</param>
        /// <returns>True if access is permited, else false.</returns>
        bool CanUserAccess(EntityID reporting_on_id, EntityID reporter_id, IDatabase database);

    }
}
