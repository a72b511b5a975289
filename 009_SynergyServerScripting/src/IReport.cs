using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using System.Collections.Generic;


namespace SynergyServerScripting
{
    /// <summary>
    /// This interface is used to describe a report that is run out of the reporting applet.
    /// Which users can run this report can be controlled via the report definition permissions.
    /// This refers to the user under which this module is loaded in the WIN addin.
    /// 
    /// To restrict risk of exploitation of SQL code, if this interface is implemented then the 
    /// IScript interface method GetScriptType must return UserRun.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IReport : IBaseReport
    {
        /// <summary>
        /// Called by the system to generate a report. The input data for the user 
        /// (which they provided) is provided in the <paramref name="inputs"/> parameter.
        /// </summary>
        /// <param name="inputs">The data the user provided.</param>
        /// <param name="output_file">Where to save the report.</param>
        /// <param name="database">The database to use to extract information for the report.</param>
        /// <returns>Successful or not.</returns>
        OperationResponse GenerateReport(Dictionary<string, ScriptInput> inputs, string output_file, 
                                         IDatabase database);


    }
}
