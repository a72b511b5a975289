/*
 * Holds default gadget dimensions; both HTML table builders here take their starting Width from
 * the width constant.
 */
namespace Contracts
{
    public class GadgetConstants
    {
        public const int DEFAULT_GADGET_WIDTH = 522;
        public const int DEFAULT_GADGET_HEIGHT = 522;
    }
}
