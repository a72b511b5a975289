/*
 * Adds group shapes to a drawing collection. Each Add overload builds a new ExcelGroupShape for
 * the workbook returned by GetExcelFile and passes it, with its position arguments unchanged, to
 * the matching inherited Add overload, then returns that call's result.
 */
using GemBox.Spreadsheet;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
    {
        internal ExcelGroupShapeCollection(DrawingContext owner, IList<ExcelGroupShape> shapes = null) : base(owner, shapes) { }
        /// <summary>
        /// Hands the owning collection to the base constructor along with the optional initial list
        /// of subgroups.
        /// </summary>
        internal ExcelGroupShapeCollection(DrawingContext owner, ExcelDrawingCollection<ExcelGroupShape> owningSubgroup, IList<ExcelGroupShape> subgroups = null) : base(owner, owningSubgroup, subgroups) { }

        public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
        {
            return Add(new ExcelGroupShape(GetExcelFile()), left, top, width, height, unit);
        }

        public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
        {
            return Add(new ExcelGroupShape(GetExcelFile()), positionFrom, width, height, unit);
        }

        public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
        {
            return Add(new ExcelGroupShape(GetExcelFile()), positionFromCell, width, height, unit);
        }

        /// <summary>
        /// Takes no width or height; both corners are given as anchors.
        /// </summary>
        public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
        {
            return Add(new ExcelGroupShape(GetExcelFile()), positionFrom, positionTo);
        }

        /// <summary>
        /// Cell references go to the base overload as plain strings, unparsed here.
        /// </summary>
        public ExcelGroupShape Add(string positionFromCell, string positionToCell)
        {
            return Add(new ExcelGroupShape(GetExcelFile()), positionFromCell, positionToCell);
        }
    }
}
