/*
 * Contract for pending model conversion requests. It inserts and deletes them in batches, fetches
 * up to a count, and checks whether a source of a given model type has any.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.ModelConversion;

namespace Contracts.ServiceContracts.ModelConversion
{
    public interface IModelConversionRequestEntityService
    {
        void InsertModelConversionRequests(IList<ModelConversionRequestInfo> requests);
        void DeleteModelConversionRequests(IList<ModelConversionRequestInfo> requests);
        /// <summary>
        /// Deletes by source ID and model type, keeping only requests made before the given time in
        /// scope.
        /// </summary>
        void DeleteModelConversionRequests(EntityID id, ModelType type, DateTime requested_before);
        IList<ModelConversionRequestInfo> GetModelConversionRequests(int number_of_requests);
        /// <summary>
        /// Takes the same count parameter as GetModelConversionRequests, but returns results
        /// grouped by source.
        /// </summary>
        IList<ModelConversionRequestInfo> GetModelConversionRequestsGroupedBySource(int number_of_requests);
        bool SourceHasRequests(EntityID sourceId, ModelType type);
    }
}
