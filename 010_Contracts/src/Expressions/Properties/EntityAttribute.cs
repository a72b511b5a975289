/*
 * Declares an empty marker attribute with no members and no usage restrictions.
 */
using System;

namespace Contracts.Expressions.Properties
{
    public class EntityAttribute : System.Attribute
    {
    }
}
