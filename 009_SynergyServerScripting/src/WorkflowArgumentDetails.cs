/*
 * Attribute that attaches a name, a description and a default expression to a class or method. It
 * can be applied several times to one target. The two-argument constructor chains to the
 * three-argument one with an empty expression.
 */
using System;

namespace SynergyServerScripting
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class WorkflowArgumentDetails : System.Attribute
    {
        public WorkflowArgumentDetails(string name, string description) : this(name, description, "")
        {
            
        }

        public WorkflowArgumentDetails(string name, string description, string default_expression)
        {
            Name = name;
            Description = description;
            Expression = default_expression;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Expression { get; set; }
    }
}
