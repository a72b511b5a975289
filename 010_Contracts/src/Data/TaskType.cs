/*
 * Task type entity exposed both as a data contract and through ISynergyEntity, IHasAttributes and
 * IImportTarget. The id property reads and writes task_type_id, so changing either one changes the
 * same value, and Type always reports EntityType.TaskType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Contracts.Data
{
    [DataContract]
    public class TaskType : ISynergyEntity, IHasAttributes, IImportTarget
    {
        [DataMember]
        public EntityID task_type_id;

        [DataMember]
        public string name;

        [DataMember]
        public int colour;

        [DataMember]
        public string description;

        [DataMember]
        public EntityID created_by_id;

        [DataMember]
        public DateTime create_date_utc;

        [DataMember]
        public TaskAction dependent_task_action;

        [DataMember]
        public TaskAction start_task_action;

        [DataMember]
        public EntityID workflow_id;

        /// <summary>
        /// Has no DataMember, so only task_type_id is serialized.
        /// </summary>
        public EntityID id 
        { 
            get
            {
                return task_type_id;
            }
            set
            {
                task_type_id = value;
            }
        }

        [DataMember]
        public List<AttributeInfo> attributes { get; set; }

        public EntityType Type
        {
            get
            {
                return EntityType.TaskType;
            }
        }

        /// <summary>
        /// Makes attributes an empty list. DataContractSerializer does not run constructors, so a
        /// deserialized instance gets its list only from the serialized attributes member.
        /// </summary>
        public TaskType()
        {
            attributes = new List<AttributeInfo>();
        }

        public override string ToString()
        {
            return name;
        }
    }
}
