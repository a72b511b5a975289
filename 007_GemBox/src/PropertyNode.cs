using System;

#pragma warning disable SA1649
/// <summary>
/// Represents a <see cref="Type"/>'s node within a class tree.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal sealed class PropertyNode
{
    /// <summary>
    /// The CTS type.
    /// </summary>
    private readonly Type targetType;

    /// <summary>
    /// The getter.
    /// </summary>
    private NullabilityState getter;

    /// <summary>
    /// The setter.
    /// </summary>
    private NullabilityState setter;

    /// <summary>
    /// The parent tree node.
    /// </summary>
    private readonly PropertyNode parent;

    /// <summary>
    /// The child tree nodes.
    /// </summary>
    private readonly PropertyNode[] children;

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyNode"/> class.
    /// </summary>
    /// <param name="targetType">The CTS type.</param>
    /// <param name="getter">The getter.</param>
    /// <param name="setter">The setter.</param>
    /// <param name="parent">The parent tree node.</param>
    /// <param name="children">The child tree nodes.</param>
    internal PropertyNode(Type targetType, NullabilityState getter, NullabilityState setter, PropertyNode parent, PropertyNode[] children)
    {
        this.targetType = targetType;
        // The setters are used so the constructor and later changes share one path.
        SetGetter(getter);
        SetSetter(setter);
        this.parent = parent;
        // The children array is stored by reference; a caller may fill it after this node is
        // built.
        this.children = children;
    }

    /// <summary>
    /// Gets the CTS type.
    /// </summary>
    /// <returns>The CTS type.</returns>
    public Type GetTargetType()
    {
        return targetType;
    }

    /// <summary>
    /// Gets the getter.
    /// </summary>
    /// <returns>The getter.</returns>
    public NullabilityState GetGetter()
    {
        return getter;
    }

    /// <summary>
    /// Initializes the getter.
    /// </summary>
    /// <param name="value">The getter.</param>
    internal void SetGetter(NullabilityState value)
    {
        getter = value;
    }

    /// <summary>
    /// Gets the setter.
    /// </summary>
    /// <returns>The setter.</returns>
    public NullabilityState GetSetter()
    {
        return setter;
    }

    /// <summary>
    /// Initializes the setter.
    /// </summary>
    /// <param name="value">The setter.</param>
    internal void SetSetter(NullabilityState value)
    {
        setter = value;
    }

    /// <summary>
    /// Gets the parent tree node.
    /// </summary>
    /// <returns>The parent tree node.</returns>
    public PropertyNode Parent
    {
        get
        {
            return parent;
        }
    }

    /// <summary>
    /// Gets the child tree nodes.
    /// </summary>
    /// <returns>The child tree nodes.</returns>
    public PropertyNode[] GetChildren()
    {
        // Returns the same array instance, not a copy.
        return children;
    }
}
