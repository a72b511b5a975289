/*
 * Supplies JsonConverterBase with a new, empty AssignedEntity subclass, chosen by type name.
 */
using Newtonsoft.Json;
namespace Contracts.Data.Converters
{
    public class AssignedEntityJsonConverter : JsonConverterBase<AssignedEntity>
    {
        /// <summary>
        /// Matching is exact and case-sensitive against class names taken with nameof, so renaming
        /// a subclass changes the name it accepts. Any other name throws
        /// JsonSerializationException.
        /// </summary>
        protected override AssignedEntity GetInstance(string type_name)
        {
            switch (type_name)
            {
                case nameof(AssignedRole): return new AssignedRole();
                case nameof(AssignedGroup): return new AssignedGroup();
                case nameof(AssignedContact): return new AssignedContact();
                default: throw new JsonSerializationException("Unknown AssignedEntity type '" + type_name + "'");
            }
        }
    }
}
