using Contracts.Data;
using System.Collections.Generic;

namespace SynergyServerScripting
{
    /// <summary>
    /// If implemented by a report, the method will be called prior to launching the report, indicating
    /// any validation issues. Must be implemented by IEntityReport and IReport reports
    /// </summary>
    public interface IReportInputValidate
    {
        /// <summary>
        /// Called when the report is already run to perform validation of user inputs.
        /// </summary>
        /// <param name="inputs">The inputs selected by the user.</param>
        /// <param name="error">An error if validation fails. Only one error can be returned.</param>
        /// <returns>True if the inputs are valid.</returns>
        bool Validate(Dictionary<string, ScriptInput> inputs, out string error);
    }
}
