/*
 * Sits between a producer of PDF content operators and another IPdfBasicContentContext, and checks
 * each operator against the current object state (page level, path, clipping path, text object or
 * pending Type 3 glyph header) before passing it on. Each operator method asks one of the private
 * Get...OperationAction helpers for Execute, Skip, Postpone or Report. Execute forwards the
 * operator to the wrapped context and updates the shared state, the depth counters and the
 * last-path and last-text fields. Report goes through the private InvalidOperation, which either
 * forwards the problem or throws. In Repair mode the helpers insert missing operators (an implicit
 * m, BT, ET or the Type 3 header) and drop stray ones, and operators that arrive in the middle of
 * a path are queued and replayed once the path is painted. Dispose finishes the stream: it flushes
 * queued operators, closes an open path, text object or header, and balances q, BMC/BDC and BX
 * before disposing the wrapped context.
 */
using GemBox.Pdf.Content.Matrices;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Validates the contents of a page or form XObject.
	/// </summary>
	sealed class PdfBasicValidatingContentContext : IPdfBasicContentContext
	{
		/// <summary>
		/// Inner context that receives every operator let through, along with reports when the mode
		/// is ReportInvalid.
		/// </summary>
		private readonly IPdfBasicContentContext context;
		/// <summary>
		/// Read only when color operators are banned, to inspect graphics-state dictionaries and
		/// external objects; gs in Repair mode also replaces an entry in it.
		/// </summary>
		private readonly PdfContentResources resources;
		/// <summary>
		/// Sets the reaction to invalid content. Repair inserts or drops operators without
		/// reporting, ReportInvalid forwards the problem to the wrapped context, and any other
		/// value makes a report throw PdfInvalidContentOperationException.
		/// </summary>
		private readonly PdfInvalidContentOperationAction invalidOperationAction;
		/// <summary>
		/// Optional; only its TextTransform is read, when a text object ends, to remember the text
		/// matrix for a later implicit BT.
		/// </summary>
		private readonly IPdfValidatingExtendedContentContext? extendedContext;
		/// <summary>
		/// When false, color operators, sh, images that are not image masks, Do of anything but an
		/// image mask, and graphics states with color entries are rejected, and d1 rather than d0
		/// is the accepted glyph header.
		/// </summary>
		private readonly bool allowColorOperators;
		/// <summary>
		/// Stored d0 or d1 header; while the state is Type3FontHeader, Repair mode executes it as
		/// soon as any other operator arrives.
		/// </summary>
		private readonly PdfBasicContentOperation type3FontHeaderOperation;

		/// <summary>
		/// Operators queued in arrival order while a path is open in Repair mode; each entry keeps
		/// its operands so it can be replayed later.
		/// </summary>
		private readonly List<PdfBasicContentOperation> postponedOperations = new List<PdfBasicContentOperation>();

		/// <summary>
		/// Moves to PathObject on m or re, to ClippingPathObject on W or W*, to TextObject on BT,
		/// and back to PageDescriptionLevel on painting, ET or an accepted d0 or d1.
		/// </summary>
		private PdfContentContextState state;
		/// <summary>
		/// Raised only in Repair mode, by a helper that sees a non-path operator while a path is
		/// open. While it is set, every helper except the unknown-operator one returns Postpone, so
		/// all later operators queue until a painting operator arrives.
		/// </summary>
		private bool postponeOperations;
		/// <summary>
		/// Makes a second Dispose call return at once.
		/// </summary>
		private bool isDisposed;
		/// <summary>
		/// Counts of q, BMC/BDC and BX sections whose begin operator was forwarded; each end
		/// operator is forwarded only while its count is above zero, and EndAllOperations closes
		/// what remains.
		/// </summary>
		private int stackDepth;
		private int markedContentDepth;
		private int compatibilityDepth;
		/// <summary>
		/// The share of markedContentDepth opened inside the current text object; ET closes exactly
		/// these with EMC, so no marked content forwarded by this class spans an ET.
		/// </summary>
		private int textMarkedContentDepth;
		/// <summary>
		/// Start and current end point of the last path. h copies the start to the end, and in
		/// Repair mode an l, c, v, y or h at page level first emits m at the end point, or at 0 0
		/// when these are null.
		/// </summary>
		private double? lastPathStartX;
		private double? lastPathStartY;
		private double? lastPathEndX;
		private double? lastPathEndY;
		/// <summary>
		/// Last clipping and painting operators executed; Dispose reuses them to close a path left
		/// open, falling back to n when no painting operator was recorded.
		/// </summary>
		private PdfContentOperator? lastClippingPathOperator;
		private PdfContentOperator? lastPathPaintingOperator;
		/// <summary>
		/// Text matrix captured at the last ET. An implicit BT before a text-showing operator
		/// restores it; q, a path starting at page level, sh, images, Do and forwarded unknown
		/// operators clear it.
		/// </summary>
		private PdfMatrix? lastTextMatrix;
		/// <summary>
		/// Last result of GetColorOperatorAction, or Report when an operation was rejected;
		/// PostponeOrReportOperation reports instead of queuing when it holds Report.
		/// </summary>
		private PdfContentOperationAction currentAction;

		/// <summary>
		/// Defaults are: report invalid operations, allow color operators, start at page level.
		/// Passing state Type3FontHeader makes the first other operator execute
		/// type3FontHeaderOperation in Repair mode, or be reported in the other modes.
		/// </summary>
		public PdfBasicValidatingContentContext(
			IPdfBasicContentContext context,
			PdfContentResources resources,
			PdfInvalidContentOperationAction invalidOperationAction = PdfInvalidContentOperationAction.ReportInvalid,
			IPdfValidatingExtendedContentContext? extendedContext = null,
			bool allowColorOperators = true,
			PdfContentContextState state = PdfContentContextState.PageDescriptionLevel,
			PdfBasicContentOperation type3FontHeaderOperation = default)
		{
			this.context = context;
			this.resources = resources;
			this.invalidOperationAction = invalidOperationAction;
			this.extendedContext = extendedContext;
			this.allowColorOperators = allowColorOperators;
			this.type3FontHeaderOperation = type3FontHeaderOperation;
			this.state = state;
		}

		/// <summary>
		/// General graphics-state operators like this one run at page level or inside a text
		/// object; inside an open path they are queued in Repair mode and reported otherwise.
		/// </summary>
		public void w(double lineWidth)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.w(lineWidth);
					break;

				case PdfContentOperationAction.Skip:
					break;

				// The default branch receives both Postpone and Report; PostponeOrReportOperation
				// tells them apart by the postpone flag.
				default:
					PostponeOrReportOperation(PdfContentOperator.w, PdfNumber.Create(lineWidth));
					break;
			}
		}

		public void J(int lineCap)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.J(lineCap);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.J, PdfInteger.Create(lineCap));
					break;
			}
		}

		public void j(int lineJoin)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.j(lineJoin);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.j, PdfInteger.Create(lineJoin));
					break;
			}
		}

		public void M(double miterLimit)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.M(miterLimit);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.M, PdfNumber.Create(miterLimit));
					break;
			}
		}

		public void d(PdfArray? dashArray, double dashPhase)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.d(dashArray, dashPhase);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					// The dash array goes into the operand list as given, including when it is
					// null.
					PostponeOrReportOperation(PdfContentOperator.d, dashArray!, PdfNumber.Create(dashPhase));
					break;
			}
		}

		/// <summary>
		/// Rendering intent is handled as a color operator: after the state check it must also pass
		/// GetColorOperatorAction.
		/// </summary>
		public void ri(PdfName intent)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// The color check runs only once the state check allows execution; a queued ri
					// meets it when the queue is replayed.
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.ri(intent);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.ri, intent);
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.ri, intent);
					break;
			}
		}

		public void i(double flatness)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.i(flatness);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.i, PdfNumber.Create(flatness));
					break;
			}
		}

		public void gs(PdfName dictName)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					PdfGraphicsState? graphicsState = null;
					// The named dictionary is fetched only when color operators are banned. A
					// graphics state with color entries is swapped in Repair mode for a copy
					// without them under the same name, and gs is then forwarded; other modes
					// report it.
					if (!allowColorOperators)
					{
						graphicsState = resources.GraphicsStates.Get(dictName, 0, out _);
						if (graphicsState?.HasColorEntry == true)
						{
							if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
							{
								resources.GraphicsStates.Replace(dictName, graphicsState.CloneWithoutColorEntries());
								context.gs(dictName);
								break;
							}

							// currentAction is set to Report before reporting; under ReportInvalid
							// the report reaches the wrapped context, under other modes it throws.
							currentAction = PdfContentOperationAction.Report;
							InvalidColorOperation(PdfContentOperator.gs, "The graphics state contains color-related entries that are not allowed.", dictName);
							break;
						}
					}

					context.gs(dictName);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.gs, dictName);
					break;
			}
		}

		/// <summary>
		/// Uses the page-level check, so in Repair mode an open text object is first closed with ET
		/// and an open path makes the q queue.
		/// </summary>
		public void q()
		{
			switch (GetPageDescriptionLevelOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// stackDepth lets Q refuse unmatched restores and lets EndAllOperations add
					// missing Q operators. Clearing the last path and text means a later implicit
					// m starts at 0 0 and a later implicit BT does not restore a matrix.
					stackDepth++;
					ResetLastPath();
					ResetLastText();
					context.q();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.q);
					break;
			}
		}

		public void Q()
		{
			switch (GetPageDescriptionLevelOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// Only a Q that matches a forwarded q is passed on; an extra Q is dropped in
					// Repair mode and reported otherwise.
					if (stackDepth > 0)
					{
						stackDepth--;
						context.Q();
						break;
					}

					if (invalidOperationAction != PdfInvalidContentOperationAction.Repair)
					{
						currentAction = PdfContentOperationAction.Report;
						InvalidEndOperation(PdfContentOperator.Q, PdfContentOperator.q);
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Q);
					break;
			}
		}

		/// <summary>
		/// cm is accepted only at page level; inside a text object, Repair mode closes the text
		/// object with ET first.
		/// </summary>
		public void cm(double a, double b, double c, double d, double e, double f)
		{
			switch (GetPageDescriptionLevelOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.cm(a, b, c, d, e, f);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.cm,
						PdfNumber.Create(a), PdfNumber.Create(b),
						PdfNumber.Create(c), PdfNumber.Create(d),
						PdfNumber.Create(e), PdfNumber.Create(f));
					break;
			}
		}

		/// <summary>
		/// A subpath may start at page level or inside an open path. After W or W* it may not:
		/// there Repair mode queues it until painting.
		/// </summary>
		public void m(double x, double y)
		{
			switch (GetBeginPathConstructionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// Only the first m leaves page level and forgets the saved text matrix; a
					// later m inside the same path just starts another subpath.
					if (state == PdfContentContextState.PageDescriptionLevel)
					{
						state = PdfContentContextState.PathObject;
						ResetLastText();
					}

					// Example: 10 20 m sets both start and end to (10, 20); a following 30 40 l
					// moves only the end to (30, 40).
					lastPathStartX = lastPathEndX = x;
					lastPathStartY = lastPathEndY = y;

					context.m(x, y);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.m, PdfNumber.Create(x), PdfNumber.Create(y));
					break;
			}
		}

		/// <summary>
		/// Needs an open path. In Repair mode a stray l at page level first gets an implicit m at
		/// the last end point: after 10 20 m 30 40 l S, a later 50 60 l is preceded by 30 40 m,
		/// because painting keeps the end point.
		/// </summary>
		public void l(double x, double y)
		{
			switch (GetPathConstructionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					lastPathEndX = x;
					lastPathEndY = y;

					context.l(x, y);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.l, PdfNumber.Create(x), PdfNumber.Create(y));
					break;
			}
		}

		/// <summary>
		/// Only the final point (x3, y3) becomes the path end; the control points are not tracked.
		/// </summary>
		public void c(double x1, double y1, double x2, double y2, double x3, double y3)
		{
			switch (GetPathConstructionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					lastPathEndX = x3;
					lastPathEndY = y3;

					context.c(x1, y1, x2, y2, x3, y3);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.c,
						PdfNumber.Create(x1), PdfNumber.Create(y1),
						PdfNumber.Create(x2), PdfNumber.Create(y2),
						PdfNumber.Create(x3), PdfNumber.Create(y3));
					break;
			}
		}

		/// <summary>
		/// As with c, only (x3, y3) is recorded as the new end point.
		/// </summary>
		public void v(double x2, double y2, double x3, double y3)
		{
			switch (GetPathConstructionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					lastPathEndX = x3;
					lastPathEndY = y3;

					context.v(x2, y2, x3, y3);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.v,
						PdfNumber.Create(x2), PdfNumber.Create(y2),
						PdfNumber.Create(x3), PdfNumber.Create(y3));
					break;
			}
		}

		public void y(double x1, double y1, double x3, double y3)
		{
			switch (GetPathConstructionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					lastPathEndX = x3;
					lastPathEndY = y3;

					context.y(x1, y1, x3, y3);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.y,
						PdfNumber.Create(x1), PdfNumber.Create(y1),
						PdfNumber.Create(x3), PdfNumber.Create(y3));
					break;
			}
		}

		/// <summary>
		/// Closing moves the current point back to the subpath start, so the end becomes the start:
		/// after 10 20 m 30 40 l h it is (10, 20) again.
		/// </summary>
		public void h()
		{
			switch (GetPathConstructionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					lastPathEndX = lastPathStartX;
					lastPathEndY = lastPathStartY;

					context.h();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.h);
					break;
			}
		}

		/// <summary>
		/// Like m, re opens a path from page level; start and end are both set to the corner (x,
		/// y), not to the opposite corner.
		/// </summary>
		public void re(double x, double y, double width, double height)
		{
			switch (GetBeginPathConstructionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					if (state == PdfContentContextState.PageDescriptionLevel)
					{
						state = PdfContentContextState.PathObject;
						ResetLastText();
					}

					lastPathStartX = lastPathEndX = x;
					lastPathStartY = lastPathEndY = y;

					context.re(x, y, width, height);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.re, PdfNumber.Create(x), PdfNumber.Create(y), PdfNumber.Create(width), PdfNumber.Create(height));
					break;
			}
		}

		/// <summary>
		/// Painting operators end a path. Execute returns to page level and records the operator
		/// for Dispose. Postpone adds the operator as the last queue entry and then replays the
		/// queue, since painting is what ends the postponement.
		/// </summary>
		public void S()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.S;
					context.S();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.S);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				// Reports directly rather than through PostponeOrReportOperation, because queuing
				// is already handled by the Postpone case.
				default:
					ReportOperation(PdfContentOperator.S);
					break;
			}
		}

		public void s()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.s;
					context.s();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.s);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.s);
					break;
			}
		}

		public void f()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.f;
					context.f();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.f);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.f);
					break;
			}
		}

		[Obsolete("Use f instead.")]
		public void F()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						// Translate to 'f' operator for improved compatibility.
						lastPathPaintingOperator = PdfContentOperator.f;
						context.f();
						break;
					}

					// Outside Repair mode the obsolete operator is forwarded and recorded as F.
					lastPathPaintingOperator = PdfContentOperator.F;
					context.F();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.F);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.F);
					break;
			}
		}

		public void f_star()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.f_star;
					context.f_star();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.f_star);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.f_star);
					break;
			}
		}

		public void B()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.B;
					context.B();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.B);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.B);
					break;
			}
		}

		public void B_star()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.B_star;
					context.B_star();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.B_star);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.B_star);
					break;
			}
		}

		public void b()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.b;
					context.b();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.b);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.b);
					break;
			}
		}

		public void b_star()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.b_star;
					context.b_star();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.b_star);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.b_star);
					break;
			}
		}

		/// <summary>
		/// n ends the path without painting; Dispose also uses it as the closer when no painting
		/// operator was recorded.
		/// </summary>
		public void n()
		{
			switch (GetPathPaintingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.PageDescriptionLevel;
					lastPathPaintingOperator = PdfContentOperator.n;
					context.n();
					break;

				case PdfContentOperationAction.Postpone:
					PostponeOperation(PdfContentOperator.n);
					ExecutePostponedOperations();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					ReportOperation(PdfContentOperator.n);
					break;
			}
		}

		/// <summary>
		/// Clipping is accepted only while a path is open and not yet clipped. W at page level, in
		/// a text object or after another W or W* is dropped in Repair mode and reported otherwise.
		/// The path stays open until painted.
		/// </summary>
		public void W()
		{
			switch (GetPathClippingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.ClippingPathObject;
					lastClippingPathOperator = PdfContentOperator.W;
					context.W();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.W);
					break;
			}
		}

		public void W_star()
		{
			switch (GetPathClippingOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.ClippingPathObject;
					lastClippingPathOperator = PdfContentOperator.W_star;
					context.W_star();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.W_star);
					break;
			}
		}

		/// <summary>
		/// A BT inside a text object is dropped in Repair mode. From a path state it is queued.
		/// From page level it opens a text object and forgets the last path, so a later implicit m
		/// starts at 0 0.
		/// </summary>
		public void BT()
		{
			switch (GetBeginTextOperationAction())
			{
				case PdfContentOperationAction.Execute:
					state = PdfContentContextState.TextObject;
					ResetLastPath();

					context.BT();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.BT);
					break;
			}
		}

		public void ET()
		{
			switch (GetEndTextOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// Marked content opened inside this text object is closed first, with EMC
					// routed through this class, in every mode; counters opened outside the text
					// object are left alone.
					while (textMarkedContentDepth > 0)
					{
						EMC();
					}

					// The matrix is read before ET is forwarded; without an extended context it
					// becomes null, and no restore happens later.
					lastTextMatrix = extendedContext?.TextTransform;
					state = PdfContentContextState.PageDescriptionLevel;
					context.ET();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.ET);
					break;
			}
		}

		/// <summary>
		/// Text-state operators follow the same rules as general graphics-state operators: allowed
		/// at page level and in a text object.
		/// </summary>
		public void Tc(double charSpace)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.Tc(charSpace);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Tc, PdfNumber.Create(charSpace));
					break;
			}
		}

		public void Tw(double wordSpace)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.Tw(wordSpace);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Tw, PdfNumber.Create(wordSpace));
					break;
			}
		}

		public void Tz(double scale)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.Tz(scale);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Tz, PdfNumber.Create(scale));
					break;
			}
		}

		public void TL(double leading)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.TL(leading);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.TL, PdfNumber.Create(leading));
					break;
			}
		}

		public void Tf(PdfName font, double size)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.Tf(font, size);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Tf, font, PdfNumber.Create(size));
					break;
			}
		}

		public void Tr(int render)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.Tr(render);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Tr, PdfInteger.Create(render));
					break;
			}
		}

		public void Ts(double rise)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.Ts(rise);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Ts, PdfNumber.Create(rise));
					break;
			}
		}

		/// <summary>
		/// Positioning needs a text object. In Repair mode at page level an implicit BT is emitted
		/// first; false means the saved matrix is not restored, since Td sets the position itself.
		/// </summary>
		public void Td(double tx, double ty)
		{
			switch (GetTextPositioningOrShowingOperationAction(false))
			{
				case PdfContentOperationAction.Execute:
					context.Td(tx, ty);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Td, PdfNumber.Create(tx), PdfNumber.Create(ty));
					break;
			}
		}

		public void TD(double tx, double ty)
		{
			switch (GetTextPositioningOrShowingOperationAction(false))
			{
				case PdfContentOperationAction.Execute:
					context.TD(tx, ty);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.TD, PdfNumber.Create(tx), PdfNumber.Create(ty));
					break;
			}
		}

		public void Tm(double a, double b, double c, double d, double e, double f)
		{
			switch (GetTextPositioningOrShowingOperationAction(false))
			{
				case PdfContentOperationAction.Execute:
					context.Tm(a, b, c, d, e, f);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Tm,
						PdfNumber.Create(a), PdfNumber.Create(b),
						PdfNumber.Create(c), PdfNumber.Create(d),
						PdfNumber.Create(e), PdfNumber.Create(f));
					break;
			}
		}

		public void T_star()
		{
			switch (GetTextPositioningOrShowingOperationAction(false))
			{
				case PdfContentOperationAction.Execute:
					context.T_star();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.T_star);
					break;
			}
		}

		/// <summary>
		/// Showing operators pass true, so after an implicit BT the matrix saved at the last ET is
		/// restored. For example, a saved translation to (100, 200) becomes 100 200 Td before the
		/// Tj, and any other non-identity matrix becomes a full Tm.
		/// </summary>
		public void Tj(PdfString @string)
		{
			switch (GetTextPositioningOrShowingOperationAction(true))
			{
				case PdfContentOperationAction.Execute:
					context.Tj(@string);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Tj, @string);
					break;
			}
		}

		public void _apos(PdfString @string)
		{
			switch (GetTextPositioningOrShowingOperationAction(true))
			{
				case PdfContentOperationAction.Execute:
					context._apos(@string);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator._apos, @string);
					break;
			}
		}

		public void _quot(double aw, double ac, PdfString @string)
		{
			switch (GetTextPositioningOrShowingOperationAction(true))
			{
				case PdfContentOperationAction.Execute:
					context._quot(aw, ac, @string);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator._quot, PdfNumber.Create(aw), PdfNumber.Create(ac), @string);
					break;
			}
		}

		public void TJ(PdfArray array)
		{
			switch (GetTextPositioningOrShowingOperationAction(true))
			{
				case PdfContentOperationAction.Execute:
					context.TJ(array);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.TJ, array);
					break;
			}
		}

		/// <summary>
		/// Glyph header operators run only while the state is Type3FontHeader; in any other state
		/// they are dropped in Repair mode and reported otherwise.
		/// </summary>
		public void d0(double wx, double wy)
		{
			switch (GetType3FontOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// d0 is the valid header when color operators are allowed. When they are
					// banned, Repair mode substitutes the stored header if it is d1 and otherwise
					// leaves the state unchanged, and other modes report d0 as a color operation.
					if (allowColorOperators)
					{
						state = PdfContentContextState.PageDescriptionLevel;
						context.d0(wx, wy);
						break;
					}

					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						if (type3FontHeaderOperation.Operator == PdfContentOperator.d1)
						{
							state = PdfContentContextState.PageDescriptionLevel;
							// The stored header goes straight to the wrapped context, not through
							// this class, so it is not checked again.
							PdfContentOperationInfoHelper.Execute(context, type3FontHeaderOperation);
						}
						break;
					}

					currentAction = PdfContentOperationAction.Report;
					InvalidColorOperation(PdfContentOperator.d0, PdfNumber.Create(wx), PdfNumber.Create(wy));
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.d0, PdfNumber.Create(wx), PdfNumber.Create(wy));
					break;
			}
		}

		public void d1(double wx, double wy, double llx, double lly, double urx, double ury)
		{
			switch (GetType3FontOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// This mirrors d0: d1 is the valid header when color operators are banned, and
					// when they are allowed Repair mode substitutes a stored d0 header.
					if (!allowColorOperators)
					{
						state = PdfContentContextState.PageDescriptionLevel;
						context.d1(wx, wy, llx, lly, urx, ury);
						break;
					}

					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						if (type3FontHeaderOperation.Operator == PdfContentOperator.d0)
						{
							state = PdfContentContextState.PageDescriptionLevel;
							PdfContentOperationInfoHelper.Execute(context, type3FontHeaderOperation);
						}
						break;
					}

					currentAction = PdfContentOperationAction.Report;
					InvalidColorOperation(PdfContentOperator.d1, PdfNumber.Create(wx), PdfNumber.Create(wy), PdfNumber.Create(llx), PdfNumber.Create(lly), PdfNumber.Create(urx), PdfNumber.Create(ury));
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.d1,
						PdfNumber.Create(wx), PdfNumber.Create(wy),
						PdfNumber.Create(llx), PdfNumber.Create(lly),
						PdfNumber.Create(urx), PdfNumber.Create(ury));
					break;
			}
		}

		/// <summary>
		/// Color-space and color operators pass two checks, state first and then
		/// allowColorOperators; a banned one is dropped in Repair mode and reported as a color
		/// operation otherwise.
		/// </summary>
		public void CS(PdfName name)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.CS(name);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.CS, name);
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.CS, name);
					break;
			}
		}

		public void cs(PdfName name)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.cs(name);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.cs, name);
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.cs, name);
					break;
			}
		}

		public void SC(IList<double> c)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.SC(c);
							break;

						default:
							// The colorants are wrapped in an operand array only for reporting or
							// queuing; an executed SC passes the list through unchanged.
							InvalidColorOperation(PdfContentOperator.SC, PdfBasicContentOperandList.CreateArrayFromColorants(c));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.SC, PdfBasicContentOperandList.CreateArrayFromColorants(c));
					break;
			}
		}

		public void SCN(IList<double> c, PdfName name)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.SCN(c, name);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.SCN, PdfBasicContentOperandList.CreateArrayFromColorantsAndName(c, name));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.SCN, PdfBasicContentOperandList.CreateArrayFromColorantsAndName(c, name));
					break;
			}
		}

		public void sc(IList<double> c)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.sc(c);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.sc, PdfBasicContentOperandList.CreateArrayFromColorants(c));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.sc, PdfBasicContentOperandList.CreateArrayFromColorants(c));
					break;
			}
		}

		public void scn(IList<double> c, PdfName name)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.scn(c, name);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.scn, PdfBasicContentOperandList.CreateArrayFromColorantsAndName(c, name));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.scn, PdfBasicContentOperandList.CreateArrayFromColorantsAndName(c, name));
					break;
			}
		}

		public void G(double gray)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.G(gray);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.G, PdfNumber.Create(gray));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.G, PdfNumber.Create(gray));
					break;
			}
		}

		public void g(double gray)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.g(gray);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.g, PdfNumber.Create(gray));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.g, PdfNumber.Create(gray));
					break;
			}
		}

		public void RG(double r, double g, double b)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.RG(r, g, b);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.RG, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.RG, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
					break;
			}
		}

		public void rg(double r, double g, double b)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.rg(r, g, b);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.rg, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.rg, PdfNumber.Create(r), PdfNumber.Create(g), PdfNumber.Create(b));
					break;
			}
		}

		public void K(double c, double m, double y, double k)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.K(c, m, y, k);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.K, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.K, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
					break;
			}
		}

		public void k(double c, double m, double y, double k)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							context.k(c, m, y, k);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.k, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.k, PdfNumber.Create(c), PdfNumber.Create(m), PdfNumber.Create(y), PdfNumber.Create(k));
					break;
			}
		}

		/// <summary>
		/// Shading paints directly, so it needs page level and is also a color operation; when it
		/// runs, it clears the last path and text.
		/// </summary>
		public void sh(PdfName name)
		{
			switch (GetPageDescriptionLevelOperationAction())
			{
				case PdfContentOperationAction.Execute:
					switch (GetColorOperatorAction())
					{
						case PdfContentOperationAction.Skip:
							break;

						case PdfContentOperationAction.Execute:
							ResetLastPath();
							ResetLastText();

							context.sh(name);
							break;

						default:
							InvalidColorOperation(PdfContentOperator.sh, name);
							break;
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.sh, name);
					break;
			}
		}

		public void InlineImage(PdfStream inlineImageStream)
		{
			switch (GetPageDescriptionLevelOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// Without color operators only an image mask may be drawn, since it paints
					// with the current fill color rather than its own samples. Any other image is
					// dropped in Repair mode and reported as BI in other modes.
					if (allowColorOperators || inlineImageStream.Dictionary.GetOrCreateAttachedObject<PdfImage>().ImageMask)
					{
						ResetLastPath();
						ResetLastText();
						context.InlineImage(inlineImageStream);
						break;
					}

					if (invalidOperationAction != PdfInvalidContentOperationAction.Repair)
					{
						currentAction = PdfContentOperationAction.Report;

						InvalidColorOperation(PdfContentOperator.BI, inlineImageStream);
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.BI, inlineImageStream);
					break;
			}
		}

		public void Do(PdfName name)
		{
			switch (GetPageDescriptionLevelOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// When colors are banned, the name must resolve to a PdfImage with ImageMask
					// set; a form XObject or an unresolved name fails the check.
					if (allowColorOperators || (resources.ExternalObjects.Get(name, 0, out _) as PdfImage)?.ImageMask == true)
					{
						ResetLastPath();
						ResetLastText();
						context.Do(name);
						break;
					}

					if (invalidOperationAction != PdfInvalidContentOperationAction.Repair)
					{
						currentAction = PdfContentOperationAction.Report;

						InvalidColorOperation(PdfContentOperator.Do, name);
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.Do, name);
					break;
			}
		}

		public void MP(PdfName tag)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.MP(tag);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.MP, tag);
					break;
			}
		}

		public void DP(PdfName tag, PdfBasicObject properties)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					context.DP(tag, properties);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.DP, tag, properties);
					break;
			}
		}

		public void BMC(PdfName tag)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					// Both counters rise inside a text object, so ET and EMC can tell marked
					// content opened there from marked content opened outside.
					markedContentDepth++;
					if (state == PdfContentContextState.TextObject)
					{
						textMarkedContentDepth++;
					}
					context.BMC(tag);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.BMC, tag);
					break;
			}
		}

		public void BDC(PdfName tag, PdfBasicObject properties)
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					markedContentDepth++;
					if (state == PdfContentContextState.TextObject)
					{
						textMarkedContentDepth++;
					}
					context.BDC(tag, properties);
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.BDC, tag, properties);
					break;
			}
		}

		public void EMC()
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					if (markedContentDepth > 0)
					{
						// Inside a text object only marked content opened in the same text object
						// may end. An EMC that would close an outer BMC or BDC is dropped in
						// Repair mode and reported otherwise.
						if (state == PdfContentContextState.TextObject)
						{
							if (textMarkedContentDepth > 0)
							{
								markedContentDepth--;
								textMarkedContentDepth--;
								context.EMC();
								break;
							}

							if (invalidOperationAction != PdfInvalidContentOperationAction.Repair)
							{
								currentAction = PdfContentOperationAction.Report;

								InvalidEndOperation(PdfContentOperator.EMC, PdfContentOperator.BMC, PdfContentOperator.BDC);
							}
							break;
						}

						markedContentDepth--;
						context.EMC();
						break;
					}

					// An EMC with no open marked content at all.
					if (invalidOperationAction != PdfInvalidContentOperationAction.Repair)
					{
						currentAction = PdfContentOperationAction.Report;

						InvalidEndOperation(PdfContentOperator.EMC, PdfContentOperator.BMC, PdfContentOperator.BDC);
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.EMC);
					break;
			}
		}

		/// <summary>
		/// BX goes through its own check: apart from a pending Type 3 header or an active queue, it
		/// runs in any state, including inside paths and text objects.
		/// </summary>
		public void BX()
		{
			switch (GetCompatibilitySectionOperationAction())
			{
				case PdfContentOperationAction.Execute:
					compatibilityDepth++;
					context.BX();
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.BX);
					break;
			}
		}

		/// <summary>
		/// EX uses the page-level-or-text check, so inside an open path Repair mode queues it. An
		/// EX without a matching BX is dropped in Repair mode and reported otherwise.
		/// </summary>
		public void EX()
		{
			switch (GetPageDescriptionLevelOrTextObjectOperationAction())
			{
				case PdfContentOperationAction.Execute:
					if (compatibilityDepth > 0)
					{
						compatibilityDepth--;
						context.EX();
						break;
					}

					if (invalidOperationAction != PdfInvalidContentOperationAction.Repair)
					{
						currentAction = PdfContentOperationAction.Report;

						InvalidEndOperation(PdfContentOperator.EX, PdfContentOperator.BX);
					}
					break;

				case PdfContentOperationAction.Skip:
					break;

				default:
					PostponeOrReportOperation(PdfContentOperator.EX);
					break;
			}
		}

		/// <summary>
		/// Line information and both events are taken straight from the wrapped context.
		/// </summary>
		public PdfStreamLineInfo? LineInfo
		{
			get { return context.LineInfo; }
		}

		public event EventHandler<PdfStreamLineInfoRequestedEventArgs>? LineInfoRequested
		{
			add { context.LineInfoRequested += value; }
			remove { context.LineInfoRequested -= value; }
		}

		public event EventHandler? DisposeRequested
		{
			add { context.DisposeRequested += value; }
			remove { context.DisposeRequested -= value; }
		}

		/// <summary>
		/// Problems reported from outside pass straight to the wrapped context in every mode,
		/// unlike the private overload, which may throw.
		/// </summary>
		public void InvalidOperation(PdfBasicContentOperation operation, PdfInvalidContentOperationInfo details)
		{
			context.InvalidOperation(operation, details);
		}

		public void UnknownOperation(string @operator, PdfBasicContentOperandList operands)
		{
			// Unknown operators are forwarded only inside a BX/EX section and are dropped without
			// a report elsewhere, in every mode; when forwarded, they clear the last path and
			// text.
			var action = GetUnknownOperationAction();

			if (action != PdfContentOperationAction.Execute)
			{
				return;
			}

			ResetLastPath();
			ResetLastText();

			context.UnknownOperation(@operator, operands);
		}

		/// <summary>
		/// Stream breaks and comments are forwarded without any state check.
		/// </summary>
		public void BreakStream()
		{
			context.BreakStream();
		}

		public void Comment(string? comment)
		{
			context.Comment(comment);
		}

		public void Dispose()
		{
			if (isDisposed)
			{
				return;
			}
			isDisposed = true;

			// Execute any of the postponed operations.
			while (postponeOperations)
			{
				// Flushes a queue left open at the end. A recorded clipping operator is queued
				// unless the path is already clipped. Then the painting operator, or n, is issued,
				// which appends it and replays the queue. The loop repeats if the replay starts a
				// new postponement.
				if (state != PdfContentContextState.ClippingPathObject && lastClippingPathOperator != null)
				{
					PdfContentOperationInfoHelper.Execute(this, lastClippingPathOperator.Value);
				}
				PdfContentOperationInfoHelper.Execute(this, lastPathPaintingOperator ?? PdfContentOperator.n);
			}

			// Close any open states.
			switch (state)
			{
				// The stream ended before the glyph header took effect. Repair mode emits the
				// stored header; other modes report the expected one, d0 when colors are allowed
				// and d1 when not.
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
					}
					else
					{
						ReportMissingOperation(allowColorOperators ? PdfContentOperator.d0 : PdfContentOperator.d1);
					}
					break;

				case PdfContentContextState.TextObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						ET();
					}
					else
					{
						ReportMissingOperation(PdfContentOperator.ET);
					}
					break;

				// An unfinished path is clipped again with the recorded clipping operator, if any,
				// and painted with the last painting operator, falling back to n. For example, 0 0
				// m 10 10 l S 20 20 m 30 30 l at the end of the stream gets S appended.
				case PdfContentContextState.PathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						if (lastClippingPathOperator != null)
						{
							PdfContentOperationInfoHelper.Execute(this, lastClippingPathOperator.Value);
						}
						PdfContentOperationInfoHelper.Execute(this, lastPathPaintingOperator ?? PdfContentOperator.n);
					}
					else
					{
						ReportMissingOperation(lastPathPaintingOperator ?? PdfContentOperator.n);
					}
					break;

				case PdfContentContextState.ClippingPathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, lastPathPaintingOperator ?? PdfContentOperator.n);
					}
					else
					{
						ReportMissingOperation(lastPathPaintingOperator ?? PdfContentOperator.n);
					}
					break;

				default:
					break;
			}

			// Runs after the state is closed, so in Repair mode the Q, EMC and EX it issues meet
			// page level and execute.
			EndAllOperations();

			// Disposed last, after every closing operator has been forwarded to it.
			context.Dispose();
		}

		/// <summary>
		/// Closes q, then marked content, then BX sections. Repair mode issues one closing operator
		/// per open level through this class; other modes report a single missing operator per
		/// kind, so two open q give Q Q in Repair mode but one report otherwise.
		/// </summary>
		private void EndAllOperations()
		{
			if (stackDepth > 0)
			{
				if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
				{
					while (stackDepth > 0)
					{
						Q();
					}
				}
				else
				{
					ReportMissingOperation(PdfContentOperator.Q);
				}
			}

			if (markedContentDepth > 0)
			{
				if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
				{
					while (markedContentDepth > 0)
					{
						EMC();
					}
				}
				else
				{
					ReportMissingOperation(PdfContentOperator.EMC);
				}
			}

			if (compatibilityDepth > 0)
			{
				if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
				{
					while (compatibilityDepth > 0)
					{
						EX();
					}
				}
				else
				{
					ReportMissingOperation(PdfContentOperator.EX);
				}
			}
		}

		/// <summary>
		/// Also forgets the last clipping and painting operators, so Dispose closes a path opened
		/// after this point with n.
		/// </summary>
		private void ResetLastPath()
		{
			lastPathStartX = lastPathStartY = lastPathEndX = lastPathEndY = null;
			lastClippingPathOperator = lastPathPaintingOperator = null;
		}

		private void ResetLastText()
		{
			lastTextMatrix = null;
		}

		private void ExecutePostponedOperations()
		{
			// Postponed operations are always ended with just one path painting operator.
			postponeOperations = false;
			// The queue is copied and cleared, and the flag lowered, before anything runs, because
			// the replay goes through this class and may start a new queue.
			PdfBasicContentOperation[] postponedOperations = this.postponedOperations.ToArray();
			this.postponedOperations.Clear();

			// Execute intersect operator if it was specified.
			if (postponedOperations.Length > 1)
			{
				// A W or W* just before the painting operator belongs to the open path, so it runs
				// first. The replayed list still contains both: back at page level they are
				// skipped, unless replayed construction operators opened a new path, which they
				// then clip and paint.
				PdfContentOperator intersectOperator = postponedOperations[postponedOperations.Length - 2].Operator;
				if (intersectOperator == PdfContentOperator.W || intersectOperator == PdfContentOperator.W_star)
				{
					PdfContentOperationInfoHelper.Execute(this, intersectOperator);
				}
			}

			// Execute path painting operation.
			var paintingOperator = postponedOperations[postponedOperations.Length - 1].Operator;
			// Painting before the replay returns the state to page level, so queued graphics-state
			// operators take effect after the path is painted rather than on it.
			PdfContentOperationInfoHelper.Execute(this, paintingOperator);

			// Execute all operations.
			PdfContentOperationInfoHelper.Execute(this, postponedOperations);
		}

		/// <summary>
		/// Used by operators valid at page level or in a text object. In Repair mode a pending Type
		/// 3 header is executed first and an open path starts postponement; otherwise these states
		/// are reported. Page level and text object fall through to Execute.
		/// </summary>
		private PdfContentOperationAction GetPageDescriptionLevelOrTextObjectOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
						break;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.PathObject:
				case PdfContentContextState.ClippingPathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						// From here until a painting operator, every operator is queued.
						postponeOperations = true;
						return PdfContentOperationAction.Postpone;
					}
					return PdfContentOperationAction.Report;
			}

			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Like the previous helper, except that text objects are invalid: Repair mode emits ET,
		/// which returns to page level and saves the text matrix, and then executes.
		/// </summary>
		private PdfContentOperationAction GetPageDescriptionLevelOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
					}
					else
					{
						return PdfContentOperationAction.Report;
					}
					break;

				case PdfContentContextState.PathObject:
				case PdfContentContextState.ClippingPathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						postponeOperations = true;
						return PdfContentOperationAction.Postpone;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.TextObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						ET();
					}
					else
					{
						return PdfContentOperationAction.Report;
					}
					break;
			}
			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Used by m and re. An open PathObject falls through to Execute as a new subpath; after W
		/// or W* the operator is queued or reported, and a text object is closed first in Repair
		/// mode.
		/// </summary>
		private PdfContentOperationAction GetBeginPathConstructionOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
					}
					else
					{
						return PdfContentOperationAction.Report;
					}
					break;

				case PdfContentContextState.ClippingPathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						postponeOperations = true;
						return PdfContentOperationAction.Postpone;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.TextObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						ET();
					}
					else
					{
						return PdfContentOperationAction.Report;
					}
					break;
			}

			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Used by l, c, v, y and h, which need an open path. The Type 3 and text cases jump to the
		/// page-level case after their own repair, so a stray segment in a text object gets both ET
		/// and an implicit m.
		/// </summary>
		private PdfContentOperationAction GetPathConstructionOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
						goto case PdfContentContextState.PageDescriptionLevel;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.ClippingPathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						postponeOperations = true;
						return PdfContentOperationAction.Postpone;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.TextObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						ET();
						goto case PdfContentContextState.PageDescriptionLevel;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.PageDescriptionLevel:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						// The implicit m goes through this class, so the state becomes PathObject
						// before the segment executes; with no recorded end point it starts at 0
						// 0.
						m(lastPathEndX.GetValueOrDefault(), lastPathEndY.GetValueOrDefault());
					}
					else
					{
						return PdfContentOperationAction.Report;
					}
					break;
			}

			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Painting is valid only from PathObject or ClippingPathObject, which fall through to
		/// Execute; with no path open it is skipped in Repair mode instead of painting an empty
		/// path.
		/// </summary>
		private PdfContentOperationAction GetPathPaintingOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
						goto case PdfContentContextState.PageDescriptionLevel;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.PageDescriptionLevel:
				case PdfContentContextState.TextObject:
					if (postponeOperations)
					{
						return PdfContentOperationAction.Postpone;
					}
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						return PdfContentOperationAction.Skip;
					}
					return PdfContentOperationAction.Report;
			}

			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Only PathObject reaches Execute; ClippingPathObject is in the invalid group, so a second
		/// W or W* on the same path is dropped or reported.
		/// </summary>
		private PdfContentOperationAction GetPathClippingOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
						goto case PdfContentContextState.PageDescriptionLevel;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.PageDescriptionLevel:
				case PdfContentContextState.TextObject:
				case PdfContentContextState.ClippingPathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						return PdfContentOperationAction.Skip;
					}
					return PdfContentOperationAction.Report;
			}

			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Handles only the nested BT case here; in any other state the page-level rules apply, so
		/// in Repair mode an open path queues the BT and a pending header is executed.
		/// </summary>
		private PdfContentOperationAction GetBeginTextOperationAction()
		{
			if (state == PdfContentContextState.TextObject)
			{
				if (postponeOperations)
				{
					return PdfContentOperationAction.Postpone;
				}

				if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
				{
					return PdfContentOperationAction.Skip;
				}

				return PdfContentOperationAction.Report;
			}

			return GetPageDescriptionLevelOperationAction();
		}

		/// <summary>
		/// ET is valid only in a text object. After a pending Type 3 header is executed, ET is
		/// skipped because no text object is open; in other states it is dropped or reported, not
		/// queued.
		/// </summary>
		private PdfContentOperationAction GetEndTextOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
						return PdfContentOperationAction.Skip;
					}
					return PdfContentOperationAction.Report;

				default:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						return PdfContentOperationAction.Skip;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.TextObject:
					return PdfContentOperationAction.Execute;
			}
		}

		/// <summary>
		/// Text positioning and showing need a text object: an open path queues them in Repair
		/// mode, and at page level Repair mode emits BT first.
		/// </summary>
		private PdfContentOperationAction GetTextPositioningOrShowingOperationAction(bool isTextShowingOperator)
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			switch (state)
			{
				case PdfContentContextState.Type3FontHeader:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
						goto case PdfContentContextState.PageDescriptionLevel;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.PathObject:
				case PdfContentContextState.ClippingPathObject:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						postponeOperations = true;
						return PdfContentOperationAction.Postpone;
					}
					return PdfContentOperationAction.Report;

				case PdfContentContextState.PageDescriptionLevel:
					if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
					{
						BT();

						if (isTextShowingOperator && lastTextMatrix != null)
						{
							var matrix = lastTextMatrix.Value;
							// Identity needs nothing after BT, a pure translation is written as
							// Td, and any other matrix as a full Tm with all six entries; these
							// calls now run inside the new text object.
							switch (matrix.type)
							{
								case PdfMatrixTypes.Identity:
									break;

								case PdfMatrixTypes.Translation:
									Td(matrix.offsetX, matrix.offsetY);
									break;

								default:
									Tm(matrix.m11, matrix.m12, matrix.m21, matrix.m22, matrix.offsetX, matrix.offsetY);
									break;
							}
						}
					}
					else
					{
						return PdfContentOperationAction.Report;
					}
					break;
			}

			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Used by d0 and d1 themselves: Execute only while the header is pending, otherwise
		/// dropped in Repair mode or reported.
		/// </summary>
		private PdfContentOperationAction GetType3FontOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			if (state == PdfContentContextState.Type3FontHeader)
			{
				return PdfContentOperationAction.Execute;
			}

			if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
			{
				return PdfContentOperationAction.Skip;
			}
			return PdfContentOperationAction.Report;
		}

		/// <summary>
		/// Only a pending Type 3 header needs handling; path, text and page-level states all let BX
		/// run.
		/// </summary>
		private PdfContentOperationAction GetCompatibilitySectionOperationAction()
		{
			if (postponeOperations)
			{
				return PdfContentOperationAction.Postpone;
			}

			if (state == PdfContentContextState.Type3FontHeader)
			{
				if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
				{
					PdfContentOperationInfoHelper.Execute(this, type3FontHeaderOperation);
				}
				else
				{
					return PdfContentOperationAction.Report;
				}
			}

			return PdfContentOperationAction.Execute;
		}

		/// <summary>
		/// Depends only on compatibilityDepth: state and mode are ignored, and an unknown operator
		/// is never reported.
		/// </summary>
		private PdfContentOperationAction GetUnknownOperationAction()
		{
			if (compatibilityDepth > 0)
			{
				return PdfContentOperationAction.Execute;
			}
			return PdfContentOperationAction.Skip;
		}

		/// <summary>
		/// Stores its answer in currentAction as well as returning it, so PostponeOrReportOperation
		/// can tell whether a color check failed.
		/// </summary>
		private PdfContentOperationAction GetColorOperatorAction()
		{
			if (allowColorOperators)
			{
				return currentAction = PdfContentOperationAction.Execute;
			}

			if (invalidOperationAction == PdfInvalidContentOperationAction.Repair)
			{
				return currentAction = PdfContentOperationAction.Skip;
			}

			return currentAction = PdfContentOperationAction.Report;
		}

		/// <summary>
		/// Reports when no operations are being postponed or the most recently recorded action is
		/// Report. Otherwise the operator is queued for replay after the path is painted.
		/// </summary>
		private void PostponeOrReportOperation(PdfContentOperator @operator, params PdfBasicObject[] operands)
		{
			// Outside Repair mode postponement never starts, so there every operator that reaches
			// this point is reported.
			if (currentAction == PdfContentOperationAction.Report || !postponeOperations)
			{
				ReportOperation(@operator, operands);
				return;
			}

			PostponeOperation(@operator, operands);
		}

		private void PostponeOperation(PdfContentOperator @operator, params PdfBasicObject[] operands)
		{
			// Operator and operands are packed into one operation so ExecutePostponedOperations
			// can replay it through PdfContentOperationInfoHelper.
			postponedOperations.Add(new PdfBasicContentOperation(@operator, PdfBasicContentOperandList.Create(operands)));
		}

		/// <summary>
		/// Used by Dispose and EndAllOperations when not repairing; the message names the operator
		/// the stream lacks, and no operands are supplied.
		/// </summary>
		private void ReportMissingOperation(PdfContentOperator @operator)
		{
			InvalidOperation(@operator, null!, new PdfInvalidContentOperationInfo(
				PdfInvalidContentOperationCode.InvalidOperation,
				Messages.MissingOperation(PdfContentOperationInfoHelper.ToPdfString(@operator)),
				PdfContentOperationInfoHelper.GetInfo(@operator).Page));
		}

		/// <summary>
		/// The message names the description of the current state, showing which state rejected the
		/// operator.
		/// </summary>
		private void ReportOperation(PdfContentOperator @operator, params PdfBasicObject[] operands)
		{
			InvalidOperation(@operator, operands, new PdfInvalidContentOperationInfo(
				PdfInvalidContentOperationCode.InvalidOperation,
				Messages.InvalidStateOperation(EnumHelper.GetDescription(state)),
				121));
		}

		/// <summary>
		/// Shared message for banned color operators; gs supplies its own message through the
		/// second overload.
		/// </summary>
		private void InvalidColorOperation(PdfContentOperator @operator, params PdfBasicObject[] operands)
		{
			InvalidColorOperation(@operator, "The color-related operation is not allowed.", operands);
		}

		private void InvalidColorOperation(PdfContentOperator @operator, string message, params PdfBasicObject[] operands)
		{
			InvalidOperation(@operator, operands, new PdfInvalidContentOperationInfo(
				PdfInvalidContentOperationCode.InvalidOperation,
				message,
				181));
		}

		/// <summary>
		/// The message names the end operator and its possible begin operators, each in single
		/// quotes, with the begin operators joined by Messages.Join.
		/// </summary>
		private void InvalidEndOperation(PdfContentOperator @operator, params PdfContentOperator[] beginOperators)
		{
			InvalidOperation(@operator, null!, new PdfInvalidContentOperationInfo(
				PdfInvalidContentOperationCode.InvalidOperation,
				Messages.InvalidEndOperator(
					"'" + PdfContentOperationInfoHelper.ToPdfString(@operator) + "'",
					GemBox.Messages.Join(
						from op in beginOperators
						select "'" + PdfContentOperationInfoHelper.ToPdfString(op) + "'",
						", ",
						false
					)
				),
				PdfContentOperationInfoHelper.GetInfo(@operator).Page));
		}

		private void InvalidOperation(PdfContentOperator @operator, PdfBasicObject[]? operands, PdfInvalidContentOperationInfo details)
		{
			var operation = new PdfBasicContentOperation(@operator, PdfBasicContentOperandList.Create(operands));
			// Only ReportInvalid hands the problem to the wrapped context and continues; Repair
			// and every other mode throw PdfInvalidContentOperationException with the same
			// operation and details.
			if (invalidOperationAction == PdfInvalidContentOperationAction.ReportInvalid)
			{
				InvalidOperation(operation, details);
			}
			else
			{
				throw new PdfInvalidContentOperationException(operation, details);
			}
		}
	}
}
