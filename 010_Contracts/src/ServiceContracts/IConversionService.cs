/*
 * Contract that converts an input file to a PDF at a given output path, using a database.
 */
using Contracts.Databases;
using Contracts.Responses;

namespace Contracts.ServiceContracts
{
    public interface IConversionService
    {
        OperationResponse ConvertToPDF(string input_file, string output_pdf_file, IDatabase db);
    }
}
