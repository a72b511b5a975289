/*
 * Tree of search results in which each node holds a project, its sub-project nodes and its tasks.
 * Sort reorders the whole tree in place, and it sorts the child nodes first.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class TaskSearchResultNode
	{
		[DataMember]
		public ProjectInfo project;

		[DataMember]
		public List<TaskSearchResultNode> sub_proj_nodes = new List<TaskSearchResultNode>();

		[DataMember]
		public List<TaskItem> tasks = new List<TaskItem>();

		public void Sort()
		{
			foreach (TaskSearchResultNode subProjNode in sub_proj_nodes)
			{
				subProjNode.Sort();
			}
			// Sub-projects are ordered by project name using culture-sensitive CompareTo, and a
			// null project or name throws.
			sub_proj_nodes.Sort((TaskSearchResultNode obj1, TaskSearchResultNode obj2) => obj1.project.name.CompareTo(obj2.project.name));
			Sort(tasks);
		}

		private void Sort(List<TaskItem> tasks)
		{
			// Tasks are ordered by order, then by user_task_id when both values are non-null,
			// otherwise by item_id.ID. For example, equal orders with ids "B" and "A" put "A"
			// first.
			tasks.Sort((TaskItem obj1, TaskItem obj2) => (obj1.order != obj2.order) ? obj1.order.CompareTo(obj2.order) : ((obj1.user_task_id != null && obj2.user_task_id != null) ? string.Compare(obj1.user_task_id, obj2.user_task_id) : obj1.item_id.ID.CompareTo(obj2.item_id.ID)));
			foreach (TaskItem task in tasks)
			{
				// children may be null, and each nested list is sorted recursively by the same
				// rule.
				if (task.children != null)
				{
					Sort(task.children);
				}
			}
		}
	}
}
