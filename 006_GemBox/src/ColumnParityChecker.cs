/*
 * Assigns a default and a per-layer value drawn from three resource strings, called here F
 * (-1865193199), K1 (-1865203877) and K0 (-1865203903), using the kind of the first edge of each
 * component in a BoardLayout. Without the option the choice is inferred: F for fewer than three
 * components or mixed kinds, K1 when the flag is set or the shared kind is nonzero, and K0 when it
 * is zero. With the option, its tokens set values, unset layers are inferred the same way, and a
 * final pass rejects or corrects layers whose value disagrees with their uniform kind.
 */
using System;

internal sealed class ColumnParityChecker : LayerSpecBase, ILayerSpec
{
    public ColumnParityChecker(int layersCount, int numOfComponents, byte channelsArrangementType, BoardLayout temp_shapes, ConfigContext cParser) : base(layersCount, numOfComponents, channelsArrangementType)
    {
        string text = cParser.GetOption(ResourceStrings.GetString(-1865179266));
        if (text == null)
        {
            if (numOfComponents < 3)
            {
                base.SetDefault(ResourceStrings.GetString(-1865193199));
                return;
            }
            if (cParser.HasFlag(ResourceStrings.GetString(-1865178806)))
            {
                base.SetDefault(ResourceStrings.GetString(-1865203877));
                return;
            }
            // Only components 0 to 2 are compared, although the array holds ComponentCount
            // entries. Each component must contain at least one edge row with one edge, or the
            // [0][0] access throws.
            int[] array8 = new int[ComponentCount];
            for (int j = 0; j < 3; j++)
            {
                Edge[][] array9 = (Edge[][])temp_shapes.GetComponent(j);
                array8[j] = array9[0][0].GetKind();
            }
            bool flag3 = false;
            for (int k = 1; k < 3; k++)
            {
                if (array8[k] != array8[0])
                {
                    flag3 = true;
                    break;
                }
            }
            // Example: kinds 1, 1, 2 differ and give F; kinds 0, 0, 0 give K0; kinds 2, 2, 2 give
            // K1, because any shared nonzero kind counts here.
            if (flag3)
            {
                base.SetDefault(ResourceStrings.GetString(-1865193199));
            }
            else
            {
                Edge[][] array10 = (Edge[][])temp_shapes.GetComponent(0);
                if (array10[0][0].GetKind() == 0)
                {
                    base.SetDefault(ResourceStrings.GetString(-1865203903));
                }
                else
                {
                    base.SetDefault(ResourceStrings.GetString(-1865203877));
                }
            }
            // Repeats the same three-component inference for each layer, so each layer gets its
            // own value independent of the default. This path returns without the validation pass
            // at the end.
            for (int i = 0; i < layersCount; i++)
            {
                int[] array11 = new int[ComponentCount];
                for (int l = 0; l < 3; l++)
                {
                    Edge[][] array12 = (Edge[][])temp_shapes.GetLayerComponent(i, l);
                    array11[l] = array12[0][0].GetKind();
                }
                bool flag4 = false;
                for (int m = 1; m < 3; m++)
                {
                    if (array11[m] != array11[0])
                    {
                        flag4 = true;
                        break;
                    }
                }
                if (flag4)
                {
                    base.SetLayerValue(i, ResourceStrings.GetString(-1865193199));
                }
                else
                {
                    Edge[][] array13 = (Edge[][])temp_shapes.GetLayerComponent(i, 0);
                    if (array13[0][0].GetKind() == 0)
                    {
                        base.SetLayerValue(i, ResourceStrings.GetString(-1865203903));
                    }
                    else
                    {
                        base.SetLayerValue(i, ResourceStrings.GetString(-1865203877));
                    }
                }
            }
            return;
        }
        // Tokens are processed left to right. A token starting with 't' parses a layer index set
        // into buff and marks state 2, and the next value token then applies to those layers; in
        // state 0 it applies to the default.
        ByteText.TokenReader reader = new ByteText.TokenReader(text);
        byte state = 0;
        bool[] buff = null;
        while (reader.HasMoreTokens())
        {
            string text2 = reader.NextToken();
            char first = text2[0];
            if (first == 'c')
            {
                throw new ArgumentException(ResourceStrings.GetString(-1865203815));
            }
            if (first == 't')
            {
                buff = GridBase.ParseIndexSet(text2, LayerCount);
                if (state == 1)
                {
                    state = 3;
                    continue;
                }
                state = 2;
                continue;
            }
            // The F token needs no component check. In state 0 it sets the default; with a
            // selector it writes F to each chosen layer, walking the set from the highest index
            // down.
            if (text2.Equals(ResourceStrings.GetString(-1865167978)))
            {
                if (state == 0)
                {
                    base.SetDefault(ResourceStrings.GetString(-1865193199));
                }
                else if (state == 2)
                {
                    for (int num2 = buff.Length - 1; num2 >= 0; num2--)
                    {
                        if (buff[num2])
                        {
                            base.SetLayerValue(num2, ResourceStrings.GetString(-1865193199));
                        }
                    }
                }
            }
            else if (text2.Equals(ResourceStrings.GetString(-1865170099)))
            {
                // The K1 token requires at least three components. With a selector, each chosen
                // layer gets K1 only if all its components share kind 1 and K0 otherwise, and
                // GetUniformKind throws when the kinds differ.
                if (numOfComponents < 3)
                {
                    throw new ArgumentException(ResourceStrings.GetString(-1865203771));
                }
                if (state == 0)
                {
                    base.SetDefault(ResourceStrings.GetString(-1865203877));
                }
                else if (state == 2)
                {
                    for (int num = buff.Length - 1; num >= 0; num--)
                    {
                        if (buff[num])
                        {
                            if (GetUniformKind(num, temp_shapes) == 1)
                            {
                                base.SetLayerValue(num, ResourceStrings.GetString(-1865203877));
                            }
                            else
                            {
                                base.SetLayerValue(num, ResourceStrings.GetString(-1865203903));
                            }
                        }
                    }
                }
            }
            else
            {
                // Any other token aborts the whole option, and the message carries the full option
                // text, not the single token.
                throw new ArgumentException(ResourceStrings.GetString(-1865204112) + text);
            }
            // Resetting after each value token means a selector covers only the value token that
            // directly follows it.
            state = 0;
            buff = null;
        }
        // If no token set the default, it becomes F, and layers the base does not report as
        // explicit are inferred exactly as in the no-option path.
        if (base.GetDefault() == null)
        {
            base.SetDefault(ResourceStrings.GetString(-1865193199));
            for (int num5 = 0; num5 < layersCount; num5++)
            {
                if (!base.IsLayerExplicit(num5))
                {
                    int[] array5 = new int[ComponentCount];
                    for (int num6 = 0; num6 < 3; num6++)
                    {
                        Edge[][] array6 = (Edge[][])temp_shapes.GetLayerComponent(num5, num6);
                        array5[num6] = array6[0][0].GetKind();
                    }
                    bool flag2 = false;
                    for (int num7 = 1; num7 < 3; num7++)
                    {
                        if (array5[num7] != array5[0])
                        {
                            flag2 = true;
                            break;
                        }
                    }
                    if (flag2)
                    {
                        base.SetLayerValue(num5, ResourceStrings.GetString(-1865193199));
                    }
                    else
                    {
                        Edge[][] array7 = (Edge[][])temp_shapes.GetLayerComponent(num5, 0);
                        if (array7[0][0].GetKind() == 0)
                        {
                            base.SetLayerValue(num5, ResourceStrings.GetString(-1865203903));
                        }
                        else
                        {
                            base.SetLayerValue(num5, ResourceStrings.GetString(-1865203877));
                        }
                    }
                }
            }
        }
        int num10;
        // Validation pass, from the last layer to the first. F is left alone; K1 needs uniform
        // kind 1 and K0 needs uniform kind 0, and any other kind throws. A mismatch throws for an
        // explicit layer but is swapped to the matching value for any other layer.
        for (num10 = layersCount - 1; num10 >= 0; num10--)
        {
            if (!((string)base.GetLayerValue(num10)).Equals(ResourceStrings.GetString(-1865193199)))
            {
                if (((string)base.GetLayerValue(num10)).Equals(ResourceStrings.GetString(-1865203877)))
                {
                    switch (GetUniformKind(num10, temp_shapes))
                    {
                        case 0:
                            if (base.IsLayerExplicit(num10))
                            {
                                throw new ArgumentException(ResourceStrings.GetString(-1865204151) + num10.ToString());
                            }
                            base.SetLayerValue(num10, ResourceStrings.GetString(-1865203903));
                            break;
                        case 1:
                            break;
                        // Reached for a shared kind other than 0 or 1, for instance a layer
                        // inferred as K1 because all its components have kind 2.
                        default:
                            throw new ArgumentException(ResourceStrings.GetString(-1865204069));
                    }
                }
                else
                {
                    int num11 = GetUniformKind(num10, temp_shapes);
                    if (num11 != 0)
                    {
                        if (num11 != 1)
                        {
                            throw new ArgumentException(ResourceStrings.GetString(-1865204069));
                        }
                        if (base.IsLayerExplicit(num10))
                        {
                            throw new ArgumentException(ResourceStrings.GetString(-1865204012) + num10.ToString());
                        }
                        base.SetLayerValue(num10, ResourceStrings.GetString(-1865203877));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the first edge's kind for every component (all ComponentCount, not just three) of the
    /// given layer, or of the whole layout when layer_index is -1. It throws unless they all match;
    /// for example, kinds 1, 1, 1 return 1.
    /// </summary>
    private int GetUniformKind(int layer_index, BoardLayout main_buff)
    {
        int[] array = new int[ComponentCount];
        for (int i = 0; i < ComponentCount; i++)
        {
            Edge[][] array2 = (layer_index == -1) ? ((Edge[][])main_buff.GetComponent(i)) : ((Edge[][])main_buff.GetLayerComponent(layer_index, i));
            array[i] = array2[0][0].GetKind();
        }
        bool flag = false;
        for (int j = 1; j < ComponentCount; j++)
        {
            if (array[j] != array[0])
            {
                flag = true;
                break;
            }
        }
        if (flag)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865204442));
        }
        return array[0];
    }
}
