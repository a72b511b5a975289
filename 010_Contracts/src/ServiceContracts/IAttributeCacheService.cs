using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
	/// <summary>
	/// Defines an object that can be supplied to the IAttributeService interface
	/// to cache objects that may be commonly retrieved from the database 
	/// </summary>
	
	public interface IAttributeCacheService
	{
		/// <summary>
		/// Call this first to scope the cache to one job before any other call.
		/// </summary>
		void Setup(EntityID job_id);

		/// <summary>
		/// Files are identified by their folder together with the file name.
		/// </summary>
		List<AttributeInfo> GetFileAttributes(EntityID folder_id, string file_name);
		List<AttributeInfo> GetFileChangeAttributes(EntityID folder_id, string file_name);

		AttributeInfo GetAttributeInfo(EntityID attribute_id);
	}
}
