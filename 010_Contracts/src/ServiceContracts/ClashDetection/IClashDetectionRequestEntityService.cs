/*
 * Contract for stored clash detection requests: insert and delete them in lists, and fetch as many
 * as the caller's count asks for.
 */
using System.Collections.Generic;
using Contracts.Data.ClashDetection;

namespace Contracts.ServiceContracts.ClashDetection
{
    public interface IClashDetectionRequestEntityService
    {
        void InsertClashDetectionRequests(IList<ClashDetectionRequestInfo> requests);
        void DeleteClashDetectionRequests(IList<ClashDetectionRequestInfo> requests);
        IList<ClashDetectionRequestInfo> GetClashDetectionRequests(int number_of_requests);
    }
}
