/*
 * Exposes two static wrappers that hand their arguments to a method named by type and method
 * strings through Executor.Run, cast the result to the expected type, and rethrow any failure with
 * the wrapper's name added.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;
using Contracts.Data.WebForms;

namespace SynergyServerScripting
{
    public class WebForms
    {

        
        
        
        
        public static OperationResponse TestPipeline(EntityID user_id, EntityID definition_id, EntityID job_id, string result_json_disk_path, IDatabase db)
        {
            try
            {
                // The argument order here must line up with the Type array passed below.
                object[] Params = { user_id, definition_id, job_id, result_json_disk_path, db };
                // The 'as' cast gives null instead of throwing when the returned object is not an
                // OperationResponse.
                return Executor.Run("SynergyServer.WebFormsManager",  "TestPipeline",  new Type[] { typeof(EntityID), typeof(EntityID), typeof(EntityID), typeof(string), typeof(IDatabase) }, Params) as OperationResponse;
            }
            catch (Exception exc)
            {
                throw new Exception("Unable to run scripted method WebForms::TestPipeline, Error :-" + exc.Message);
            }
        }
        
        
        
        
        
        public static List<FormDefinition> GetAllFormDefinitions(IDatabase db)
        {
            try
            {
                object[] Params = { db };
                return Executor.Run("SynergyServer.Entities.FormDefinition",  "GetAllFormDefinitions",  new Type[] { typeof(IDatabase) }, Params) as List<FormDefinition>;
            }
            catch (Exception exc)
            {
                // Only exc.Message is carried into the new exception; the caught exception's type
                // and stack trace are not attached.
                throw new Exception("Unable to run scripted method WebForms::GetAllFormDefinitions, Error :-" + exc.Message);
            }
        }
    }
}
