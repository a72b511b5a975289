/*
 * Passes a list of entity IDs and a database straight to Attribute.GetAttributeNames and returns
 * its ID-and-name pairs unchanged, behind the IAttributeService interface.
 */
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Databases;
using SynergyServerScripting.Entities;

namespace SynergyServerScripting.Services
{
	
	    public class AttributeService : IAttributeService
	    {
	        public System.Collections.Generic.List<System.Tuple<EntityID, string>> GetAttributeNames(System.Collections.Generic.List<EntityID> ids, IDatabase db)
	        {
	            return Attribute.GetAttributeNames(ids, db);
	        }
	    }
}
