/*
 * Holds the shared state for reading a SpreadsheetML workbook into an ExcelFile: load options, the
 * target file, the stylesheet, the external workbook list and the free-limit mode. A nested
 * reference read context resolves numeric external workbook names by indexing into
 * ExternalReferences. GetMode caches the limit-reached action in Mode, so later calls skip
 * SpreadsheetInfo.OnLimitReached.
 */
using System;
using System.Collections.Generic;
using GemBox.CalculationEngine;
using GemBox.CalculationEngine.Expressions;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.CalculationEngine.Expressions;
using GemBox.Spreadsheet.SpreadsheetML.Styles;

namespace GemBox.Spreadsheet.SpreadsheetML
{
	internal class SpreadsheetMLReadContext
	{
		/// <summary>
		/// Set once in the static constructor by passing five single letters to
		/// Utilities.Aggregate.
		/// </summary>
		public static readonly string TrialString;

		#region [Constructors]

		static SpreadsheetMLReadContext()
		{
			TrialString = Utilities.Aggregate(new string[] { "T", "R", "I", "A", "L" });
		}

		public SpreadsheetMLReadContext(XmlLoadOptions loadOptions, ExcelFile targetFile)
		{
			this.LoadOptions = loadOptions;

			this.File = targetFile;
			this.ExcelReferenceReadContext = new OpenXmlExcelReferenceReadContext(this);
			// Slot 0 is filled here, so an external workbook name of "0" resolves to this entry;
			// any higher index needs more entries added first, or the list indexer throws.
			this.ExternalReferences = new List<string>() { "__LocalExcelFilePath__" };
		}

		#endregion

		#region [Public Properties]

		public XmlLoadOptions LoadOptions { get; set; }

		public ExcelFile File { get; set; }

		public SpreadsheetMLInputStyleSheet StyleSheet { get; set; }

		internal ExcelReferenceReadContext ExcelReferenceReadContext { get; }

		public IList<string> ExternalReferences { get; }

		/// <summary>
		/// Stays 0 until GetMode sets it; 1, 2 and 3 stand for ThrowException, Stop and
		/// ContinueAsTrial.
		/// </summary>
		public int Mode { get; set; }

		/// <summary>
		/// Created only when GetMode picks ContinueAsTrial; otherwise null unless assigned from
		/// outside.
		/// </summary>
		public Random Rnd { get; set; }

		#endregion

		#region [Public Methods]

		/// <summary>
		/// Walks the tree depth-first: a reference node answers from its own reference without
		/// descending, any other node recurses into its children and returns at the first hit, and
		/// null yields false.
		/// </summary>
		public bool ExpressionContainsExternalReferencesToAnotherFile(Expression expression)
		{
			if (expression != null)
			{
				if (expression.ExpressionType == ExpressionType.Reference)
				{
					if (((ReferenceExpression)expression).Reference.IsExternalReferenceToAnotherFile)
						return true;
				}
				else
				{
					var childExpressions = expression.GetChildExpressions();
					foreach (var childExpression in childExpressions)
					{
						if (this.ExpressionContainsExternalReferencesToAnotherFile(childExpression))
							return true;
					}
				}
			}

			return false;
		}

		#endregion

		#region [Internal Methods]

		internal int GetMode()
		{
			// Those values are calculated only once, so there is no problem with calling
			// the SpreadsheetInfo.OnLimitReached methods multiple times.
			if (this.Mode == 0)
			{
				// If OnLimitReached returns a value not listed, Mode stays 0 and the next call
				// asks again.
				switch (SpreadsheetInfo.OnLimitReached(this.File))
				{
					// OnLimitReached -> ContinueAsTrial

					case FreeLimitReachedAction.ContinueAsTrial:
						this.Mode = 3;
						this.Rnd = new Random();
						break;

					// OnLimitReached -> Stop

					case FreeLimitReachedAction.Stop:
						this.Mode = 2;
						break;

					// OnLimitReached -> ThrowException

					case FreeLimitReachedAction.ThrowException:
						this.Mode = 1;
						break;

						// NOTE: No default case.
				}
			}

			return this.Mode;
		}

		#endregion

		private sealed class OpenXmlExcelReferenceReadContext : ExcelReferenceReadContext
		{
			private readonly SpreadsheetMLReadContext packageContext;

			internal OpenXmlExcelReferenceReadContext(SpreadsheetMLReadContext packageContext)
			{
				this.packageContext = packageContext;
			}

			protected override string ConvertExternalWorkbookName(string externalWorkbookName)
			{
				if (int.TryParse(externalWorkbookName, System.Globalization.NumberStyles.Integer,
					System.Globalization.CultureInfo.InvariantCulture, out int workbookIndex))
				{
					// This is a reference with external file path.
					return this.packageContext.ExternalReferences[workbookIndex];
				}
				else
				{
					// This is a reference only to external field name.
					return externalWorkbookName;
				}
			}
		}
	}
}
