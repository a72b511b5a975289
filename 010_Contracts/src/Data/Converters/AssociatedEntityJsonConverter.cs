/*
 * Supplies JsonConverterBase with a new, empty AssociatedEntity subclass chosen by type name. It
 * covers eight kinds: file, folder, task, project, TD project, contact, issue ticket and company.
 */
using Newtonsoft.Json;
namespace Contracts.Data.Converters
{
    public class AssociatedEntityJsonConverter : JsonConverterBase<AssociatedEntity>
    {
        /// <summary>
        /// The name must equal the class name exactly, for example "AssociatedFolderEntity". A new
        /// subclass needs its own case here, or its JSON fails with a JsonSerializationException
        /// quoting the unknown name.
        /// </summary>
        protected override AssociatedEntity GetInstance(string type_name)
        {
            switch (type_name)
            {
                case nameof(AssociatedFileEntity): return new AssociatedFileEntity();
                case nameof(AssociatedFolderEntity): return new AssociatedFolderEntity();
                case nameof(AssociatedTaskEntity): return new AssociatedTaskEntity();
                case nameof(AssociatedProjectEntity): return new AssociatedProjectEntity();
                case nameof(AssociatedTDProjectEntity): return new AssociatedTDProjectEntity();
                case nameof(AssociatedContactEntity): return new AssociatedContactEntity();
                case nameof(AssociatedIssueTicketEntity): return new AssociatedIssueTicketEntity();
                case nameof(AssociatedCompanyEntity): return new AssociatedCompanyEntity();
                default: throw new JsonSerializationException($"Unknown {nameof(AssociatedEntity)} type '" + type_name + "'");
            }
        }
    }
}
