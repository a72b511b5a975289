/*
 * Copies the data validation rules of an NPOI HSSF sheet into the DataValidations collection of an
 * ExcelWorksheet. Transfer walks the source validations, and each one becomes a DataValidation
 * over the same cell ranges. A helper chosen by constraint type sets Type, Operator, Formula1 and,
 * for two-bound operators, Formula2. Prompt, error-alert, blank-handling and dropdown settings are
 * then copied, and the result is added. Date and time bounds come from the numeric value, then
 * from the formula text parsed as a number, then from a fixed default. Integer operator and
 * error-style codes are mapped to enum values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HSSFSheet = GemBox.Spreadsheet.External.NPOI.HSSF.UserModel.HSSFSheet;
using POIDv = GemBox.Spreadsheet.External.NPOI.HSSF.UserModel.HSSFDataValidation;
using POIConstraint = GemBox.Spreadsheet.External.NPOI.HSSF.UserModel.DVConstraint;

namespace GemBox.Spreadsheet.Xls
{
    internal class DataValidationReadTransformer
    {
        private readonly HSSFSheet sourceSheet;
        private readonly ExcelWorksheet targetSheet;
        private readonly XlsReadContext readContext;

        internal DataValidationReadTransformer(HSSFSheet sourceSheet, ExcelWorksheet targetSheet, XlsReadContext readContext)
        {
            this.sourceSheet = sourceSheet;
            this.targetSheet = targetSheet;
            this.readContext = readContext;
        }

        /// <summary>
        /// Returns at once when the sheet reports no validations. An exception whose message
        /// contains "FILTERMODE" ends the transfer quietly, so validations added before the failure
        /// stay in the target and the rest are skipped. Any other exception is rethrown with its
        /// original stack trace.
        /// </summary>
        public void Transfer()
        {
            if(!this.sourceSheet.HasDataValidation)
                return;

            try
            {
                var dvs = this.sourceSheet.GetDataValidations();
                foreach (var dv in dvs)
                    TransferDataValidation(dv);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("FILTERMODE"))
                    return;
                throw;
            }
        }

        private void TransferDataValidation(POIDv sourceValidation)
        {
            var refersTo = new List<string>();
            // Each source region is formatted as a reference string, and the whole list goes to
            // one DataValidation, so a rule covering several ranges stays a single target
            // validation.
            foreach(var ex in sourceValidation.Regions.RefersTo())
                refersTo.Add(ex.FormatAsString());
            var targetValidation = new DataValidation(this.targetSheet, refersTo);

            // ANY returns before messages are copied and before Add, so an unrestricted source
            // rule produces no target validation. A type code not listed here leaves Type unset
            // but still reaches Add below.
            int validationType = sourceValidation.ValidationConstraint.GetValidationType();
            switch(validationType)
            {
                case POIConstraint.ANY:
                    return;
                case POIConstraint.INTEGER:
                    TransferNumberConstraint(sourceValidation.Constraint, targetValidation, DataValidationType.WholeNumber);
                    break;
                case POIConstraint.DECIMAL:
                    TransferNumberConstraint(sourceValidation.Constraint, targetValidation, DataValidationType.Decimal);
                    break;
                case POIConstraint.LIST:
                    TransferListConstraint(sourceValidation.Constraint, targetValidation);
                    break;
                case POIConstraint.DATE:
                    TransferDateConstraint(sourceValidation.Constraint, targetValidation);
                    break;
                case POIConstraint.TIME:
                    TransferTimeConstraint(sourceValidation.Constraint, targetValidation);
                    break;
                case POIConstraint.TEXT_LENGTH:
                    TransferNumberConstraint(sourceValidation.Constraint, targetValidation, DataValidationType.TextLength);
                    break;
                case POIConstraint.FORMULA:
                    TransferFormulaConstraint(sourceValidation.Constraint, targetValidation);
                    break;
            }

            targetValidation.ErrorTitle = sourceValidation.ErrorBoxTitle;
            targetValidation.ErrorMessage = sourceValidation.ErrorBoxText;
            targetValidation.InputMessageTitle = sourceValidation.PromptBoxTitle;
            targetValidation.InputMessage = sourceValidation.PromptBoxText;
            targetValidation.ShowErrorAlert = sourceValidation.ShowErrorBox;
            targetValidation.ShowInputMessage = sourceValidation.ShowPromptBox;
            targetValidation.IgnoreBlank = sourceValidation.EmptyCellAllowed;
            // The source flag is negated because it records whether the arrow is hidden, while
            // InCellDropdown records whether it is shown.
            targetValidation.InCellDropdown = !sourceValidation.SuppressDropDownArrow;
            // Any code other than 0, 1 or 2 makes TransformErrorStyle throw. The exception leaves
            // Transfer unless its message contains "FILTERMODE".
            targetValidation.ErrorStyle = TransformErrorStyle(sourceValidation.ErrorStyle); 

            this.targetSheet.DataValidations.Add(targetValidation);
        }

        /// <summary>
        /// Shared by whole-number, decimal and text-length rules. Value2 is read only for Between
        /// and NotBetween, since the other operators take one bound. For example, Between 1 and 10
        /// gives Formula1 1.0 and Formula2 10.0.
        /// </summary>
        private static void TransferNumberConstraint(POIConstraint sourceConstraint, DataValidation targetValidation, DataValidationType type)
        {
            targetValidation.Type = type;
            var @operator = TransformOperator(sourceConstraint.Operator);
            targetValidation.Operator = @operator;
            targetValidation.Formula1 = Convert.ToDouble(sourceConstraint.Value1);
            if (@operator == DataValidationOperator.Between || @operator == DataValidationOperator.NotBetween)
                targetValidation.Formula2 = Convert.ToDouble(sourceConstraint.Value2);
        }

        private static void TransferListConstraint(POIConstraint sourceConstraint, DataValidation targetValidation)
        {
            var explicitList = sourceConstraint.ExplicitListValues;

            targetValidation.Type = DataValidationType.List;
            if(explicitList != null)
            {
                // Each explicit entry is converted through XlsHelpers.TransformStringToObject.
                // Without an explicit list, the source formula, such as a range reference, is
                // converted instead.
                var list = explicitList.Select(XlsHelpers.TransformStringToObject).ToList();
                targetValidation.Formula1 = list;
            }
            else
                targetValidation.Formula1 = XlsHelpers.TransformFromPoiFormula(sourceConstraint.Formula1);
        }

        private static void TransferDateConstraint(POIConstraint sourceConstraint, DataValidation targetValidation)
        {
            targetValidation.Type = DataValidationType.Date;
            var @operator = TransformOperator(sourceConstraint.Operator);
            targetValidation.Operator = @operator;

            // If neither the value nor the formula gives a usable date, the lower bound falls back
            // to DateTime.MinValue and the upper bound to DateTime.MaxValue, leaving that side
            // open.
            targetValidation.Formula1 = GetDate(sourceConstraint.Value1, sourceConstraint.Formula1, DateTime.MinValue);
            
            if (@operator == DataValidationOperator.Between || @operator == DataValidationOperator.NotBetween)
                targetValidation.Formula2 = GetDate(sourceConstraint.Value2, sourceConstraint.Formula2, DateTime.MaxValue);
        }

        /// <summary>
        /// The numeric value is tried first. Next the formula text is parsed as an
        /// invariant-culture number that may have thousands separators. For example, a NaN value
        /// with formula "2.5" gives OLE date 2.5, which is 1 January 1900 at 12:00.
        /// </summary>
        private static DateTime GetDate(double value, string formula, DateTime defaultValue)
        {
            if (IsValidOADate(value))
                return DateTime.FromOADate(value);

            double valueFromFormula;
            if(double.TryParse(formula, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out valueFromFormula) && IsValidOADate(valueFromFormula))
                return DateTime.FromOADate(valueFromFormula);

            return defaultValue;
        }

        private static bool IsValidOADate(double value)
        {
            // Both bounds are exclusive and fall inside the range DateTime.FromOADate accepts, so
            // the conversions in GetDate do not throw for out-of-range numbers. NaN is rejected
            // because every comparison with it is false.
            return !Double.IsNaN(value) && value < 2958466 && value > -657435;
        }

        private static void TransferTimeConstraint(POIConstraint sourceConstraint, DataValidation targetValidation)
        {
            targetValidation.Type = DataValidationType.Time;
            var @operator = TransformOperator(sourceConstraint.Operator);
            targetValidation.Operator = @operator;

            // Only the time of day is kept. The lower default DateTime.MinValue therefore becomes
            // 00:00:00.
            targetValidation.Formula1 = GetDate(sourceConstraint.Value1, sourceConstraint.Formula1, DateTime.MinValue).TimeOfDay;

            if (@operator == DataValidationOperator.Between || @operator == DataValidationOperator.NotBetween)
                targetValidation.Formula2 = GetDate(sourceConstraint.Value2, sourceConstraint.Formula2, new DateTime(2000, 1, 1, 23, 59, 59)).TimeOfDay;
        }

        /// <summary>
        /// A formula rule becomes a Custom validation with only Formula1 set. No operator or second
        /// formula is read.
        /// </summary>
        private static void TransferFormulaConstraint(POIConstraint constraint, DataValidation targetValidation)
        {
            targetValidation.Type = DataValidationType.Custom;
            targetValidation.Formula1 = XlsHelpers.TransformFromPoiFormula(constraint.Formula1);
        }

        private static DataValidationOperator TransformOperator(int @operator)
        {
            switch(@operator)
            {
                case POIConstraint.BETWEEN:
                    return DataValidationOperator.Between;
                case POIConstraint.NOT_BETWEEN:
                    return DataValidationOperator.NotBetween;
                case POIConstraint.EQUAL:
                    return DataValidationOperator.Equal;
                case POIConstraint.NOT_EQUAL:
                    return DataValidationOperator.NotEqual;
                case POIConstraint.LESS_THAN:
                    return DataValidationOperator.LessThan;
                case POIConstraint.LESS_OR_EQUAL:
                    return DataValidationOperator.LessThanOrEqual;
                case POIConstraint.GREATER_THAN:
                    return DataValidationOperator.GreaterThan;
                case POIConstraint.GREATER_OR_EQUAL:
                    return DataValidationOperator.GreaterThanOrEqual;
                // An unrecognized operator code falls back to Between. For number, date and time
                // rules this also makes the caller read a second bound.
                default:
                    return DataValidationOperator.Between;
            }
        }

        private static DataValidationErrorStyle TransformErrorStyle(int errorStyle)
        {
            // Codes 0, 1 and 2 map to Stop, Warning and Information. Every other code is rejected
            // with NotSupportedException.
            switch (errorStyle)
            {
                case 0x00: return DataValidationErrorStyle.Stop;
                case 0x01: return DataValidationErrorStyle.Warning;
                case 0x02: return DataValidationErrorStyle.Information;
                default: throw new NotSupportedException();
            }
        }
    }
}
