/*
 * Holds one clash between two elements, with separate first and second slots for distance, names,
 * top parent names and entity IDs. The Append methods add to the first or second slot depending on
 * a flag.
 */
using Contracts.Shared;

using System.Collections.Generic;

namespace Contracts.Data.ClashDetection {
    public class ClashDetectionItem {
        public ClashDetectionItem() { }

        public string First { get; set; }
        public string Second { get; set; }
        public double Distance { get; set; }
        public long Id { get; set; }

        public string FirstTopParentName { get; set; }
        public string SecondTopParentName { get; set; }

        public string FirstName { get; set; }
        public string SecondName { get; set; }

        /// <summary>
        /// Ignores a null name. The first name is stored as is, and each later one is joined after
        /// a comma and space, so "A" then "B" gives "A, B". Duplicates are not checked.
        /// </summary>
        public void AppendTopParentName(string name, bool is_first) {
            if(name is null) {
                return;
            }
            var parent_name = is_first ? FirstTopParentName : SecondTopParentName;
            parent_name = parent_name is null ? name : parent_name + ", " + name;
            if(is_first) {
                FirstTopParentName = parent_name;
            } else {
                SecondTopParentName = parent_name;
            }
        }
        /// <summary>
        /// Builds FirstName or SecondName the same way as AppendTopParentName.
        /// </summary>
        public void AppendName(string name, bool is_first) {
            if(name is null) {
                return;
            }
            var parent_name = is_first ? FirstName : SecondName;
            parent_name = parent_name is null ? name : parent_name + ", " + name;
            if(is_first) {
                FirstName = parent_name;
            } else {
                SecondName = parent_name;
            }
        }

        /// <summary>
        /// Relies on the target list being non-null; the initializers below supply empty lists, but
        /// a null assigned through the setter would make Add throw.
        /// </summary>
        public void AppendEntityID(EntityID id, bool is_first) {
            var list = is_first ? FirstEntityIds : SecondEntityIds;
            list.Add(id);
        }

        public List<EntityID> FirstEntityIds { get; set; } = new List<EntityID>();

        public List<EntityID> SecondEntityIds { get; set; } = new List<EntityID>();
    }
}
