/*
 * Contract that gathers a conversion request's input files using a temp file path, returning a map
 * from EntityID to string.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.ModelConversion;

namespace Contracts.ServiceContracts.ModelConversion
{
    public interface IModelConversionInputFileGathererService
    {
        Dictionary<EntityID, string> GatherModelConversionInputFiles(ModelConversionRequestInfo request, string temp_file_path);
    }
}
