/*
 * Shared state for one .xls save. It holds the target HSSF workbook, the save options, a color
 * helper and style transformer, and whether a preserved workbook is being rewritten. IsTrialMode
 * follows the same lazy rule as the read side, but here the seed can also be counted down or
 * overwritten.
 */
using System;
using External.NPOI.HSSF.UserModel;

namespace GemBox.Spreadsheet.Xls
{
	internal class XlsWriteContext
	{
		private int freeModeSeed;
		private ExcelFile file;

		public static readonly string TRIAL = "TRIAL";

		public Random Random { get; } = new Random();

		public XlsWriteContext(ExcelFile file, HSSFWorkbook targetWorkbook, XlsSaveOptions saveOptions,
			bool isPreservedWorkbook, bool wasLoadedFromXls)
		{
			this.file = file;
			this.TargetWorkbook = targetWorkbook;
			this.ColorHelper = new XlsWriteColorHelper(targetWorkbook.GetCustomPalette(), file.Styles.GetDefaultColorScheme(), wasLoadedFromXls);
			this.SaveOptions = saveOptions;
			this.StyleTransformer = new StyleWriteTransformer(this);
			this.freeModeSeed = int.MinValue;
			this.WithPreservation = isPreservedWorkbook;
		}

		public XlsWriteColorHelper ColorHelper { get; }

		public bool IsTrialMode
		{
			get
			{
				// int.MinValue means the seed is unset. Stop stores int.MaxValue, so the property
				// is false. ContinueAsTrial stores a value from 1 to 20, so the property is true.
				if (this.freeModeSeed == int.MinValue)
				{
					switch (SpreadsheetInfo.GetFreeLimitReachedMode(this.file))
					{
						case FreeLimitReachedAction.Stop:
							this.freeModeSeed = Int32.MaxValue;
							break;
						case FreeLimitReachedAction.ContinueAsTrial:
							this.freeModeSeed = this.Random.Next(1, 21);
							break;
						default:
							SpreadsheetInfo.UnknownDefaultFreeLimitReachedAction();
							break;
					}
				}

				return this.freeModeSeed != Int32.MaxValue;
			}
		}

		public HSSFWorkbook TargetWorkbook { get; }

		public StyleWriteTransformer StyleTransformer { get; }

		/// <summary>
		/// Decrements first and then returns the new value, so a seed of 3 returns 2.
		/// </summary>
		public int DecrementFreeModeSeedBefore() => --this.freeModeSeed;

		/// <summary>
		/// Setting int.MinValue makes IsTrialMode choose again, and setting int.MaxValue makes it
		/// report false.
		/// </summary>
		public int FreeModeSeed { set { this.freeModeSeed = value; } }

		public XlsSaveOptions SaveOptions { get; }

		public bool WithPreservation { get; }

		public XlsPreservationData PreservationData => this.file?.Preservation as XlsPreservationData;
	}
}
