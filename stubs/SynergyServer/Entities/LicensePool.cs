// Stand-in of the server's LicensePool entity: pools kept in the stand-in database's LicensePool table.
using System;
using System.Collections.Generic;
using System.Data.Common;
using Contracts.Data;
using Contracts.Databases;

namespace SynergyServer.Entities
{
    public static class LicensePool
    {
        public static long CreateLicensePool(Contracts.Data.LicensePool license_pool, EntityID creator_user_id, IDatabase db)
        {
            IDBCommand cmd = db.CreateCommand("INSERT INTO LicensePool (Name, Description, Priority, CreatedBy, IsActive) VALUES (?, ?, ?, ?, ?)");
            cmd.AddParameter("?", license_pool.Name);
            cmd.AddParameter("?", license_pool.Description);
            cmd.AddParameter("?", license_pool.Priority);
            cmd.AddParameter("?", creator_user_id);
            cmd.AddParameter("?", license_pool.Is_Active);
            cmd.ExecuteNonQuery();
            return db.GetLastInsertedID("LicensePool");
        }

        public static List<Contracts.Data.LicensePool> GetAllLicensePools(bool active_only, IDatabase db)
        {
            var pools = new List<Contracts.Data.LicensePool>();
            using (DbCommand cmd = db.Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, Name, Description, Priority, CreatedBy, IsActive FROM LicensePool"
                    + (active_only ? " WHERE IsActive = 1" : "") + " ORDER BY Priority, ID";
                using (DbDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        pools.Add(new Contracts.Data.LicensePool
                        {
                            Id = r.GetInt64(0),
                            Name = r.GetString(1),
                            Description = r.IsDBNull(2) ? null : r.GetString(2),
                            Priority = r.GetInt32(3),
                            Created_By = new EntityID(r.GetInt64(4), 1),
                            Is_Active = r.GetInt64(5) != 0
                        });
            }
            return pools;
        }
    }
}
