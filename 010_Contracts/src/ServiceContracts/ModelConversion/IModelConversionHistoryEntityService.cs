/*
 * Contract that inserts a list of model conversion history entries in one call.
 */
using System.Collections.Generic;
using Contracts.Data.ModelConversion;

namespace Contracts.ServiceContracts.ModelConversion
{
    public interface IModelConversionHistoryEntityService
    {
        void InsertModelConversionHistory(IList<ModelConversionHistoryInfo> history);
    }
}
