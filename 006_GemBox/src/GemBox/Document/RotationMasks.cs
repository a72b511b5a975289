/*
 * Static factories that put a color, an optional background and one of seven fixed boolean masks
 * into a new wh; the one-argument overloads use Color2.arhe as the background. Create takes only a
 * color and returns a FloatBufferProcessor with no mask.
 */
namespace GemBox.Document
{
    internal static class RotationMasks
    {
        /// <summary>
        /// 4x4 mask with true only at [0,0] and [2,2].
        /// </summary>
        private static readonly bool[,] diagonalMask = new bool[4, 4]
        {
            { true, false, false, false }, { false, false, false, false }, { false, false, true, false },
            { false, false, false, false }
        };

        /// <summary>
        /// 4x4 mask with true at [0,0], [1,2], [2,0] and [3,2], so even first indices set column 0
        /// and odd ones set column 2.
        /// </summary>
        private static readonly bool[,] alternatingMask = new bool[4, 4]
        {
            { true, false, false, false }, { false, false, true, false }, { true, false, false, false },
            { false, false, true, false }
        };

        /// <summary>
        /// 4x1 mask with true only at [1,0].
        /// </summary>
        private static readonly bool[,] secondRowMask = new bool[4, 1]
        {
            { false }, { true }, { false }, { false }
        };

        /// <summary>
        /// 4x1 mask with true only at [3,0].
        /// </summary>
        private static readonly bool[,] lastRowMask = new bool[4, 1]
        {
            { false }, { false }, { false }, { true }
        };

        /// <summary>
        /// 1x4 mask with true only at [0,1].
        /// </summary>
        private static readonly bool[,] secondColumnMask = new bool[1, 4]
        {
            { false, true, false, false }
        };

        /// <summary>
        /// 4x4 mask with true where the two indices sum to 3: [0,3], [1,2], [2,1] and [3,0].
        /// </summary>
        private static readonly bool[,] reverseDiagonalMask = new bool[4, 4]
        {
            { false, false, false, true }, { false, false, true, false }, { false, true, false, false },
            { true, false, false, false }
        };

        /// <summary>
        /// 4x4 mask with true only where both indices are equal.
        /// </summary>
        private static readonly bool[,] identityMask = new bool[4, 4]
        {
            { true, false, false, false }, { false, true, false, false }, { false, false, true, false },
            { false, false, false, true }
        };

        public static FloatBufferProcessor Create(Color2 color)
        {
            return new FloatBufferProcessor(color);
        }

        public static wh CreateDiagonal(Color2 color)
        {
            // Each one-argument overload passes Color2.arhe as the second value, and its
            // two-argument twin passes the given background instead.
            return new wh(color, Color2.arhe, diagonalMask);
        }

        public static wh CreateDiagonal(Color2 color, Color2 background)
        {
            return new wh(color, background, diagonalMask);
        }

        public static wh CreateAlternating(Color2 color)
        {
            return new wh(color, Color2.arhe, alternatingMask);
        }

        public static wh CreateAlternating(Color2 color, Color2 background)
        {
            return new wh(color, background, alternatingMask);
        }

        public static wh CreateSecondRow(Color2 color)
        {
            return new wh(color, Color2.arhe, secondRowMask);
        }

        public static wh CreateSecondRow(Color2 color, Color2 background)
        {
            return new wh(color, background, secondRowMask);
        }

        public static wh CreateLastRow(Color2 color)
        {
            return new wh(color, Color2.arhe, lastRowMask);
        }

        public static wh CreateLastRow(Color2 color, Color2 background)
        {
            return new wh(color, background, lastRowMask);
        }

        public static wh CreateSecondColumn(Color2 color)
        {
            return new wh(color, Color2.arhe, secondColumnMask);
        }

        public static wh CreateSecondColumn(Color2 color, Color2 background)
        {
            return new wh(color, background, secondColumnMask);
        }

        public static wh CreateReverseDiagonal(Color2 color)
        {
            return new wh(color, Color2.arhe, reverseDiagonalMask);
        }

        public static wh CreateReverseDiagonal(Color2 color, Color2 background)
        {
            return new wh(color, background, reverseDiagonalMask);
        }

        public static wh CreateIdentity(Color2 color)
        {
            return new wh(color, Color2.arhe, identityMask);
        }

        public static wh CreateIdentity(Color2 color, Color2 background)
        {
            return new wh(color, background, identityMask);
        }
    }
}
