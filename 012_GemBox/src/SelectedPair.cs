/*
 * Holds a grid of colors and their Vector4 forms, each cell chosen from two colors by a boolean
 * mask.
 */
using System.Numerics;

internal sealed partial class SelectedPair : EquatableBase
{
    internal SelectedPair(Color3 first, Color3 second, in Matrix2<bool> selection)
    {
        var firstVector = (Vector4)first;
        var secondVector = (Vector4)second;

        colors = new(selection.Width, selection.Height);
        vectors = new(selection.Width, selection.Height);

        for (int i = 0; i < selection.Items.Length; i++)
        {
            // True cells take first and all other cells take second; both grids have the mask's
            // width and height.
            if (selection.Items[i] is true)
            {
                colors.Items[i] = first;
                vectors.Items[i] = firstVector;
            }
            else
            {
                colors.Items[i] = second;
                vectors.Items[i] = secondVector;
            }
        }
    }

    internal SelectedPair(SelectedPair other)
    {
        colors = other.colors;
        vectors = other.vectors;
    }

    /// <summary>
    /// Equal only to another SelectedPair whose color and vector grids both compare equal.
    /// </summary>
    public override bool Equals(EquatableBase other)
        => other is SelectedPair pair && pair.colors.Equals(colors) && pair.vectors.Equals(vectors);
}
