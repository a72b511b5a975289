// Replacement for Microsoft.Xrm.Client.CrmEntity (not served): an early-bound Entity base that converts values and raises change events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Microsoft.Xrm.Sdk;

namespace Microsoft.Xrm.Client
{
	[DataContract(Name = "Entity", Namespace = "http://schemas.microsoft.com/xrm/2011/Contracts")]
	public class CrmEntity : Entity, INotifyPropertyChanging, INotifyPropertyChanged
	{
		public CrmEntity(string entityLogicalName) : base(entityLogicalName)
		{
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		// Typed properties read decimal? and int?, while the record holds Money and OptionSetValue.
		public override T GetAttributeValue<T>(string attributeLogicalName)
		{
			object value;
			if (Attributes.TryGetValue(attributeLogicalName, out value))
			{
				if (value is Money && !(typeof(T) == typeof(Money))) return (T)(object)((Money)value).Value;
				if (value is OptionSetValue && !(typeof(T) == typeof(OptionSetValue))) return (T)(object)((OptionSetValue)value).Value;
			}
			return base.GetAttributeValue<T>(attributeLogicalName);
		}

		protected void SetAttributeValue<T>(string propertyName, string logicalName, object value)
		{
			OnPropertyChanging(propertyName);
			this[logicalName] = ToAttributeValue(typeof(T), value);
			OnPropertyChanged(propertyName);
		}

		protected void SetPrimaryIdAttributeValue<T>(string propertyName, string logicalName, object value)
		{
			SetAttributeValue<T>(propertyName, logicalName, value);
			base.Id = value is Guid ? (Guid)value : Guid.Empty;
		}

		protected void SetRelatedEntity<TEntity>(string propertyName, string relationshipSchemaName, EntityRole? role, TEntity entity) where TEntity : Entity
		{
			OnPropertyChanging(propertyName);
			base.SetRelatedEntity(relationshipSchemaName, role, entity);
			OnPropertyChanged(propertyName);
		}

		protected void SetRelatedEntities<TEntity>(string propertyName, string relationshipSchemaName, EntityRole? role, IEnumerable<TEntity> entities) where TEntity : Entity
		{
			OnPropertyChanging(propertyName);
			base.SetRelatedEntities(relationshipSchemaName, role, entities);
			OnPropertyChanged(propertyName);
		}

		private static object ToAttributeValue(Type type, object value)
		{
			if (value is CrmEntityReference) return (EntityReference)(CrmEntityReference)value;
			if (type == typeof(Money) && value is decimal) return new Money((decimal)value);
			if (type == typeof(OptionSetValue) && value is int) return new OptionSetValue((int)value);
			return value;
		}

		protected void OnPropertyChanging(string propertyName)
		{
			if (PropertyChanging != null) PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
		}

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
