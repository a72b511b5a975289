// Plain stand-in for a CRM organization service (no server here): keeps records in memory and answers create, retrieve, update, delete and QueryExpression queries (conditions compared by value, sort orders, paging).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;

namespace CrmOrganizationService
{
	public class InMemoryOrganizationService : IOrganizationService
	{
		private readonly Dictionary<string, Dictionary<Guid, Entity>> _tables = new Dictionary<string, Dictionary<Guid, Entity>>();

		public Guid Create(Entity entity)
		{
			var id = entity.Id != Guid.Empty ? entity.Id : Guid.NewGuid();
			var table = Table(entity.LogicalName);
			if (table.ContainsKey(id)) throw Fault(string.Format("Cannot insert duplicate key: {0} {1}.", entity.LogicalName, id));
			var copy = new Entity(entity.LogicalName) { Id = id };
			foreach (var a in entity.Attributes) copy[a.Key] = a.Value;
			copy[entity.LogicalName + "id"] = id;
			table.Add(id, copy);
			return id;
		}

		public Entity Retrieve(string entityName, Guid id, ColumnSet columnSet)
		{
			Entity stored;
			if (!Table(entityName).TryGetValue(id, out stored)) throw Fault(string.Format("{0} With Id = {1} Does Not Exist", entityName, id));
			return Output(stored, columnSet);
		}

		public void Update(Entity entity)
		{
			Entity stored;
			if (!Table(entity.LogicalName).TryGetValue(entity.Id, out stored)) throw Fault(string.Format("{0} With Id = {1} Does Not Exist", entity.LogicalName, entity.Id));
			foreach (var a in entity.Attributes) stored[a.Key] = a.Value;
		}

		public void Delete(string entityName, Guid id)
		{
			if (!Table(entityName).Remove(id)) throw Fault(string.Format("{0} With Id = {1} Does Not Exist", entityName, id));
		}

		public EntityCollection RetrieveMultiple(QueryBase query)
		{
			var q = query as QueryExpression;
			if (q == null) throw new NotSupportedException("Only QueryExpression queries are supported by the in-memory service.");
			if (q.LinkEntities.Count > 0) throw new NotSupportedException("Linked entities are not supported by the in-memory service.");
			IEnumerable<Entity> rows = Table(q.EntityName).Values.Where(e => Matches(e, q.Criteria));
			IOrderedEnumerable<Entity> ordered = null;
			foreach (var order in q.Orders)
			{
				Func<Entity, object> key = e => Plain(e.Attributes.Contains(order.AttributeName) ? e[order.AttributeName] : null);
				if (order.OrderType == OrderType.Ascending) ordered = ordered == null ? rows.OrderBy(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance);
				else ordered = ordered == null ? rows.OrderByDescending(key, ValueComparer.Instance) : ordered.ThenByDescending(key, ValueComparer.Instance);
			}
			if (ordered != null) rows = ordered;
			if (q.PageInfo != null && q.PageInfo.Count > 0) rows = rows.Skip((Math.Max(q.PageInfo.PageNumber, 1) - 1) * q.PageInfo.Count).Take(q.PageInfo.Count);
			return new EntityCollection(rows.Select(e => Output(e, q.ColumnSet)).ToList()) { EntityName = q.EntityName };
		}

		public OrganizationResponse Execute(OrganizationRequest request)
		{
			OrganizationResponse response;
			if (request is CreateRequest)
			{
				response = new CreateResponse();
				response.Results["id"] = Create(((CreateRequest)request).Target);
			}
			else if (request is UpdateRequest)
			{
				Update(((UpdateRequest)request).Target);
				response = new UpdateResponse();
			}
			else if (request is DeleteRequest)
			{
				Delete(((DeleteRequest)request).Target.LogicalName, ((DeleteRequest)request).Target.Id);
				response = new DeleteResponse();
			}
			else if (request is RetrieveMultipleRequest)
			{
				response = new RetrieveMultipleResponse();
				response.Results["EntityCollection"] = RetrieveMultiple(((RetrieveMultipleRequest)request).Query);
			}
			else throw new NotSupportedException(request.RequestName + " is not supported by the in-memory service.");
			return response;
		}

		public void Associate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
		{
			throw new NotSupportedException("Associate is not supported by the in-memory service.");
		}

		public void Disassociate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
		{
			throw new NotSupportedException("Disassociate is not supported by the in-memory service.");
		}

		private Dictionary<Guid, Entity> Table(string entityName)
		{
			Dictionary<Guid, Entity> table;
			if (!_tables.TryGetValue(entityName, out table)) _tables[entityName] = table = new Dictionary<Guid, Entity>();
			return table;
		}

		// Like a service with proxy types enabled, records come back as the early-bound class of an assembly marked [ProxyTypesAssembly].
		private static Entity Output(Entity stored, ColumnSet columns)
		{
			var type = ProxyType(stored.LogicalName);
			var entity = type != null ? (Entity)Activator.CreateInstance(type) : new Entity(stored.LogicalName);
			entity.Id = stored.Id;
			foreach (var a in stored.Attributes)
			{
				if (columns == null || columns.AllColumns || columns.Columns.Contains(a.Key) || a.Key == stored.LogicalName + "id") entity.Attributes[a.Key] = a.Value;
			}
			return entity;
		}

		private static Type ProxyType(string logicalName)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a.IsDefined(typeof(ProxyTypesAssemblyAttribute), false))
				.SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => typeof(Entity).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(EntityLogicalNameAttribute), false)
					.Cast<EntityLogicalNameAttribute>().Any(n => n.LogicalName == logicalName));
		}

		private static bool Matches(Entity entity, FilterExpression filter)
		{
			if (filter == null) return true;
			var results = filter.Conditions.Select(c => Matches(entity, c)).Concat(filter.Filters.Select(f => Matches(entity, f))).ToList();
			if (results.Count == 0) return true;
			return filter.FilterOperator == LogicalOperator.And ? results.All(r => r) : results.Any(r => r);
		}

		private static bool Matches(Entity entity, ConditionExpression condition)
		{
			var value = Plain(entity.Attributes.Contains(condition.AttributeName) ? entity[condition.AttributeName] : null);
			var first = condition.Values.Select(Plain).FirstOrDefault();
			switch (condition.Operator)
			{
				case ConditionOperator.Null: return value == null;
				case ConditionOperator.NotNull: return value != null;
				case ConditionOperator.Equal: return ValueComparer.Instance.Compare(value, first) == 0;
				case ConditionOperator.NotEqual: return ValueComparer.Instance.Compare(value, first) != 0;
				case ConditionOperator.GreaterThan: return value != null && ValueComparer.Instance.Compare(value, first) > 0;
				case ConditionOperator.GreaterEqual: return value != null && ValueComparer.Instance.Compare(value, first) >= 0;
				case ConditionOperator.LessThan: return value != null && ValueComparer.Instance.Compare(value, first) < 0;
				case ConditionOperator.LessEqual: return value != null && ValueComparer.Instance.Compare(value, first) <= 0;
				default: throw new NotSupportedException("Condition operator " + condition.Operator + " is not supported by the in-memory service.");
			}
		}

		// Money, option set and lookup values compare by their plain value.
		private static object Plain(object value)
		{
			if (value is Money) return ((Money)value).Value;
			if (value is OptionSetValue) return ((OptionSetValue)value).Value;
			if (value is EntityReference) return ((EntityReference)value).Id;
			return value;
		}

		private static FaultException<OrganizationServiceFault> Fault(string message)
		{
			return new FaultException<OrganizationServiceFault>(new OrganizationServiceFault { Message = message }, new FaultReason(message));
		}

		private sealed class ValueComparer : IComparer<object>
		{
			public static readonly ValueComparer Instance = new ValueComparer();

			public int Compare(object x, object y)
			{
				if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
				if (x is string || y is string) return string.Compare(x.ToString(), y.ToString(), StringComparison.OrdinalIgnoreCase);
				if (IsNumber(x) && IsNumber(y)) return Convert.ToDecimal(x).CompareTo(Convert.ToDecimal(y));
				return Comparer<object>.Default.Compare(x, y);
			}

			private static bool IsNumber(object v)
			{
				return v is int || v is long || v is decimal || v is double || v is float || v is short || v is byte;
			}
		}
	}
}
