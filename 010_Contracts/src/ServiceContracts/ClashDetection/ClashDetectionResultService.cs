/*
 * Declares the clash report formats and a contract that stores a clash result from a file path,
 * reads it back as a stream or as items by Guid, builds reports and deletes results.
 */
using System;
using System.IO;
using Contracts.Data;
using Contracts.Data.ClashDetection;
using Contracts.Responses;

namespace Contracts.ServiceContracts.ClashDetection
{
    public enum ClashReportFormat
    {
        HTML,
        CSV,
        JSON
    }

    public interface IClashDetectionResultService
    {
        void StoreClashDetectionResult(ClashDetectionInfo request, string result_file_path);
        Stream RetrieveClashDetectionResult(Guid clash_guid);
        /// <summary>
        /// The delimiter is optional and is a comma when the caller leaves it out.
        /// </summary>
        string CreateClashReport(EntityID clash_id, ClashReportFormat format, string delimiter = ",");
        ClashDetectionItem[] GetClashDetectionItemsFromStream(Guid clash_guid);
        void DeleteClashDetectionResult(ClashDetectionInfo clash_detection);
    }
}
