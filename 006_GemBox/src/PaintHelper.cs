/*
 * Keeps a Matrix3x2 transform in property dictionaries under one resource-string key, either on a
 * Canvas2 or on the ExecutionSettings shared state. GetTransform prefers the canvas entry, falls
 * back to the settings entry and then to the identity matrix. ToSnapshot bundles the resolved
 * transform with two other values into a ViewTransform.
 */
using System.Collections.Generic;
using System.Numerics;

internal static class PaintHelper
{
    // Public
    public static ViewTransform ToSnapshot( this Canvas2 field)
    {
        return new ViewTransform(
            ShapeHelper.bqgl(field),
            StyleReader2.bjlk(field),
            GetTransform(field)
        );
    }

    public static Canvas2 WithTransform( this Canvas2 field,  Matrix3x2 transform)
    {
        field.__n3eaa66453cac83ea16b90538()[ResourceStrings.GetString(-1865258605)] = transform;
        // Returns the same canvas so calls can be chained.
        return field;
    }

    public static void SetTransform( this ExecutionSettings image,  Matrix3x2 transform)
    {
        image.GetSharedState()[ResourceStrings.GetString(-1865258605)] = transform;
    }

    // Internal
    internal static Matrix3x2? TryReadTransform( System.Collections.Generic.IDictionary<object, object> properties)
    {
        // Check if the dictionary contains the property.
        if (properties.TryGetValue(ResourceStrings.GetString(-1865258605), out var tempMatrix) && tempMatrix is Matrix3x2)
        {
            return (Matrix3x2)tempMatrix;
        }
        else
        {
            // A missing key and a value of another type both give null, so GetTransform falls
            // through to the next source.
            return null;
        }
    }

    public static Matrix3x2 GetTransform(this Canvas2 field) => TryReadTransform(field.__n3eaa66453cac83ea16b90538()) ?? GetTransformOrIdentity(field.__n58407d2c312b99b6a31a01fe());

    public static Matrix3x2 GetTransformOrIdentity(this ExecutionSettings cluster) => TryReadTransform(cluster.GetSharedState()) ?? Matrix3x2.Identity;
}
