using Contracts.Data;
using Contracts.Databases;
using System;
using System.Collections.Generic;



namespace SynergyServerScripting
{
    /// <summary>
    /// This interface is used to describe common methods for both <see cref="SynergyServerScripting.IReport"/> and <see cref="SynergyServerScripting.IEntityReport"/>.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IBaseReport
    {
        /// <summary>
        /// Provides a friendly name for the report.
        /// </summary>
        /// <returns>The friendly report name.</returns>
        string GetName();

        /// <summary>
        /// Provides a description of what the report is for.
        /// </summary>
        /// <returns>A description for the report.</returns>
        string GetDescription();
        
        /// <summary>
        /// A unique Id for the report.
        /// </summary>
        /// <returns>The Id.</returns>
        Guid GetGuid();

        /// <summary>
        /// Provides the list of supported report output formats.
        /// Acceptable values are: html, xls, pdf, rtf, csv.
        /// </summary>
        /// <returns>A list of supported report output formats.</returns>
        List<string> GetExtensions();

        /// <summary>
        /// Describes the input parameters for the report. The user will be prompted to provide 
        /// values for these inputs when they attempt to run it.
        /// </summary>
        /// <returns>Details of the inputs.</returns>
        IEnumerable<ScriptInput> GetInputs();


        /// <summary>
        /// Determines if a user (system or web) can access the report.
        /// </summary>
        /// <param name="user_id">The user to test.</param>
        /// <param name="database">The database to use for the check.</param>
        /// <returns>True if access is permited, else false.</returns>
        bool CanUserAccess(EntityID user_id, IDatabase database);

    }
}
