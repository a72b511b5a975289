/*
 * Lists the match operators for comparing attribute values. Each member carries a Description
 * attribute with a readable label that reflection can read for display. Member order fixes the
 * underlying integers, from EqualTo at 0 to Between at 11. Inserting or reordering members changes
 * the numeric value of every later member.
 */
using System.ComponentModel;
using System.Reflection;

namespace Contracts.Data
{
    /// <summary>
    /// Choice of match operators on Attribute Values for Attribute and Expression matches.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum AttributeMatchOperation
    {
        [Description("equal to")]
        EqualTo,

        [Description("less than")]
        LessThan,

        [Description("less than or equal to")]
        LessThanEqualTo,

        [Description("greater than")]
        GreaterThan,

        [Description("greater than or equal to")]
        GreaterThanEqualTo,

        [Description("not equal to")]
        NotEqualTo,

        [Description("matches")]
        Matches,

        [Description("starts with")]
        StartsWith,
        [Description("ends with")]
        EndsWith,

        [Description("contains")]
        Contains,

        [Description("Doesn't Contain")]
        DoesntContain,    

        [Description("Between")]
        Between
    }
}
