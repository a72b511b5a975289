// Stand-in of the server's User entity: users kept in the stand-in database's Users table.
using System;
using System.Collections.Generic;
using System.Data.Common;
using Contracts.Data;
using Contracts.Databases;

namespace SynergyServer.Entities
{
    public static class User
    {
        public static EntityID CreateUser(string first_name, string last_name, string email, string identity, IDatabase db)
        {
            IDBCommand cmd = db.CreateCommand("INSERT INTO Users (FirstName, LastName, Email, Identity) VALUES (?, ?, ?, ?)");
            cmd.AddParameter("?", first_name);
            cmd.AddParameter("?", last_name);
            cmd.AddParameter("?", email);
            cmd.AddParameter("?", identity);
            cmd.ExecuteNonQuery();
            return new EntityID(db.GetLastInsertedID("Users"), 1);
        }

        public static int GetNumberOfUsers(IDatabase db)
        {
            return Convert.ToInt32(db.CreateCommand("SELECT COUNT(*) FROM Users").ExecuteScalar());
        }

        public static List<EntityID> GetAllUserIDs(IDatabase db)
        {
            var ids = new List<EntityID>();
            using (DbCommand cmd = db.Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID FROM Users ORDER BY ID";
                using (DbDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        ids.Add(new EntityID(r.GetInt64(0), 1));
            }
            return ids;
        }
    }
}
