/*
 * Contract that opens a document manager for a file and returns error text through an out
 * parameter. It also resolves file IDs and checks which files can be managed.
 */
using Contracts.Data;
using Contracts.DocManagement;

namespace Contracts.ServiceContracts.DataFlows
{
    public interface IDocumentManagementService
    {
        IDocManager GetDocumentManager(string file, bool read_only, out string err_message);
        EntityID GetFileId(string ref_file_path);
        bool IsManageableDocumentFile(string file);
    }
}
