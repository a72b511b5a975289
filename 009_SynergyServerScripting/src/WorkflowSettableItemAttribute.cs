/*
 * Class attribute that stores a System.Type, read back through Type. AllowMultiple lets one class
 * carry several of these, each naming its own type.
 */
using System;
using System.Reflection;

namespace SynergyServerScripting
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class WorkflowSettableItemAttribute : System.Attribute
    {
        System.Type _type;

        public WorkflowSettableItemAttribute(System.Type t)
        {
            _type = t;
        }

        public Type Type { get { return _type; } } 
    }
}
