/*
 * Contract over sheet set layouts: read layout paths as a set, list the layouts, and apply path
 * updates given as a string-to-string dictionary.
 */
using System.Collections.Generic;
using Contracts.DocManagement;

namespace Contracts.ServiceContracts.DocManagement
{
    public interface ISheetSetService
    {
        HashSet<string> GetAllSheetLayoutPaths();
        void UpdateSheetLayoutPaths(Dictionary<string, string> updates);
        IEnumerable<DocLayoutReference> GetAllLayouts();
    }
}
