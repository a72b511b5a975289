// Replacement for Microsoft.Xrm.Portal.Web.Data.Services.CmsDataService (not served): a portal data service whose interceptors let visitors read active records and signed-in users change them.
using System;
using System.Data.Services;
using System.Linq.Expressions;
using System.Threading;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Microsoft.Xrm.Portal.Web.Data.Services
{
	public class CmsDataService<TDataContext> : DataService<TDataContext> where TDataContext : OrganizationServiceContext
	{
		// Query interceptor body: only active records (no state, or state 0) are shown; the CRM query provider can translate it.
		protected Expression<Func<TEntity, bool>> InterceptQuery<TEntity>() where TEntity : Entity
		{
			return entity => entity.GetAttributeValue<int?>("statecode") == null || entity.GetAttributeValue<int?>("statecode") == 0;
		}

		// Change interceptor body: a refused add, change or delete ends the request with 403.
		protected void InterceptChange<TEntity>(TEntity entity, UpdateOperations operations) where TEntity : Entity
		{
			if (!CanChange(entity, operations))
			{
				throw new DataServiceException(403, string.Format("{0} of {1} {2} is not allowed for this user.", operations, entity.LogicalName, entity.Id));
			}
		}

		// Only a signed-in user may write, and only to records that are shown.
		protected virtual bool CanChange<TEntity>(TEntity entity, UpdateOperations operations) where TEntity : Entity
		{
			var user = Thread.CurrentPrincipal;
			return user != null && user.Identity != null && user.Identity.IsAuthenticated && InterceptQuery<TEntity>().Compile()(entity);
		}
	}
}
