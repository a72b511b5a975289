/*
 * Shared state for one .xls load. It holds the source HSSF workbook, the target file, the load
 * options, a color helper built from the source palette, and a style transformer that receives
 * this context. Mode and IsTrialMode are computed on first access and cached for the rest of the
 * load.
 */
using System;
using System.Text;
using External.NPOI.HSSF.UserModel;
using External.NPOI.HSSF.Util;
using External.NPOI.HSSF.Model;

namespace GemBox.Spreadsheet.Xls
{
	internal class XlsReadContext
	{
		private FreeLimitReachedAction? mode;

		private int freeModeSeed = int.MinValue;

		public static readonly string Trial = Encoding.ASCII.GetString(new byte[] {
			(byte)'T', (byte)'R', (byte)'I', (byte)'A', (byte)'L' });

		public Random Random { get; } = new Random();

		public XlsReadContext(HSSFWorkbook sourceWorkbook, ExcelFile targetWorkbook, XlsLoadOptions loadOptions)
		{
			this.SourceWorkbook = sourceWorkbook;
			this.TargetWorkbook = targetWorkbook;
			this.ColorHelper = new XlsReadColorHelper(sourceWorkbook.GetCustomPalette(), targetWorkbook);
			this.LoadOptions = loadOptions;
			this.StyleTransformer = new StyleReadTransformer(this);
		}

		public FreeLimitReachedAction Mode
		{
			get
			{
				if (this.mode == null)
					this.mode = SpreadsheetInfo.GetFreeLimitReachedMode(this.TargetWorkbook);
				return this.mode.Value;
			}
		}

		public bool IsTrialMode
		{
			get
			{
				// int.MinValue marks the seed as not yet chosen. Stop stores int.MaxValue, so the
				// property returns false. ContinueAsTrial picks a value from 1 to 20, so it
				// returns true.
				if (this.freeModeSeed == int.MinValue)
				{
					switch (this.Mode)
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

		public StyleReadTransformer StyleTransformer { get; }

		public XlsReadColorHelper ColorHelper { get; }

		public HSSFWorkbook SourceWorkbook { get; }

		public ExcelFile TargetWorkbook { get; }

		public XlsLoadOptions LoadOptions { get; }

		public bool PreserveUnsupportedFeatures => this.LoadOptions.PreserveUnsupportedFeatures;

		/// <summary>
		/// Null when the target's preservation object is not XlsPreservationData, for example after
		/// an encrypted load has cleared it.
		/// </summary>
		public XlsPreservationData PreservationData => this.TargetWorkbook.Preservation as XlsPreservationData;
	}
}
