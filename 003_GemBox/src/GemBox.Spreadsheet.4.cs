/*
 * Collects several independent internal helpers of a spreadsheet library: a formula evaluator,
 * binary record readers and writers, a chart series renderer, a two-part expression node, a lookup
 * chain, a color lookup transform, CMap and encoding lookup for PDF text, and a metafile header.
 * CellEvaluator holds most of the shared state. One evaluator is reused for a whole batch of
 * cells, switching its evaluated cell while its origin cell stays as set by the constructor. It
 * caches argument values per evaluator, records the ranges that formulas read and write, and
 * repeats passes over the batch when circular cells need iterative calculation. The other types
 * keep their data in fields set at construction or on read, and write it back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;
using GemBox.Spreadsheet.NumberFormatParser;
using GemBox.Spreadsheet.PivotTables;

/// <summary>
/// Evaluation context for one batch of cells; it carries workbook-level calculation options, a
/// per-argument value cache, volatile and iteration bookkeeping, and the read and written ranges
/// collected while formulas run.
/// </summary>
internal sealed class CellEvaluator : DataConverterBase
{
	/// <summary>
	/// The evaluated cell and the origin cell both start as the given cell. The random seed mixes
	/// the current tick count with a value from the shared Random, so evaluators created in the
	/// same tick still get different seeds.
	/// </summary>
	public CellEvaluator(ExcelCell cell, bool? volatileOverride = null) : base(cell.Parent.Parent.crkw(), cell.Parent.Parent.CalculationOptions.CultureInfo)
	{
		this.SetEvaluatedCell(cell);
		this.SetOriginCell(cell);
		this.SetRandomSeed(DateTime.Now.Ticks ^ CellEvaluator.random.Next(1, int.MaxValue));
		this.volatileOverride = volatileOverride;
	}

	public CellEvaluator(ExcelCell cell, bool flag, bool? volatileOverride = null) : this(cell, volatileOverride)
	{
	}

	public long GetRandomSeed()
	{
		return this.randomSeed;
	}

	private void SetRandomSeed(long seed)
	{
		this.randomSeed = seed;
	}

	public ExcelCell GetEvaluatedCell()
	{
		return this.evaluatedCell;
	}

	public void SetEvaluatedCell(ExcelCell cell)
	{
		this.evaluatedCell = cell;
	}

	public ExcelCell GetOriginCell()
	{
		return this.originCell;
	}

	public void SetOriginCell(ExcelCell cell)
	{
		this.originCell = cell;
	}

	public int GetIterationCount()
	{
		return this.iterationCount;
	}

	public void SetIterationCount(int count)
	{
		this.iterationCount = count;
	}

	public bool IsCircularMarked()
	{
		return this.circularMarked;
	}

	public void SetCircularMarked(bool value)
	{
		this.circularMarked = value;
	}

	public bool IsDirtyMarked()
	{
		return this.dirtyMarked;
	}

	public void SetDirtyMarked(bool value)
	{
		this.dirtyMarked = value;
	}

	/// <summary>
	/// Reports the workbook option ResolveMathFunctionsWithDecimalType, read through the evaluated
	/// cell's workbook each time it is called.
	/// </summary>
	[SpecialName]
	public override bool SupportsWriting()
	{
		return this.GetEvaluatedCell().Parent.Parent.CalculationOptions.ResolveMathFunctionsWithDecimalType;
	}

	public bool IsPrecisionAsDisplayed()
	{
		return this.GetEvaluatedCell().Parent.Parent.CalculationOptions.PrecisionAsDisplayed;
	}

	/// <summary>
	/// True exactly when SupportsReading is false, so it follows the same override, origin-cell and
	/// volatile rules.
	/// </summary>
	public bool IsCalculationPending()
	{
		return !this.SupportsReading();
	}

	public IList<BorderSet> GetReadRanges()
	{
		return this.readRanges;
	}

	public IList<BorderSet> GetWrittenRanges()
	{
		return this.writtenRanges;
	}

	public CalculationOptions2 GetDependencyGraph()
	{
		return this.dependencyGraph;
	}

	public void SetDependencyGraph(CalculationOptions2 graph)
	{
		this.dependencyGraph = graph;
	}

	public IFormulaWriter GetCalcState()
	{
		return this.calcState;
	}

	public void SetCalcState(IFormulaWriter state)
	{
		this.calcState = state;
	}

	public CellRow GetFormula()
	{
		return this.formula;
	}

	public void SetFormula(CellRow formula)
	{
		this.formula = formula;
	}

	private bool IsIterativeCalculationEnabled()
	{
		return this.GetEvaluatedCell().Parent.Parent.CalculationOptions.EnableIterativeCalculation;
	}

	private int GetMaximumIterations()
	{
		return this.GetEvaluatedCell().Parent.Parent.CalculationOptions.MaximumIterations;
	}

	private bool HasIterationCells()
	{
		return this.iterationCells != null && this.iterationCells.Count > 0;
	}

	private bool IsCachingEnabled()
	{
		return this.GetEvaluatedCell().Parent.Parent.CalculationOptions.EnableCaching;
	}

	public double GetMaximumChange()
	{
		return this.GetEvaluatedCell().Parent.Parent.CalculationOptions.MaximumChange;
	}

	/// <summary>
	/// Iteration cells can only be registered when the workbook enables iterative calculation;
	/// otherwise a parser exception naming the cell is thrown. The dictionary serves as a set, with
	/// every value left null, so adding the same cell twice just overwrites its entry.
	/// </summary>
	public void AddIterationCell(ExcelCell cell)
	{
		if (!this.IsIterativeCalculationEnabled())
		{
			throw new SpreadsheetParserException(StringTable.GetLabel(-535526077) + cell.Name + StringTable.GetLabel(-535607933));
		}
		if (this.iterationCells == null)
		{
			this.iterationCells = new Dictionary<ExcelCell, object>();
		}
		this.iterationCells[cell] = null;
		// Marks the current pass as circular; BuildEvaluator clears this flag after each cell.
		this.SetCircularMarked(true);
	}

	public void RemoveIterationCell(ExcelCell cell)
	{
		if (this.iterationCells != null)
		{
			this.iterationCells.Remove(cell);
		}
	}

	/// <summary>
	/// Builds once. If OverlapChecker reports an overlap, it discards that evaluator and builds a
	/// second one over the same cells, returning the second without checking it again.
	/// </summary>
	public static CellEvaluator BuildEvaluatorChecked(IEnumerable<ExcelCell> cells, bool recalculate, bool flag)
	{
		CellEvaluator evaluator = CellEvaluator.BuildEvaluator(cells, recalculate, flag);
		if (OverlapChecker.HasOverlap(evaluator))
		{
			evaluator = CellEvaluator.BuildEvaluator(cells, recalculate, flag);
		}
		return evaluator;
	}

	/// <summary>
	/// Returns null for an empty sequence. The first cell creates the evaluator and becomes its
	/// origin cell; later cells only switch the evaluated cell.
	/// </summary>
	public static CellEvaluator BuildEvaluator(IEnumerable<ExcelCell> cells, bool recalculate, bool flag)
	{
		CellEvaluator evaluator = null;
		foreach (ExcelCell cell in cells)
		{
			if (evaluator == null)
			{
				evaluator = new CellEvaluator(cell, flag, null);
			}
			else
			{
				evaluator.SetEvaluatedCell(cell);
			}
			cell.cqxy(evaluator, recalculate);
			evaluator.SetCircularMarked(false);
		}
		// With no cells registered for iteration, one pass is the whole result.
		if (evaluator == null || !evaluator.HasIterationCells())
		{
			return evaluator;
		}
		// The counter is bumped before the limit test. With MaximumIterations 3, the counts read
		// are 0, 1 and 2, and each runs a full extra pass; at 3 the loop returns, leaving the
		// counter at 4. The loop also stops early once RemoveIterationCell empties the set.
		for (;;)
		{
			int iteration = evaluator.GetIterationCount();
			evaluator.SetIterationCount(iteration + 1);
			if (iteration >= evaluator.GetMaximumIterations() || !evaluator.HasIterationCells())
			{
				return evaluator;
			}
			foreach (ExcelCell cell in cells)
			{
				evaluator.SetEvaluatedCell(cell);
				cell.cqxy(evaluator, recalculate);
			}
		}
	}

	/// <summary>
	/// Any failure from the base conversion surfaces as a Value calculation error, with the
	/// original exception kept as the inner exception.
	/// </summary>
	public override object ChangeValueType(object value, Type type)
	{
		object result;
		try
		{
			result = base.ChangeValueType(value, type);
		}
		catch (Exception innerException)
		{
			throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Value, null, innerException);
		}
		return result;
	}

	public override double DateTimeToDouble(DateTime value)
	{
		return Utilities.GetEncodedDateTime(value, this.GetEvaluatedCell().Parent.Parent.Use1904DateSystem);
	}

	public override DateTime DoubleToDateTime(double value)
	{
		// A serial of 0 is decoded as 1 before conversion. The workbook's 1904 setting chooses the
		// date base in both directions.
		return Utilities.GetDecodedDateTime((value == 0.0) ? 1.0 : value, this.GetEvaluatedCell().Parent.Parent.Use1904DateSystem);
	}

	public FunctionCall2 CreateFunctionCall(string name, IList<Argument> arguments)
	{
		return new FunctionCall2(name, arguments);
	}

	/// <summary>
	/// A hit needs caching enabled and an origin cell that has not been passed to Reset; otherwise
	/// value is null and the result is false.
	/// </summary>
	public override bool TryGetValue(Argument argument, out object value)
	{
		value = null;
		return this.IsCachingEnabled() && !this.resetCells.Contains(this.GetOriginCell()) && this.valueCache.TryGetValue(argument, out value);
	}

	/// <summary>
	/// Dictionary.Add throws ArgumentException if the same argument is stored twice while caching
	/// is active for this origin.
	/// </summary>
	public override void SetValue(Argument argument, object value)
	{
		if (!this.IsCachingEnabled())
		{
			return;
		}
		if (!this.resetCells.Contains(this.GetOriginCell()))
		{
			this.valueCache.Add(argument, value);
		}
	}

	/// <summary>
	/// After this, TryGetValue and SetValue bypass the cache whenever this origin cell is the
	/// current origin.
	/// </summary>
	public override void Reset()
	{
		if (!this.IsCachingEnabled())
		{
			return;
		}
		this.resetCells.Add(this.GetOriginCell());
	}

	/// <summary>
	/// Creates at most one resolver per pivot table for this evaluator and hands the same instance
	/// back on later calls.
	/// </summary>
	public PivotTableBuilder3 GetPivotTableResolver(PivotTable pivotTable)
	{
		if (!this.pivotTableResolvers.ContainsKey(pivotTable))
		{
			this.pivotTableResolvers[pivotTable] = new PivotTableBuilder3(pivotTable);
		}
		return this.pivotTableResolvers[pivotTable];
	}

	/// <summary>
	/// An explicit volatileOverride wins. Without one, the origin cell's own check decides, and a
	/// null anywhere in that chain counts as false. Membership in the volatile set forces true
	/// either way; for example, an override of false still yields true for a volatile origin cell.
	/// </summary>
	[SpecialName]
	public override bool SupportsReading()
	{
		bool result = this.volatileOverride ?? this.GetOriginCell()?.deqn?.cbhq() ?? false;
		return result || this.IsVolatileCell();
	}

	public ISet<ExcelCell> GetVolatileCells()
	{
		return this.volatileCells;
	}

	public void SetVolatileCells(ISet<ExcelCell> cells)
	{
		this.volatileCells = cells;
	}

	public bool IsVolatileCell()
	{
		return this.GetVolatileCells().Contains(this.GetOriginCell());
	}

	/// <summary>
	/// Before the first iteration pass the value comes from cqxz. Once the iteration counter is
	/// above zero it comes from cqyd. With PrecisionAsDisplayed on, the value is then rounded
	/// through the cell style's number format.
	/// </summary>
	public object GetCellValue(ExcelCell cell)
	{
		object result = (this.GetIterationCount() > 0) ? cell.cqyd() : cell.cqxz(this, true);
		if (!this.IsPrecisionAsDisplayed())
		{
			return result;
		}
		return NumberFormatFactory.GetNumberFormatFactory(cell.Parent.Parent.Use1904DateSystem, false).RoundToDisplayedValue(result, cell.Style.CurrentCultureNumberFormat);
	}

	/// <summary>
	/// Stores the range as sheet index, first row, first column, last row and last column;
	/// AddWrittenRange uses the same layout.
	/// </summary>
	public void AddReadRange(CellRange range)
	{
		this.GetReadRanges().Add(new BorderSet(range.Parent.Index, range.FirstRowIndex, range.FirstColumnIndex, range.LastRowIndex, range.LastColumnIndex));
	}

	public void AddWrittenRange(CellRange range)
	{
		this.GetWrittenRanges().Add(new BorderSet(range.Parent.Index, range.FirstRowIndex, range.FirstColumnIndex, range.LastRowIndex, range.LastColumnIndex));
	}

	/// <summary>
	/// Used as a set; the values are always null.
	/// </summary>
	private Dictionary<ExcelCell, object> iterationCells;

	private bool? volatileOverride;

	private long randomSeed;

	private ExcelCell evaluatedCell;

	private ExcelCell originCell;

	private int iterationCount;

	private bool circularMarked;

	private bool dirtyMarked;

	private CalculationOptions2 dependencyGraph;

	private IFormulaWriter calcState;

	private CellRow formula;

	/// <summary>
	/// Origin cells passed to Reset; nothing in this class removes entries.
	/// </summary>
	private HashSet<ExcelCell> resetCells = new HashSet<ExcelCell>();

	private Dictionary<Argument, object> valueCache = new Dictionary<Argument, object>();

	private readonly Dictionary<PivotTable, PivotTableBuilder3> pivotTableResolvers = new Dictionary<PivotTable, PivotTableBuilder3>();

	private readonly IList<BorderSet> readRanges = new List<BorderSet>();

	private readonly IList<BorderSet> writtenRanges = new List<BorderSet>();

	private ISet<ExcelCell> volatileCells = new HashSet<ExcelCell>();

	private static readonly Random random = new Random();

	/// <summary>
	/// Pairs a cell with a formula; it only holds the two references.
	/// </summary>
	internal sealed class CellFormulaScope
	{
		public ExcelCell GetCell()
		{
			return this.cell;
		}

		public void SetCell(ExcelCell cell)
		{
			this.cell = cell;
		}

		public CellRow GetFormula()
		{
			return this.formula;
		}

		public void SetFormula(CellRow formula)
		{
			this.formula = formula;
		}

		private ExcelCell cell;

		private CellRow formula;
	}
}

/// <summary>
/// A row-span record: first row, last row and one flag. The reading constructor takes fields in the
/// same order WriteTo emits them.
/// </summary>
internal sealed class SheetDimensions : RecordBase5
{
	public SheetDimensions(BinaryRecordReader reader)
	{
		this.SetFirstRowIndex(reader.bmzg());
		this.SetLastRowIndex(reader.bmzr());
		this.SetHasFlag(reader.bmzs());
		// Skips the seven padding bits that follow the flag, matching the WriteBits(0, 7) in
		// WriteTo.
		reader.bmzt(7);
	}

	public SheetDimensions()
	{
	}

	public int GetFirstRowIndex()
	{
		return this.firstRowIndex;
	}

	public void SetFirstRowIndex(int index)
	{
		this.firstRowIndex = index;
	}

	public int GetLastRowIndex()
	{
		return this.lastRowIndex;
	}

	public void SetLastRowIndex(int index)
	{
		this.lastRowIndex = index;
	}

	public bool GetHasFlag()
	{
		return this.hasFlag;
	}

	public void SetHasFlag(bool value)
	{
		this.hasFlag = value;
	}

	public override void WriteTo(BinaryBitWriter writer)
	{
		writer.Write(this.GetFirstRowIndex());
		// The last row goes out as 24 bits, and the flag bit plus seven zero bits complete a byte.
		writer.WriteInt24(this.GetLastRowIndex());
		writer.WriteBit(this.GetHasFlag());
		writer.WriteBits(0, 7);
	}

	private int firstRowIndex;

	private int lastRowIndex;

	private bool hasFlag;
}

/// <summary>
/// Base for calculation values. Equals and GetHashCode both delegate to ObjectComparer, so values
/// that compare equal also hash alike.
/// </summary>
internal abstract class CalcValue
{
	public abstract CellValueType2 GetValueType();

	protected abstract object GetValueCore();

	public abstract override string ToString();

	internal CalcValue()
	{
	}

	/// <summary>
	/// Returns a shared empty instance rather than allocating a new one.
	/// </summary>
	public static CalcValue GetEmpty()
	{
		return EmptyValue.alyt;
	}

	public object GetValue()
	{
		return this.GetValueCore();
	}

	public override bool Equals(object obj)
	{
		CalcValue other;
		return (other = (obj as CalcValue)) != null && ObjectComparer.GetInstance().Equals(this, other);
	}

	public override int GetHashCode()
	{
		return ObjectComparer.GetInstance().GetHashCode(this);
	}
}

internal abstract class ShapeBase : SeriesRendererBase
{
	protected abstract void RenderExtra();

	protected ShapeBase(ChartContext2 context) : base(context)
	{
	}

	/// <summary>
	/// Subclass extras are drawn after the base drawing, so they appear on top of it.
	/// </summary>
	internal override void Draw()
	{
		base.Draw();
		this.RenderExtra();
	}

	/// <summary>
	/// Draws the series rectangles within the plot clip region. When the clip region's check
	/// reports true, nothing is drawn.
	/// </summary>
	internal override void RenderShape(DrawingContext2 context)
	{
		ChartModel2 model = (ChartModel2)(object)this.cwae().agvv();
		ClipRegion clip = model.bvui.bbae();
		if (clip.zov())
		{
			return;
		}
		float x = (float)model.bvuf.ohl();
		float x2 = (float)model.bvuf.ohn();
		float min = (float)model.bvug.ohl();
		float max = (float)model.bvug.ohn();
		// A horizontal line at Y = 0 across the X range is drawn only when the Y range strictly
		// straddles zero, for example min -5 and max 10; a range from 0 to 10 gets no line. The
		// points are transformed by the model matrix before drawing.
		if (!model.bvug.ogk.clek() || !model.bvug.ogl.clek())
		{
			if (min < 0f && max > 0f)
			{
				Vector2[] points = new Vector2[2];
				points[0].X = x;
				points[0].Y = 0f;
				points[1].X = x2;
				points[1].Y = 0f;
				MatrixOps.vgu(in model.bvui.anzv, points);
				// Uses the second pen whenever it is set, and otherwise the first.
				context.DrawLine(!model.bvug.ogl.clek() ? model.bvug.ogl : model.bvug.ogk, points[0], points[1]);
			}
		}
		// The clip is pushed around both passes so the rectangles cannot spill outside it; Pop
		// restores the previous clip.
		context.Push();
		context.IntersectClip(clip);
		foreach (SolverContext series in model.bvuk)
		{
			foreach (DataPoint3 point in series.aood)
			{
				if (!point.alka.borj() && !point.alkb.zow())
				{
					context.DrawRectangle(point.alka, default(Pen), point.alkb);
				}
			}
		}
		// A second pass draws the outlines after every fill, so no fill covers an outline.
		foreach (SolverContext series2 in model.bvuk)
		{
			foreach (DataPoint3 point2 in series2.aood)
			{
				if (!point2.aljz.clek())
				{
					context.DrawRectangle(Brush3.EmptyColor, point2.aljz, point2.alkb);
				}
			}
		}
		context.Pop();
	}

	/// <summary>
	/// The offset is 1 when the axis flag from cegp is set, and 0 otherwise. In the fallback case
	/// the offset is taken from the base hint. In the other case it is taken from the largest
	/// marker count across the series, so with counts 4 and 7 and the flag set the hint is 6.
	/// </summary>
	protected override double GetSizeHint(ChartModel2 model)
	{
		int offset = model.bvuf.ogd.cegp() ? 1 : 0;
		if (!model.bvuf.ohp() || (int)model.bvuf.ogd.cehl() == 0)
		{
			return base.GetSizeHint(model) - (double)offset;
		}
		return (double)(Enumerable.Max<SeriesState>((IEnumerable<SeriesState>)model.bvue.pua(), series => series.GetMarkerCount()) - offset);
	}
}

internal sealed class NamedRangeToken : Expression
{
	public NamedRangeToken(DefinedName2 name)
	{
		this.definedName = name;
	}

	public DefinedName2 GetName()
	{
		return this.definedName;
	}

	/// <summary>
	/// Produces the type name, a label, the name text and a closing bracket.
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(64);
		stringBuilder.Append(base.GetType().Name).Append(StringTable.GetLabel(-535622967));
		stringBuilder.Append(this.definedName.NameText);
		stringBuilder.Append(']');
		return stringBuilder.ToString();
	}

	private DefinedName2 definedName;
}

/// <summary>
/// A node with exactly two child expressions, stored as items 0 and 1; its sets are derived from
/// both parts.
/// </summary>
internal sealed class CompositeItem : NodeCollection, IExpression, Element2, IEnumerable<Element2>, IEnumerable
{
	public CompositeItem(IExpression first, IExpression second)
	{
		this.GetItems().Add((Element2)first);
		this.GetItems().Add((Element2)second);
	}

	public IExpression GetFirst()
	{
		return (IExpression)this[0];
	}

	public IExpression GetSecond()
	{
		return (IExpression)this[1];
	}

	/// <summary>
	/// True only when both parts report IsReadOnly.
	/// </summary>
	[SpecialName]
	public override bool IsReadOnly()
	{
		return this.GetFirst().IsReadOnly() && this.GetSecond().IsReadOnly();
	}

	/// <summary>
	/// Starts from the first part's set. The second part's set is merged in through SetOps.aust
	/// only when the first part IsReadOnly.
	/// </summary>
	[SpecialName]
	public HashSet<Element2> GetCombinedSet()
	{
		HashSet<Element2> hashSet = this.GetFirst().GetCombinedSet();
		if (this.GetFirst().IsReadOnly())
		{
			hashSet = SetOps.aust(hashSet, this.GetSecond().GetCombinedSet());
		}
		return hashSet;
	}

	/// <summary>
	/// The mirror of GetCombinedSet: it starts from the second part, and the first part joins in
	/// only when the second part IsReadOnly.
	/// </summary>
	[SpecialName]
	public HashSet<Element2> GetReverseSet()
	{
		HashSet<Element2> hashSet = this.GetSecond().GetReverseSet();
		if (this.GetSecond().IsReadOnly())
		{
			hashSet = SetOps.aust(hashSet, this.GetFirst().GetReverseSet());
		}
		return hashSet;
	}

	/// <summary>
	/// After base resolution, every element in the first part's reverse set has the second part's
	/// combined set applied to its item set through SetOps.ausu.
	/// </summary>
	public override void Resolve()
	{
		base.Resolve();
		foreach (Element2 item in this.GetFirst().GetReverseSet())
		{
			SetOps.ausu(item.GetItemSet(), this.GetSecond().GetCombinedSet());
		}
	}

	/// <summary>
	/// Builds a new composite from new items made by each part, not from the existing children.
	/// </summary>
	public override Element2 CreateItem()
	{
		return new CompositeItem((IExpression)this.GetFirst().CreateItem(), (IExpression)this.GetSecond().CreateItem());
	}
}

/// <summary>
/// Chains several sources: Resolve asks each in insertion order and returns the first non-null
/// result, or null if none matches.
/// </summary>
internal class CompositeLookup : SourceProvider
{
	public CompositeLookup(params SourceProvider[] lookups)
	{
		this.lookups = new List<SourceProvider>(lookups.Length);
		this.lookups.AddRange(lookups);
	}

	public override IImageMixer Resolve(string name)
	{
		foreach (SourceProvider lookup in this.lookups)
		{
			IImageMixer result = lookup.Resolve(name);
			if (result != null)
			{
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// An appended lookup is consulted after every earlier one.
	/// </summary>
	public void AddLookup(SourceProvider lookup)
	{
		this.lookups.Add(lookup);
	}

	private List<SourceProvider> lookups = new List<SourceProvider>();
}

/// <summary>
/// A color transform made of a 3×3 matrix, per-channel input curves, a color lookup table and
/// per-channel output curves. The channel counts come from the curve array lengths.
/// </summary>
internal sealed class Lut16Transform : ColorSpaceBase, IEquatable<Lut16Transform>
{
	/// <summary>
	/// Overloads without a matrix use the identity, and overloads without a kind use Unknown.
	/// </summary>
	public Lut16Transform(SampleBuffer[] inputCurves, ColorLookupTable clut, SampleBuffer[] outputCurves) : this(Lut16Transform.IdentityMatrix, inputCurves, clut, outputCurves, ColorProfileKind.Unknown)
	{
	}

	public Lut16Transform(SampleBuffer[] inputCurves, ColorLookupTable clut, SampleBuffer[] outputCurves, ColorProfileKind kind) : this(Lut16Transform.IdentityMatrix, inputCurves, clut, outputCurves, kind)
	{
	}

	public Lut16Transform(float[,] matrix, SampleBuffer[] inputCurves, ColorLookupTable clut, SampleBuffer[] outputCurves) : this(matrix, inputCurves, clut, outputCurves, ColorProfileKind.Unknown)
	{
	}

	public Lut16Transform(float[,] matrix, SampleBuffer[] inputCurves, ColorLookupTable clut, SampleBuffer[] outputCurves, ColorProfileKind kind) : base(ArrayKind.Lut16, kind)
	{
		Guard.NotNull<float[,]>(matrix, StringTable.GetLabel(-535577554));
		// The matrix must be exactly 3×3; ToMatrix then embeds it in a 4×4 matrix with a 1 in the
		// corner and zeros elsewhere.
		Guard.IsTrue(matrix.GetLength(0) == 3 && matrix.GetLength(1) == 3, StringTable.GetLabel(-535577554), StringTable.GetLabel(-535577509));
		this.matrix = Lut16Transform.ToMatrix(matrix);
		this.inputCurves = (inputCurves ?? throw new ArgumentNullException(StringTable.GetLabel(-535577493)));
		this.clut = (clut ?? throw new ArgumentNullException(StringTable.GetLabel(-535577498)));
		this.outputCurves = (outputCurves ?? throw new ArgumentNullException(StringTable.GetLabel(-535576687)));
		// The number of input curves and output curves must match the lookup table's channel
		// counts, checked after the null checks.
		Guard.IsTrue(this.GetInputChannelCount() == clut.ahtm(), StringTable.GetLabel(-535576692), StringTable.GetLabel(-535576643));
		Guard.IsTrue(this.GetOutputChannelCount() == clut.ahtn(), StringTable.GetLabel(-535576692), StringTable.GetLabel(-535576636));
	}

	public int GetInputChannelCount()
	{
		return this.GetInputCurves().Length;
	}

	public int GetOutputChannelCount()
	{
		return this.GetOutputCurves().Length;
	}

	public Matrix4x4 GetMatrix()
	{
		return this.matrix;
	}

	public SampleBuffer[] GetInputCurves()
	{
		return this.inputCurves;
	}

	public ColorLookupTable GetClut()
	{
		return this.clut;
	}

	public SampleBuffer[] GetOutputCurves()
	{
		return this.outputCurves;
	}

	public override bool Equals(ColorSpaceBase other)
	{
		Lut16Transform transform = other as Lut16Transform;
		return transform != null && this.Equals(transform);
	}

	/// <summary>
	/// Equal means the same base data, matrix, lookup table, and element-wise equal input and
	/// output curve sequences.
	/// </summary>
	public bool Equals(Lut16Transform other)
	{
		if (other == null)
		{
			return false;
		}
		if (ReferenceEquals(this, other))
		{
			return true;
		}
		return base.Equals((ColorSpaceBase)other) && this.GetMatrix().Equals(other.GetMatrix()) && MemoryExtensions.SequenceEqual<SampleBuffer>(MemoryExtensions.AsSpan<SampleBuffer>(this.GetInputCurves()), other.GetInputCurves()) && this.GetClut().Equals(other.GetClut()) && MemoryExtensions.SequenceEqual<SampleBuffer>(MemoryExtensions.AsSpan<SampleBuffer>(this.GetOutputCurves()), other.GetOutputCurves());
	}

	public override bool Equals(object obj)
	{
		Lut16Transform transform;
		return (transform = (obj as Lut16Transform)) != null && this.Equals(transform);
	}

	/// <summary>
	/// Hashes only the curve counts, not the curve contents, which stays consistent with Equals
	/// because equal transforms have equal counts.
	/// </summary>
	public override int GetHashCode()
	{
		return HashBuilder.Combine<ArrayKind, Matrix4x4, int, ColorLookupTable, int>(this.zym(), this.GetMatrix(), this.GetInputCurves().Length, this.GetClut(), this.GetOutputCurves().Length);
	}

	private static Matrix4x4 ToMatrix(float[,] values)
	{
		return new Matrix4x4(values[0, 0], values[0, 1], values[0, 2], 0f, values[1, 0], values[1, 1], values[1, 2], 0f, values[2, 0], values[2, 1], values[2, 2], 0f, 0f, 0f, 0f, 1f);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly float[,] IdentityMatrix = new float[,]
	{
		{
			1f,
			0f,
			0f
		},
		{
			0f,
			1f,
			0f
		},
		{
			0f,
			0f,
			1f
		}
	};

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix4x4 matrix;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SampleBuffer[] inputCurves;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorLookupTable clut;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly SampleBuffer[] outputCurves;
}

internal static partial class CMapResolver
{
	/// <summary>
	/// Returns null for an unknown CMap. The version is clamped to the range 12 to 15 and shifted
	/// to an index from 0 to 3, so 10 maps to index 0 and 17 to index 3; each table entry therefore
	/// needs at least four elements.
	/// </summary>
	public static CMap GetCMap(this PredefinedCMap cmap, PdfVersion version)
	{
		if (!CMapResolver.cmaps.TryGetValue(cmap, out CMap[] array))
		{
			return null;
		}
		return array[Math.Min(Math.Max((int)version, 12), 15) - 12];
	}

	/// <summary>
	/// None has no encoding. Others are built on first request and cached per enum value.
	/// Concurrent first calls may each build one, and Interlocked.Exchange stores whichever writes
	/// last.
	/// </summary>
	public static Encoding2 GetEncoding(this PredefinedCMap cmap)
	{
		if (cmap == PredefinedCMap.None)
		{
			return null;
		}
		Encoding2 encoding = CMapResolver.encodings[(int)cmap];
		if (encoding == null)
		{
			Interlocked.Exchange<Encoding2>(ref CMapResolver.encodings[(int)cmap], encoding = CMapResolver.CreateEncoding(cmap));
		}
		return encoding;
	}

	/// <summary>
	/// Splits on the first and last hyphen into three parts, with the last part parsed as an
	/// invariant integer; for example, "A-B-3" gives "A", "B" and 3. A name with fewer than two
	/// hyphens makes Substring throw.
	/// </summary>
	private static CMap ParseCMap(string name)
	{
		int first = name.IndexOf('-');
		int last = name.LastIndexOf('-');
		return CMap.agtb(name.Substring(0, first), name.Substring(first + 1, last - (first + 1)), int.Parse(name.Substring(last + 1), NumberStyles.Integer, NumberFormatInfo.InvariantInfo));
	}

	/// <summary>
	/// The two identity CMaps map to fixed standard encodings; any other value is built from its
	/// enum name, and the builder is disposed whether or not the build succeeds.
	/// </summary>
	private static Encoding2 CreateEncoding(PredefinedCMap cmap)
	{
		switch (cmap)
		{
		case PredefinedCMap.Identity_H:
			return StandardEncodings.cibi;
		case PredefinedCMap.Identity_V:
			return StandardEncodings.cibj;
		default:
		{
			EncodingBuilder builder = new EncodingBuilder(EnumNames2.brps<PredefinedCMap>(cmap), null, null);
			try
			{
				return (Encoding2)builder.bgzv();
			}
			finally
			{
				((IDisposable)builder).Dispose();
			}
		}
		}
	}

	private static readonly Dictionary<PredefinedCMap, CMap[]> cmaps = CMapResolver.CreateCMapTable();

	/// <summary>
	/// One slot per enum value, indexed by the enum's integer value and filled lazily by
	/// GetEncoding.
	/// </summary>
	private static readonly Encoding2[] encodings = new Encoding2[EnumHelper.ufy<PredefinedCMap>()];
}

internal sealed class RefErrorToken : External.NPOI.SS.Formula.PTG.OperandPtg, IRefToken, IFormulaResolver
{
	/// <summary>
	/// Reads the sheet index and a 32-bit field; the XLSB layout carries two extra bytes that are
	/// read and discarded.
	/// </summary>
	public RefErrorToken(IBinaryReader reader, WorkbookFormat format = WorkbookFormat.Xls)
	{
		this.externSheetIndex = (int)reader.ReadUShort();
		this.reserved = reader.ReadInt();
		if (format == WorkbookFormat.Xlsb)
		{
			reader.ReadShort();
		}
	}

	public RefErrorToken(int externSheetIndex)
	{
		this.externSheetIndex = externSheetIndex;
		this.reserved = 0;
	}

	private RefErrorToken()
	{
	}

	public string ToFormulaString(IFormulaResolver2 resolver)
	{
		return FormulaReferenceFormatter.FormatSheetReference(resolver, this.externSheetIndex, External.NPOI.HSSF.UserModel.HSSFErrorConstants.GetText(23));
	}

	/// <summary>
	/// The parameterless form throws, so callers must use the overload that takes a resolver.
	/// </summary>
	public override string ToFormulaString()
	{
		throw new Exception(StringTable.GetLabel(-535691622));
	}

	[SpecialName]
	public override byte GetClassId()
	{
		return 0;
	}

	public override object Clone()
	{
		RefErrorToken token = new RefErrorToken();
		token.externSheetIndex = this.externSheetIndex;
		token.reserved = this.reserved;
		return token;
	}

	[SpecialName]
	public override int GetSize()
	{
		return this.ResolveIndex(WorkbookFormat.Xls);
	}

	/// <summary>
	/// Matches what Resolve writes: for Xls, 1 + 2 + 4 = 7 bytes; for other formats, an extra
	/// 2-byte zero makes 9.
	/// </summary>
	public int ResolveIndex(WorkbookFormat format)
	{
		if (format != WorkbookFormat.Xls)
		{
			return 9;
		}
		return 7;
	}

	public override void WriteTo(BiffWriter writer)
	{
		this.Resolve(writer, WorkbookFormat.Xls);
	}

	/// <summary>
	/// Xls writes back the stored 32-bit field, while other formats write zeros in its place plus
	/// the two extra bytes.
	/// </summary>
	public void Resolve(BiffWriter writer, WorkbookFormat format)
	{
		if (format == WorkbookFormat.Xls)
		{
			writer.WriteByte(60 + this.cngk());
			writer.WriteShort(this.externSheetIndex);
			writer.WriteInt(this.reserved);
			return;
		}
		writer.WriteByte(60 + this.cngk());
		writer.WriteShort(this.externSheetIndex);
		writer.WriteInt(0);
		writer.WriteShort(0);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int externSheetIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int reserved;
}

internal sealed class ItemTable
{
	private ItemTable(RecordTables[] items)
	{
		this.items = items;
	}

	public RecordTables[] GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// Reads a 16-bit count followed by that many 16-bit offsets, each relative to the table start.
	/// With a start of 100 and an offset of 6, the record is read at 106. A count of 0 yields an
	/// empty array.
	/// </summary>
	public static ItemTable ReadItems(ByteReader reader, long offset)
	{
		reader.Seek(offset, SeekOrigin.Begin);
		ushort count = reader.ReadUInt16();
		ItemTable result;
		PooledBuffer<ushort> buffer = new PooledBuffer<ushort>((int)count);
		try
		{
			Span<ushort> offsets = buffer.GetSpan();
			reader.ReadUInt16Array(offsets);
			RecordTables[] items = new RecordTables[(int)count];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = RecordTables.Read(reader, offset + (long)offsets[i]);
			}
			result = new ItemTable(items);
		}
		finally
		{
			// Returns the pooled offset buffer even if a record read throws.
			buffer.Dispose();
		}
		return result;
	}

	private readonly RecordTables[] items;
}

internal sealed class MetafileHeader : IBinarySerializable
{
	/// <summary>
	/// Defaults describe a memory metafile. Header size 9 matches the 18 bytes that Read and Write
	/// move, counted in 16-bit words, the same unit GetKey doubles when printing the file and
	/// record sizes.
	/// </summary>
	public MetafileHeader()
	{
		this.SetMetafileType(MetafileKind.MEMORYMETAFILE);
		this.SetHeaderSize(9);
		this.SetVersion(768);
	}

	public MetafileKind GetMetafileType()
	{
		return this.metafileType;
	}

	public void SetMetafileType(MetafileKind type)
	{
		this.metafileType = type;
	}

	public ushort GetHeaderSize()
	{
		return this.headerSize;
	}

	public void SetHeaderSize(ushort size)
	{
		this.headerSize = size;
	}

	public ushort GetVersion()
	{
		return this.version;
	}

	public void SetVersion(ushort version)
	{
		this.version = version;
	}

	public uint GetFileSize()
	{
		return this.fileSize;
	}

	public void SetFileSize(uint size)
	{
		this.fileSize = size;
	}

	public ushort GetObjectCount()
	{
		return this.objectCount;
	}

	public void SetObjectCount(ushort count)
	{
		this.objectCount = count;
	}

	public uint GetMaxRecordSize()
	{
		return this.maxRecordSize;
	}

	public void SetMaxRecordSize(uint size)
	{
		this.maxRecordSize = size;
	}

	public ushort GetMemberCount()
	{
		return this.memberCount;
	}

	public void SetMemberCount(ushort count)
	{
		this.memberCount = count;
	}

	public override string ToString()
	{
		return this.GetKey();
	}

	/// <summary>
	/// The field order and widths here must stay in step with Write: 16, 16, 16, 32, 16, 32 and 16
	/// bits.
	/// </summary>
	public void Read(BinaryReader reader)
	{
		this.SetMetafileType((MetafileKind)reader.ReadUInt16());
		this.SetHeaderSize(reader.ReadUInt16());
		this.SetVersion(reader.ReadUInt16());
		this.SetFileSize(reader.ReadUInt32());
		this.SetObjectCount(reader.ReadUInt16());
		this.SetMaxRecordSize(reader.ReadUInt32());
		this.SetMemberCount(reader.ReadUInt16());
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write((ushort)this.GetMetafileType());
		writer.Write(this.GetHeaderSize());
		writer.Write(this.GetVersion());
		writer.Write(this.GetFileSize());
		writer.Write(this.GetObjectCount());
		writer.Write(this.GetMaxRecordSize());
		writer.Write(this.GetMemberCount());
	}

	/// <summary>
	/// Builds a multi-line dump of every header field. The file size and maximum record size are
	/// each shown with their doubled value next to the stored one.
	/// </summary>
	public string GetKey()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535787571));
		stringBuilder.AppendLine();
		stringBuilder.AppendFormat(StringTable.GetLabel(-535787536), (ushort)this.GetMetafileType(), this.GetMetafileType().ToString()).AppendLine();
		stringBuilder.AppendFormat(StringTable.GetLabel(-535787768), this.GetHeaderSize()).AppendLine();
		stringBuilder.AppendFormat(StringTable.GetLabel(-535787714), this.GetVersion()).AppendLine();
		stringBuilder.AppendFormat(StringTable.GetLabel(-535787738), this.GetFileSize(), this.GetFileSize() * 2U).AppendLine();
		stringBuilder.AppendFormat(StringTable.GetLabel(-535787652), this.GetObjectCount()).AppendLine();
		stringBuilder.AppendFormat(StringTable.GetLabel(-535787673), this.GetMaxRecordSize(), this.GetMaxRecordSize() * 2U).AppendLine();
		stringBuilder.AppendFormat(StringTable.GetLabel(-535787842), this.GetMemberCount()).AppendLine();
		return stringBuilder.ToString();
	}

	public void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd target)
	{
	}

	private MetafileKind metafileType;

	private ushort headerSize;

	private ushort version;

	private uint fileSize;

	private ushort objectCount;

	private uint maxRecordSize;

	private ushort memberCount;
}
