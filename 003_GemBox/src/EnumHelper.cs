/*
 * Tests and changes bit flags on plain int values, and offers generic enum helpers that list a
 * type's values, give a value's name and give its description text. Description lookup reads a
 * dictionary held by a per-enum-type singleton, which a static constructor creates once for each
 * closed generic type. The nested classes hold delegates and instance methods that filter
 * reflected static fields, read their enum values, pull a T1 attribute from a field and turn
 * key/attribute pairs into keys and text. When a value has no description text, the member's own
 * name is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

internal static class EnumHelper {
    /// <summary>
    /// True only when every bit of flag is also set in value: value 6 with flag 4 gives true, flag
    /// 5 gives false because 6 &amp; 5 is 4, and a flag of 0 is always true.
    /// </summary>
    public static bool HasFlag(int value, int flag) {
        return (value & flag) == flag;
    }

    /// <summary>
    /// Clears the flag bits when set is false and adds them otherwise: value 7, flag 2, false gives
    /// 5; value 5, flag 2, true gives 7.
    /// </summary>
    public static int SetFlag(int value, int flag, bool set) {
        if (!set) {
            return value & ~flag;
        }
        return value | flag;
    }

    public static TEnum[] GetValues<TEnum>() where TEnum : struct, Enum {
        return (TEnum[])Enum.GetValues(typeof(TEnum));
    }

    /// <summary>
    /// Enum.GetName returns null when the value matches no single named constant, such as a
    /// combination of flag values.
    /// </summary>
    public static string GetEnumName<TEnum>(this TEnum value) where TEnum : struct, Enum {
        return Enum.GetName(typeof(TEnum), value);
    }

    public static string GetDescription<TEnum>(this TEnum value) where TEnum : struct, Enum {
        // The dictionary indexer throws KeyNotFoundException for a value that has no entry.
        return DescriptionCache<TEnum>.Instance.descriptions[value];
    }

    private sealed class DescriptionCache<T0> where T0 : struct, Enum {
        public readonly IDictionary<T0, string> descriptions;

        public static readonly DescriptionCache<T0> Instance;

        static DescriptionCache() {
            Instance = new DescriptionCache<T0>();
        }

        [Serializable]
        internal sealed class DescriptionSelectors {
            public static Func<KeyValuePair<T0, DescriptionAttribute>, T0> KeySelector;

            public static Func<KeyValuePair<T0, DescriptionAttribute>, string> DescriptionSelector;

            public static readonly DescriptionSelectors Instance;

            static DescriptionSelectors() {
                Instance = new DescriptionSelectors();
            }

            internal T0 SelectKey(KeyValuePair<T0, DescriptionAttribute> pair) {
                return pair.Key;
            }

            /// <summary>
            /// Falls back to the member's ToString text when the pair holds no attribute or its
            /// Description is null.
            /// </summary>
            internal string SelectDescription(KeyValuePair<T0, DescriptionAttribute> pair) {
                string description = pair.Value?.Description;
                if (description == null) {
                    description = pair.Key.ToString();
                }
                return description;
            }
        }
    }

    [Serializable]
    private sealed class PairCache<T0, T1> where T0 : struct, Enum where T1 : Attribute {
        public static Func<T0, KeyValuePair<T0, T1>> PairSelector;

        public static readonly PairCache<T0, T1> Instance;

        static PairCache() {
            Instance = new PairCache<T0, T1>();
        }
    }

    [Serializable]
    private sealed class StaticFieldCache<T0, T1, T2> where T0 : struct, Enum where T1 : Attribute {
        public static Func<FieldInfo, bool> StaticFilter;

        public static Func<FieldInfo, T0> StaticValueSelector;

        public static readonly StaticFieldCache<T0, T1, T2> Instance;

        static StaticFieldCache() {
            Instance = new StaticFieldCache<T0, T1, T2>();
        }

        /// <summary>
        /// Enum constants are static fields, so this check separates them from the instance field
        /// that holds an enum's underlying value.
        /// </summary>
        internal bool IsStaticField(FieldInfo field) {
            return field.IsStatic;
        }

        internal T0 ReadStaticValue(FieldInfo field) {
            // Passing null as the target works only because the field is static.
            return (T0)field.GetValue(null);
        }
    }

    [Serializable]
    private sealed class IdentityCache<T0, T1> where T0 : struct, Enum where T1 : Attribute {
        public static Func<T1, T1> IdentitySelector;

        public static readonly IdentityCache<T0, T1> Instance;

        static IdentityCache() {
            Instance = new IdentityCache<T0, T1>();
        }

        internal T1 Identity(T1 value) {
            return value;
        }
    }

    private sealed class AttributeProjector<T0, T1, T2> where T0 : struct, Enum where T1 : Attribute {
        public Func<T1, T2> Projector;

        internal T2 ProjectAttribute(FieldInfo field) {
            // Attribute.GetCustomAttribute returns null when the field has no T1, so Projector
            // must accept a null argument.
            return Projector((T1)Attribute.GetCustomAttribute(field, typeof(T1)));
        }
    }

    [Serializable]
    private sealed class DescriptionProjector<T0> where T0 : struct, Enum {
        public static Func<DescriptionAttribute, string> DescriptionTextSelector;

        public static readonly DescriptionProjector<T0> Instance;

        static DescriptionProjector() {
            Instance = new DescriptionProjector<T0>();
        }

        internal string GetDescriptionText(DescriptionAttribute attribute) {
            return attribute.Description;
        }
    }

    [Serializable]
    private sealed class GroupCache<T0, T1> where T0 : struct, Enum where T1 : Attribute {
        public static Func<T0, KeyValuePair<T0, IEnumerable<T1>>> GroupSelector;

        public static readonly GroupCache<T0, T1> Instance;

        static GroupCache() {
            Instance = new GroupCache<T0, T1>();
        }
    }
}
