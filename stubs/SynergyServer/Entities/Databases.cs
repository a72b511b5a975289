// Stand-in of the server's database factory: each call opens a new connection to the stand-in's SQLite file.
using Contracts.Databases;

namespace SynergyServer.Entities
{
    public static class Databases
    {
        public static IDatabase Create()
        {
            return new SqliteDatabase(Engine.DatabasePath);
        }
    }
}
