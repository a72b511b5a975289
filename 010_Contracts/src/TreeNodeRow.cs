/*
 * Data for one rendered tree row, its child rows and links to related entities.
 */
using Contracts.Data;
using System.Collections.Generic;

namespace Contracts
{
    public class TreeNodeRow
    {
        public bool is_task = false;
        public List<TreeNodeRowAssociation> associations;
        public List<TreeNodeRow> Children;
        /// <summary>
        /// Tree-column text; OtherTreeNodeCells fill columns 1 onward, in order.
        /// </summary>
        public string FirstTreeNodeCell;
        public List<TreeNodeCell> OtherTreeNodeCells;
        /// <summary>
        /// Used as the icon's src attribute.
        /// </summary>
        public string image_data;
        public string path;
    }

    public class TreeNodeRowAssociation
    {
        public string link;
        public string name;
        public EntityType type;

        public TreeNodeRowAssociation(string name, EntityType type, string link)
        {
            this.name = name;
            this.type = type;
            this.link = link;
        }
    }
}
