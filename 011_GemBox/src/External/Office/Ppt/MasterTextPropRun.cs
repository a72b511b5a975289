/*
 * Pairs a uint count with a ushort indent level, and both are public mutable fields.
 */
using GemBox.Drawing;

namespace External.Office.Ppt
{
    internal struct MasterTextPropRun
    {
        public uint count;

        public ushort indentLevel;
    }
}
