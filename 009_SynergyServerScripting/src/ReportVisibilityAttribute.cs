/*
 * Class attribute that carries one visibility flag. The flag is fixed by the constructor because
 * Visible has only a getter.
 */
using System;

namespace SynergyServerScripting
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ReportVisibilityAttribute : System.Attribute
    {
        public ReportVisibilityAttribute(bool visible)
        {
            this.Visible = visible;
        }

        public bool Visible { get; }    
    }
}
