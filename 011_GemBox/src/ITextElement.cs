/*
 * Text element contract exposing first, last and width-bounded runs, either enumerated or written
 * into a list passed by ref, plus transformation by a matrix.
 */
using System.Collections.Generic;
using System.Numerics;

internal interface ITextElement
{
    Metrics GetFirst();

    Metrics GetLast();

    IEnumerable<Metrics> GetRuns(float width);

    void GetRuns(ref ItemList5<Metrics> runs, float width);

    ITextElement Transform(Matrix3x2 matrix);

    void ApplyResource(Geometry2.GeometrySink sink);
}
