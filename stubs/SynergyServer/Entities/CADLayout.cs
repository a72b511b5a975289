// Stand-in of the server's CADLayout entity: layouts kept in the stand-in database's CADLayout table.
using System;
using System.Collections.Generic;
using System.Data.Common;
using Contracts.Data;
using Contracts.Databases;

namespace SynergyServer.Entities
{
    public static class CADLayout
    {
        public static EntityID CreateLayout(EntityID file_change_id, string name, int order, bool inherit_empty, EntityID owner_id, IDatabase db)
        {
            IDBCommand cmd = db.CreateCommand("INSERT INTO CADLayout (FileChangeID, Name, LayoutOrder, InheritEmpty, CreatedBy) VALUES (?, ?, ?, ?, ?)");
            cmd.AddParameter("?", file_change_id);
            cmd.AddParameter("?", name);
            cmd.AddParameter("?", order);
            cmd.AddParameter("?", inherit_empty);
            cmd.AddParameter("?", owner_id);
            cmd.ExecuteNonQuery();
            return new EntityID(db.GetLastInsertedID("CADLayout"), 1);
        }

        /// <summary>The change's layouts in layout order; attributes are not kept by this stand-in.</summary>
        public static List<CADLayoutInfo> GetCADLayouts(EntityID file_change_id, bool include_attribs, IDatabase db)
        {
            var layouts = new List<CADLayoutInfo>();
            using (DbCommand cmd = db.Connection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, Name, LayoutOrder, InheritEmpty, CreatedBy FROM CADLayout WHERE FileChangeID = @change ORDER BY LayoutOrder";
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@change";
                p.Value = file_change_id.ID;
                cmd.Parameters.Add(p);
                using (DbDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        layouts.Add(new CADLayoutInfo
                        {
                            layout_id = new EntityID(r.GetInt64(0), 1),
                            layout_name = r.GetString(1),
                            layout_order = r.GetInt32(2),
                            inherit_empty_values_from_above = r.GetInt64(3) != 0,
                            created_by_id = new EntityID(r.GetInt64(4), 1),
                            attributes = include_attribs ? new List<AttributeInfo>() : null
                        });
            }
            return layouts;
        }
    }
}
