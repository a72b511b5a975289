using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Ocsp;

#region PropertyMetadataObtainer

[DebuggerNonUserCode, ExcludeFromCodeCoverage]
internal sealed class NullableAttributeReader
{
    private static readonly bool isEnabled;

    private readonly Dictionary<Module, AccessScope> moduleScopes = new Dictionary<Module, AccessScope>();

    private readonly Dictionary<MemberInfo, NullabilityState> contextStates = new Dictionary<MemberInfo, NullabilityState>();

    public NullableAttributeReader() { }

    static NullableAttributeReader()
    {
        // Reading is allowed unless the switch is explicitly set to false.
        isEnabled = AppContext.TryGetSwitch("System.Diagnostics.CodeAnalysis.RequiresDynamicCodeAnalysis",
            out bool isSupported) ? isSupported : true;
    }

    internal static bool IsEnabled()
    {
        return isEnabled;
    }

    /// <summary>
    /// Looks at the member first, then at each enclosing type, and the nearest context attribute
    /// wins. Only hits are cached, so a miss is looked up again on the next call.
    /// </summary>
    private NullabilityState? GetNullableContext(MemberInfo member)
    {
        for (; member != null; member = member.DeclaringType)
        {
            NullabilityState state;
            if (contextStates.TryGetValue(member, out state))
            {
                return state;
            }

            foreach (var attribute in member.GetCustomAttributesData())
            {
                // Compiler-emitted attributes are matched by name and namespace, because each
                // assembly carries its own copy of the type.
                if (attribute.AttributeType.Name == "NullableContextAttribute" &&
                    attribute.AttributeType.Namespace == "System.Runtime.CompilerServices" &&
                    attribute.ConstructorArguments.Count == 1)
                {
                    state = ToNullabilityState(attribute.ConstructorArguments[0].Value);
                    contextStates.Add(member, state);
                    return state;
                }
            }
        }

        return null;
    }

    public PropertyNode GetParameterNullability(ParameterInfo parameter)
    {
        EnsureEnabled();

        var attributes = parameter.GetCustomAttributesData();
        var context = parameter.Member as MethodBase != null && IsSuppressed((MethodBase)parameter.Member)
            ? NullableContextValue.CreateDefault()
            : CreateContextValue(attributes);
        var node = CreateNode(parameter.Member, parameter.ParameterType, context);

        if (node.GetGetter() != NullabilityState.Unknown)
        {
            CheckParameterGenerics(parameter, node);
        }

        ApplyAttributeStates(node, attributes);
        return node;
    }

    private void CheckParameterGenerics(ParameterInfo parameter, PropertyNode node)
    {
        MemberInfo definition;
        ParameterInfo definitionParameter;
        var member = parameter.Member;

        if (member is ConstructorInfo)
        {
            var constructor = (ConstructorInfo)GetMemberDefinition(member);
            definition = constructor;
            definitionParameter = GetMatchingParameter(constructor, parameter);
        }
        else if (member is MethodInfo)
        {
            var method = GetMethodDefinition((MethodInfo)member);
            definition = method;
            // A parameter with an empty name is treated as the return value.
            definitionParameter = string.IsNullOrEmpty(parameter.Name)
                ? method.ReturnParameter
                : GetMatchingParameter(method, parameter);
        }
        else
        {
            return;
        }

        if (definitionParameter != null)
        {
            ResolveGenericNodes(node, definition, definitionParameter.ParameterType, parameter.Member.ReflectedType);
        }
    }

    /// <summary>
    /// The parameter must match by both position and name.
    /// </summary>
    private static ParameterInfo GetMatchingParameter(MethodBase method, ParameterInfo parameter)
    {
        var parameters = method.GetParameters();

        for (int i = 0; i < parameters.Length; i++)
        {
            if (parameter.Position == i && parameter.Name == parameters[i].Name)
            {
                return parameters[i];
            }
        }

        return null;
    }

    private static MethodInfo GetMethodDefinition(MethodInfo method)
    {
        if (method.IsGenericMethod && method.IsGenericMethodDefinition == false)
        {
            method = method.GetGenericMethodDefinition();
        }

        return (MethodInfo)GetMemberDefinition(method);
    }

    /// <summary>
    /// NotNull wins over AllowNull and MaybeNull. A nullable state is never applied to value types
    /// or to by-refs of value types.
    /// </summary>
    private static void ApplyAttributeStates(PropertyNode node, IList<CustomAttributeData> attributes)
    {
        var getterState = NullabilityState.Unknown;
        var setterState = NullabilityState.Unknown;

        foreach (var attribute in attributes)
        {
            if (attribute.AttributeType.Namespace == "System.Diagnostics.CodeAnalysis")
            {
                if (attribute.AttributeType.Name == "NotNullAttribute")
                {
                    getterState = NullabilityState.NotNull;
                }
                else if ((attribute.AttributeType.Name == "AllowNullAttribute" ||
                          attribute.AttributeType.Name == "MaybeNullAttribute") &&
                         getterState == 0 &&
                         !IsValueTypeOrValueTypeByRef(node.GetTargetType()))
                {
                    getterState = NullabilityState.Nullable;
                }
                else if (attribute.AttributeType.Name == StringPool.GetString(-1530342293))
                {
                    setterState = NullabilityState.NotNull;
                }
                else if ((attribute.AttributeType.Name == StringPool.GetString(-1530342257) &&
                          setterState == 0) &&
                         !IsValueTypeOrValueTypeByRef(node.GetTargetType()))
                {
                    setterState = NullabilityState.Nullable;
                }
            }
        }

        if (getterState != NullabilityState.Unknown)
        {
            node.SetGetter(getterState);
        }

        if (setterState != NullabilityState.Unknown)
        {
            node.SetSetter(setterState);
        }
    }

    public PropertyNode GetPropertyNullability(PropertyInfo property)
    {
        EnsureEnabled();

        var getter = property.GetGetMethod(true);
        var setter = property.GetSetMethod(true);

        // The default context is used only when every accessor present is suppressed.
        var context = (getter == null || IsSuppressed(getter)) && (setter == null || IsSuppressed(setter))
            ? NullableContextValue.CreateDefault()
            : CreateContextValue(property.GetCustomAttributesData());

        var node = CreateNode(property, property.PropertyType, context);

        if (getter != null)
        {
            ApplyAttributeStates(node, getter.ReturnParameter.GetCustomAttributesData());
        }
        else
        {
            node.SetGetter(NullabilityState.Unknown);
        }

        if (setter != null)
        {
            // The value is the last parameter, so indexers are handled as well, since their index
            // parameters come first.
            var parameters = setter.GetParameters();
            ApplyAttributeStates(node, parameters[parameters.Length - 1].GetCustomAttributesData());
        }
        else
        {
            node.SetSetter(NullabilityState.Unknown);
        }

        return node;
    }

    /// <summary>
    /// Only private, private protected and internal members can be suppressed. A suppressed member
    /// gets the default context, and that context reads as Unknown in every slot.
    /// </summary>
    private bool IsSuppressed(MethodBase method)
    {
        return (method.IsPrivate ||
                method.IsFamilyAndAssembly ||
                method.IsAssembly) &&
               IsAccessSuppressed(method.IsPrivate,
                   method.IsFamilyAndAssembly,
                   method.IsAssembly,
                   method.Module);
    }

    public PropertyNode GetEventNullability(EventInfo eventInfo)
    {
        EnsureEnabled();

        return CreateNode(eventInfo, eventInfo.EventHandlerType, CreateContextValue(eventInfo.GetCustomAttributesData()));
    }

    public PropertyNode GetFieldNullability(FieldInfo field)
    {
        EnsureEnabled();

        var attributes = field.GetCustomAttributesData();
        var context = IsSuppressed(field) ? NullableContextValue.CreateDefault() : CreateContextValue(attributes);
        var node = CreateNode(field, field.FieldType, context);
        ApplyAttributeStates(node, attributes);
        return node;
    }

    /// <summary>
    /// Every public entry point throws when the switch is off.
    /// </summary>
    private static void EnsureEnabled()
    {
        if (!IsEnabled())
        {
            throw new InvalidOperationException("Format.NullabilityMetadata.DynamicCodeNotSupported");
        }
    }

    private bool IsSuppressed(FieldInfo field)
    {
        return (field.IsPrivate ||
                field.IsFamilyAndAssembly ||
                field.IsAssembly) &&
               IsAccessSuppressed(field.IsPrivate,
                   field.IsFamilyAndAssembly,
                   field.IsAssembly,
                   field.Module);
    }

    /// <summary>
    /// The module's scope is computed once and cached per module.
    /// </summary>
    private bool IsAccessSuppressed(bool isPrivate, bool isFamilyAndAssembly, bool isAssembly, Module module)
    {
        AccessScope scope;

        if (!moduleScopes.TryGetValue(module, out scope))
        {
            scope = GetAccessScope(module.GetCustomAttributesData());
            moduleScopes.Add(module, scope);
        }

        if (scope == AccessScope.None)
        {
            return false;
        }

        if ((isPrivate || isFamilyAndAssembly) && (scope & AccessScope.Private) == AccessScope.Private ||
            isAssembly && (scope & AccessScope.Internal) == AccessScope.Internal)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A module without the attribute suppresses nothing. A true argument covers private and
    /// internal members; any other argument covers private members only.
    /// </summary>
    private static AccessScope GetAccessScope(IList<CustomAttributeData> attributes)
    {
        foreach (var attribute in attributes)
        {
            if (attribute.AttributeType.Name == "IgnoresAccessChecksToAttribute" &&
                attribute.AttributeType.Namespace == "System.Runtime.CompilerServices" &&
                attribute.ConstructorArguments.Count == 1)
            {
                var value = attribute.ConstructorArguments[0].Value;

                if (value is bool && (bool)value)
                {
                    return AccessScope.Private | AccessScope.Internal;
                }

                return AccessScope.Private;
            }
        }

        return AccessScope.None;
    }

    /// <summary>
    /// The index starts at 0, which is the slot of the member's own type.
    /// </summary>
    private PropertyNode CreateNode(MemberInfo member, Type type, NullableContextValue context)
    {
        int index = 0;
        var node = CreateNode(member, type, context, ref index);

        if (node.GetGetter() != NullabilityState.Unknown)
        {
            CheckMemberGenerics(member, node);
        }

        return node;
    }

    /// <summary>
    /// Walks the type in metadata slot order and advances index once per slot. A reference type
    /// takes one slot; an array then recurses into its element; a value type takes a slot only when
    /// it (after unwrapping Nullable) is generic; generic arguments follow their owner. Example:
    /// Dictionary&lt;string, int?[]&gt; uses slots 0 (Dictionary), 1 (string) and 2 (array), and
    /// int? uses none.
    /// </summary>
    private PropertyNode CreateNode(MemberInfo member, Type type, NullableContextValue context, ref int index)
    {
        var state = NullabilityState.Unknown;
        PropertyNode elementNode = null;
        PropertyNode[] children = Array.Empty<PropertyNode>();
        Type underlyingType = type;

        if (underlyingType.IsByRef || underlyingType.IsPointer)
        {
            underlyingType = underlyingType.GetElementType();
        }

        if (underlyingType.IsValueType)
        {
            Type nullableType = Nullable.GetUnderlyingType(underlyingType);

            if (nullableType != null)
            {
                underlyingType = nullableType;
                state = NullabilityState.Nullable;
            }
            else
            {
                state = NullabilityState.NotNull;
            }

            if (underlyingType.IsGenericType)
            {
                index++;
            }
        }
        else
        {
            if (!context.TryGetFlag(index++, ref state))
            {
                var contextState = GetNullableContext(member);

                if (contextState != null)
                {
                    state = contextState.GetValueOrDefault();
                }
            }

            if (underlyingType.IsArray)
            {
                elementNode = CreateNode(member, underlyingType.GetElementType(), context, ref index);
            }
        }

        if (underlyingType.IsGenericType)
        {
            var arguments = underlyingType.GetGenericArguments();
            children = new PropertyNode[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                children[i] = CreateNode(member, arguments[i], context, ref index);
            }
        }

        return new PropertyNode(type, state, state, elementNode, children);
    }

    private static NullableContextValue CreateContextValue(IList<CustomAttributeData> attributes)
    {
        foreach (var attribute in attributes)
        {
            if (attribute.AttributeType.Name == "NullableAttribute" &&
                attribute.AttributeType.Namespace == "System.Runtime.CompilerServices" &&
                attribute.ConstructorArguments.Count == 1)
            {
                return new NullableContextValue(attribute.ConstructorArguments[0].Value);
            }
        }

        return new NullableContextValue();
    }

    private void CheckMemberGenerics(MemberInfo member, PropertyNode node)
    {
        var definition = GetMemberDefinition(member);
        Type type = null;

        if (definition is FieldInfo)
        {
            type = ((FieldInfo)definition).FieldType;
        }
        else if (definition is PropertyInfo)
        {
            type = GetPropertyType((PropertyInfo)definition);
        }

        if (type != null)
        {
            ResolveGenericNodes(node, definition, type, member.ReflectedType);
        }
    }

    /// <summary>
    /// Members of a constructed generic type are mapped back to the open definition, so generic
    /// parameters become visible.
    /// </summary>
    private static MemberInfo GetMemberDefinition(MemberInfo member)
    {
        Type declaringType = member.DeclaringType;

        if (declaringType != null && declaringType.IsGenericType && declaringType.IsGenericTypeDefinition == false)
        {
            return CharUtilities.GetMemberWithSameMetadataDefinition(declaringType.GetGenericTypeDefinition(),
                member);
        }

        return member;
    }

    private static Type GetPropertyType(PropertyInfo property)
    {
        var getter = property.GetGetMethod(true);

        if (getter != null)
        {
            return getter.ReturnType;
        }

        return property.GetSetMethod(true).GetParameters()[0].ParameterType;
    }

    /// <summary>
    /// Only a generic parameter whose node is NotNull is resolved further. Nested arguments are
    /// matched to child nodes by position.
    /// </summary>
    private void ResolveGenericNodes(PropertyNode node, MemberInfo member, Type type, Type reflectedType)
    {
        if (type.IsGenericParameter)
        {
            if (node.GetGetter() == NullabilityState.NotNull)
            {
                TryResolveGenericParameter(node, type, reflectedType);
            }
        }
        else if (type.ContainsGenericParameters)
        {
            if (node.GetChildren().Length > 0)
            {
                Type[] arguments = type.GetGenericArguments();
                for (int i = 0; i < arguments.Length; i++)
                {
                    ResolveGenericNodes(node.GetChildren()[i], member, arguments[i], reflectedType);
                }
            }
            else
            {
                PropertyNode parent = node.Parent;

                if (parent != null && type.IsArray)
                {
                    ResolveGenericNodes(parent, member, type.GetElementType(), reflectedType);
                }
                else if (type.IsByRef)
                {
                    ResolveGenericNodes(node, member, type.GetElementType(), reflectedType);
                }
            }
        }
    }

    private bool TryResolveGenericParameter(PropertyNode node, Type genericParameter, Type reflectedType)
    {
        if (reflectedType != null &&
            !CharUtilities.IsGenericMethodParameter(genericParameter) &&
            TryResolveFromBaseType(node, genericParameter, reflectedType, reflectedType))
        {
            return true;
        }

        if (IsValueTypeOrValueTypeByRef(node.GetTargetType()))
        {
            return true;
        }

        var state = NullabilityState.Unknown;
        var context = CreateContextValue(genericParameter.GetCustomAttributesData());

        if (context.TryGetFlag(0, ref state))
        {
            node.SetGetter(state);
            node.SetSetter(state);
            return true;
        }

        var contextState = GetNullableContext(genericParameter);

        if (contextState != null)
        {
            node.SetGetter(contextState.GetValueOrDefault());
            node.SetSetter(contextState.GetValueOrDefault());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks up the base chain from the reflected type until it reaches the base whose open
    /// definition declares the generic parameter. The flags are then read from the
    /// NullableAttribute of the type that derives from that base.
    /// </summary>
    private bool TryResolveFromBaseType(PropertyNode node, Type genericParameter, Type type, Type reflectedType)
    {
        Type baseType;
        Type definition = type.IsGenericType && type.IsGenericTypeDefinition == false
            ? type.GetGenericTypeDefinition()
            : type;

        // A parameter declared on the type being inspected has no base type to supply its
        // argument.
        if (genericParameter.DeclaringType == definition)
        {
            return false;
        }

        baseType = definition.BaseType;

        if (baseType == null)
        {
            return false;
        }

        // A non-generic base, or one built from a different definition, is skipped and the search
        // goes one level higher.
        if (baseType.IsGenericType == false ||
            (baseType.IsGenericTypeDefinition ? baseType : baseType.GetGenericTypeDefinition()) !=
            genericParameter.DeclaringType)
        {
            return TryResolveFromBaseType(node, genericParameter, baseType, reflectedType);
        }

        Type[] arguments = baseType.GetGenericArguments();
        Type argument = arguments[genericParameter.GenericParameterPosition];

        if (argument.IsGenericParameter)
        {
            return TryResolveGenericParameter(node, argument, reflectedType);
        }

        var context = CreateContextValue(definition.GetCustomAttributesData());
        // Slot 0 describes the base type itself, so the first argument starts at 1. Example: for D
        // : B<string, List<object>>, B's second parameter starts at 1 + 1 = 2.
        int index = 1;

        int i = 0;
        while (i < genericParameter.GenericParameterPosition)
        {
            index += CountNullableSlots(arguments[i]);
            i++;
        }

        return ApplyNullableFlags(node, context, ref index);
    }

    /// <summary>
    /// Advances index by the same slot rules as CreateNode. A node with no children hands on to its
    /// parent, so later slots still line up.
    /// </summary>
    private static bool ApplyNullableFlags(PropertyNode node, NullableContextValue context, ref int index)
    {
        bool isValueType = IsValueTypeOrValueTypeByRef(node.GetTargetType());

        if (!isValueType)
        {
            var state = NullabilityState.Unknown;

            if (!context.TryGetFlag(index, ref state))
            {
                return false;
            }

            node.SetGetter(state);
            node.SetSetter(state);
        }

        if (isValueType == false || (Nullable.GetUnderlyingType(node.GetTargetType()) ?? node.GetTargetType()).IsGenericType)
        {
            index++;
        }

        if (node.GetChildren().Length > 0)
        {
            foreach (PropertyNode child in node.GetChildren())
            {
                ApplyNullableFlags(child, context, ref index);
            }
        }
        else
        {
            PropertyNode parent = node.Parent;

            if (parent != null)
            {
                ApplyNullableFlags(parent, context, ref index);
            }
        }

        return true;
    }

    private static NullabilityState ToNullabilityState(object value)
    {
        if (value is byte)
        {
            return ToNullabilityState((byte)value);
        }

        return NullabilityState.Unknown;
    }

    /// <summary>
    /// Flag bytes: 1 is NotNull, 2 is Nullable, and 0 or any other value is Unknown.
    /// </summary>
    private static NullabilityState ToNullabilityState(byte value)
    {
        switch (value)
        {
            case 1:
                return NullabilityState.NotNull;
            case 2:
                return NullabilityState.Nullable;
            default:
                return NullabilityState.Unknown;
        }
    }

    private static bool IsValueTypeOrValueTypeByRef(Type type)
    {
        return type.IsValueType || ((type.IsByRef || type.IsPointer) && type.GetElementType().IsValueType);
    }

    /// <summary>
    /// Counts the slots a type uses under the same rules as CreateNode, so an index can skip whole
    /// arguments. Examples: int gives 0, string gives 1, List&lt;string&gt; gives 2, string[] gives
    /// 2, int?[] gives 1. Pointers and by-refs add nothing for themselves.
    /// </summary>
    internal static int CountNullableSlots(Type type)
    {
        Type underlyingType = Nullable.GetUnderlyingType(type) ?? type;

        if (underlyingType.IsGenericType)
        {
            int count = 1;
            Type[] arguments = underlyingType.GetGenericArguments();
            int i = 0;
            while (i < arguments.Length)
            {
                count += CountNullableSlots(arguments[i]);
                i++;
            }

            return count;
        }

        if (underlyingType.HasElementType)
        {
            return (underlyingType.IsArray ? 1 : 0) +
                   CountNullableSlots(underlyingType.GetElementType());
        }

        return type.IsValueType ? 0 : 1;
    }

    private enum AccessScope
    {
        None,
        Private = 1 << 0,
        Internal = 1 << 1
    }

    private readonly struct NullableContextValue
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object value;

        public NullableContextValue(object value)
        {
            this.value = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly object defaultValue = (byte)0;

        /// <summary>
        /// Byte 0 maps to Unknown for every slot.
        /// </summary>
        public static NullableContextValue CreateDefault()
        {
            return new NullableContextValue(defaultValue);
        }

        /// <summary>
        /// A single byte applies to every slot. A byte array is read by slot index, and an index
        /// past its end returns false so the caller falls back to the context attribute.
        /// </summary>
        public bool TryGetFlag(int index, ref NullabilityState state)
        {
            if (this.value is byte)
            {
                var flag = (byte)this.value;
                state = NullableAttributeReader.ToNullabilityState(flag);
                return true;
            }

            if (this.value is ReadOnlyCollection<CustomAttributeTypedArgument> flags)
            {
                if (index < flags.Count)
                {
                    object flagValue = flags[index].Value;

                    if (flagValue is byte)
                    {
                        var flag = (byte)flagValue;
                        state = NullableAttributeReader.ToNullabilityState(flag);
                        return true;
                    }
                }
            }

            return false;
        }
    }
}

#endregion PropertyMetadataObtainer
