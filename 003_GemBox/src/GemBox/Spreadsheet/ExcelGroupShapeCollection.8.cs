/*
 * Every Add overload creates a new ExcelGroupShape tied to the collection's Owner and passes it,
 * with the caller's position arguments unchanged, to the matching base Add overload, returning
 * that call's result.
 */
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
    {
        /// <summary>
        /// Passes the owner and the optional initial list, which defaults to null, straight to the
        /// base constructor.
        /// </summary>
        internal ExcelGroupShapeCollection(bpv owner, IList<ExcelGroupShape> val = null) : base(owner, val)
        {
        }

        /// <summary>
        /// Also hands an existing group-shape collection to the base constructor.
        /// </summary>
        internal ExcelGroupShapeCollection(bpv owner, ExcelDrawingCollection<ExcelGroupShape> collection, IList<ExcelGroupShape> val = null) : base(owner, collection, val)
        {
        }

        public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
        {
            // Each new shape gets the collection's own Owner.
            return Add(new ExcelGroupShape(Owner), left, top, width, height, unit);
        }

        public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
        {
            return Add(new ExcelGroupShape(Owner), positionFrom, width, height, unit);
        }

        public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
        {
            return Add(new ExcelGroupShape(Owner), positionFromCell, width, height, unit);
        }

        public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
        {
            return Add(new ExcelGroupShape(Owner), positionFrom, positionTo);
        }

        public ExcelGroupShape Add(string positionFromCell, string positionToCell)
        {
            return Add(new ExcelGroupShape(Owner), positionFromCell, positionToCell);
        }
    }
}
