/*
 * Contract that exposes a paint style object through GetPaintStyle.
 */
using System.Runtime.CompilerServices;

internal interface IShapeContainer
{
    dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd GetPaintStyle();
}
