/*
 * IArgumentSet collection with layout options, transformable as a whole by a Matrix3x2.
 */
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

internal interface IPathCollection
    : IEnumerable<IArgumentSet>,
        IEnumerable
{
    LayoutOptions2 GetLayoutOptions();

    IPathCollection TransformAll(
        Matrix3x2 matrix
    );
}
