/*
 * Three separate interfaces, each letting an object be identified by entity ID, property name, or
 * attribute.
 */
namespace Contracts.Data.ImportModel {
    public interface IIdentifyByEntityID {
        void IdentifyByEntityID(EntityID entity_id);
    }
    
    public interface IIdentifyByProperty {
        void IdentifyByProperty(string property_name);
    }
    
    public interface IIdentifyByAttribute {
        void IdentifyByAttribute(IAttribute attrib);
    }
}
