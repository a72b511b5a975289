/*
 * Produces a publishing name for a given file id and version, with database access passed in.
 */
using System.Reflection;
using Contracts.Databases;

namespace Contracts.Data
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IPublishingNamer
    {
        string GetName(EntityID file_id, int version, IDatabase db);
    }
}
