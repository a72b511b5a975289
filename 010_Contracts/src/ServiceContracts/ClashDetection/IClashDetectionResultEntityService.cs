/*
 * Contract for persisted clash detection records. A save call returns a ClashDetectionInfo.
 * Lookups work by EntityID or by Guid, with a separate details lookup, and records can be listed
 * and deleted per federated folder.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.ClashDetection;

namespace Contracts.ServiceContracts.ClashDetection
{
    public interface IClashDetectionResultEntityService
    {
        ClashDetectionInfo SetClashDetection(ClashDetectionInfo clash_detection);
        ClashDetectionInfo GetClashDetection(EntityID id);
        ClashDetectionInfo GetClashDetection(Guid clash_guid);
        ClashDetectionInfo GetClashDetectionDetails(EntityID id);
        List<ClashDetectionInfo> GetClashDetectionsForFederatedModel(EntityID federated_folder_id);
        void DeleteClashDetection(EntityID id);
        void DeleteClashDetectionsForFederatedModel(EntityID folder_id);
    }
}
