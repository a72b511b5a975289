/*
 * Declares an import-target interface that requires an EntityID id plus an int id_serverid and a
 * long id_id.
 */
namespace Contracts.Data
{
    public interface BaseEFEntity : IImportTarget
    {
        EntityID id { get; set; }

        int id_serverid { get; set; }

        long id_id { get; set; }
    }
}
