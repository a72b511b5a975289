/*
 * Contract that runs clash detection on a file string, writes output to a given path and answers
 * with a text response.
 */
using Contracts.Data.ClashDetection;
using Contracts.Responses;

namespace Contracts.ServiceContracts.ClashDetection
{
    public interface IClashDetectionService
    {
        TextOperationResponse RunClashDetection(string file_string, string output_file_path, ClashDetectionInfo clash_detection);
    }
}
