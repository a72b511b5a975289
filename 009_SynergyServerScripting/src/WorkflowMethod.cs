/*
 * Method attribute holding an optional display name and description. The parameterless constructor
 * leaves both null, while the two-argument form sets both together.
 */
using Contracts.Data;
using Contracts.Databases;
using System;

namespace SynergyServerScripting
{
    [AttributeUsage(AttributeTargets.Method)]
    public class WorkflowMethod : System.Attribute
    {
        public WorkflowMethod()
        {

        }

        public WorkflowMethod(string display, string description)
        {
            DisplayName = display;
            Description = description;
        }

        public string DisplayName { get; set; }
        public string Description { get; set; }
    }
}
