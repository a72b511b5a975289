/*
 * Contract that checks whether viewer data can be extracted from a file, and extracts geometry or
 * properties into an output folder.
 */
using Contracts.Data;
using Contracts.Data.ModelConversion;
using Contracts.Responses;

namespace Contracts.ServiceContracts.ModelConversion
{
	public interface IModelConversionService
	{
		bool CanExtractViewerData(string input_file_path);
		TextOperationResponse ExtractGeometry(string file_string, string output_folder_path);
		TextOperationResponse ExtractProperties(string file_string, string output_folder_path);
	}
}
