/*
 * An element with a clip path URI and a clip rule, which applies its clip to a renderer through
 * SetClip.
 */
using System;

namespace External.Svg 
{
	internal interface ISvgClipable
	{
        Uri ClipPath { get; set; }

        SvgClipRule ClipRule { get; set; }

        void SetClip(ISvgRenderer renderer);
    }
}
