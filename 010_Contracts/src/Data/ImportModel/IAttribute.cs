/*
 * An import attribute pairs an EntityID identifier with an untyped object value, both settable.
 */
using System.Reflection;

namespace Contracts.Data.ImportModel {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public interface IAttribute {
        EntityID AttributeID {
            get;
            set;
        }

        object Value {
            get;
            set;
        }
    }
}
