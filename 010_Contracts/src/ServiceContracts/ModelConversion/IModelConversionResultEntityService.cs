/*
 * Contract for model conversion results keyed by source ID and model type. It can get a result,
 * set one and return a ModelConversionInfo, or delete one. It also bulk-deletes by file change
 * IDs.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.ModelConversion;

namespace Contracts.ServiceContracts.ModelConversion
{
    public interface IModelConversionResultEntityService
    {
        ModelConversionInfo GetModelConversionInfo(EntityID source_id, ModelType model_type);
        ModelConversionInfo SetModelConversionInfo(ModelConversionInfo info);
        void DeleteModelConversionInfo(EntityID source_id, ModelType model_type);
        void DeleteModelConversionInfoForFileChanges(IEnumerable<EntityID> file_change_ids);
    }
}
