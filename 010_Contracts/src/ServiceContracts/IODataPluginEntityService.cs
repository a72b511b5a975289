/*
 * Contract that returns OData plugins, limited to active ones when active_only is set.
 */
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IODataPluginEntityService
    {
        IList<ODataPlugin> GetAllODataPlugins(bool active_only);
    }
}
