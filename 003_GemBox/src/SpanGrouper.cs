/*
 * Lazily splits a token stream into NodeGroup values. Text content becomes a group tagged with the
 * transform the stream reports through cyrx(). Start and end marks are paired through a stack of
 * FrameEntry values, matched last-in first-out. A Run_Paragraph start with a non-null formula
 * opens a frame whose end yields one ElementPart group. Collecting frames buffer the groups
 * produced inside them and, at their end, hand that buffer to an enclosing collecting frame or
 * yield it. Form elements are expanded by recursing into their own stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal struct SpanGrouper {

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly Document.TokenStream tokens;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	List<FrameEntry> stack;

	SpanGrouper(Document.TokenStream data) {

		this.stack = null;

		this.tokens = data;
	}

	/// <summary>
	/// The stack stays null until the first frame is pushed and is created here on demand.
	/// </summary>
	List<FrameEntry> GetStack() {

		return this.stack ?? (this.stack = new List<FrameEntry>());
	}

	public static IEnumerable<NodeGroup> GroupNodes(Document.TokenStreamHost reply) {

		var scope = new SpanGrouper(reply.cysn());

		return scope.GroupNodes();
	}

	IEnumerable<NodeGroup> GroupNodes() {

		return this.GroupNodes(tokens);
	}

	IEnumerable<NodeGroup> GroupNodes(Document.TokenStream Self) {

		// first is false only while a formula frame is open. During that time text and form
		// elements are skipped, and nested starts are pushed as plain frames. formula and
		// formulaParsed keep the frame's text and start transform for the group its end yields.
		bool first = true;
		String formula = null;
		AffineTransform formulaParsed = default;

		// mark1 is the buffer of the innermost open collecting frame. While it is non-null, text
		// groups are added to it instead of being yielded.
		List<NodeGroup> mark1 = null;

		while (Self.MoveNext()) {

			var node = Self.Current;

			switch (node.__n24d02ee6f411ea3352d997a3()) {

				case ElementKind.Text: {

					if (!first)
						break;

					var group = new NodeGroup(((ContentStream)node).ddcz().Cast<Node>().ToList(), Self.cyrx());
					if (mark1 != null) {

						mark1.Add(group);
						break;
					}

					yield return group;
					break;
				}

				case ElementKind.Mark: {

					var mark = (MarkItem)node;
					switch (mark.azsc()) {

						case AnchorPoint.Start: {

							var runNode = mark.azsd();
							switch (runNode.akyt()) {

								case MarkAction.Run_Paragraph: {

									if (!first)
										goto default;

									formula = mark.azsf().ddxk;
									if (formula != null) {

										first = false;
										formulaParsed = Self.cyrx();
										this.GetStack().Add(new FrameEntry(mark, isOpening: true, null));
									} else
										goto default;
									break;
								}

								case MarkAction.Run_ParagraphBreak: {

									if (!first)
										goto default;

									mark1 = new List<NodeGroup>();
									this.GetStack().Add(new FrameEntry(mark, false, mark1));
									break;
								}

								case MarkAction.Run_Unparsed:
									// Run_Unparsed collects only when azsf().apbq() is true;
									// otherwise it is pushed as a plain frame.
									if (!mark.azsf().apbq())
										goto default;

									goto case MarkAction.Run_ParagraphBreak;

								default: {

									this.GetStack().Add(new FrameEntry(mark, false, null));
									break;
								}
							}

							break;
						}
						case AnchorPoint.End: {

							int i = this.GetStack().Count - 1;
							// An end mark that arrives with no open frame is skipped.
							if (i < 0)
								continue;

							var stackItem = this.GetStack()[i];
							this.GetStack().RemoveAt(i);

							// Only formula frames yield here. Plain frames, which have no Children
							// list, are simply popped.
							if (stackItem.IsOpening) {

								yield return new NodeGroup(nodes: new[] { new ElementPart(stackItem.Element, mark, formula) }, context: formulaParsed);
								first = true;
								break;
							} else if (stackItem.Children is null)
								break;

							// Invert the groups found, move them to the enclosing sub-document and continue enumeration.
							for (int j = 0; j < mark1.Count; j++) {

								var item = mark1[j];
								mark1[j] = new NodeGroup(item.Nodes, item.Context, !item.IsReversed);
							}
							// Example: a buffer [A, B] becomes [B, A], each with IsReversed true.
							// Passing through a further collecting end toggles the flag back.
							mark1.Reverse();

							// The search starts below the popped frame. The first frame found with
							// a Children list absorbs these groups, and its list becomes mark1
							// again.
							for (int j = i - 1; j >= 0; j--) {

								var item = this.GetStack()[j];
								if (item.Children != null) {

									item.Children.AddRange(mark1);
									mark1 = item.Children;
									break;
								}
							}

							// With no enclosing collecting frame, mark1 is still the popped
							// frame's own list. Its groups are then yielded and buffering stops.
							if (!ReferenceEquals(mark1, stackItem.Children))
								continue;

							for (int j = 0; j < mark1.Count; j++)
								yield return mark1[j];

							mark1 = null;
							break;
						}
					}

					break;
				}
				case ElementKind.Form: {

					if (!first)
						break;

					var fld = (FormElement)node;
					var data = fld.axff().dacj().cyqr(fld.tmh, false);

					// The form's nested stream is grouped by a recursive call, and its groups are
					// yielded directly.
					foreach (var item in GroupNodes(data.cysn()))
						yield return item;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Holds the nodes plus the transform read from the stream when the group formed. IsReversed
	/// toggles each time the group leaves a collecting frame.
	/// </summary>
	internal struct NodeGroup {

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly IList<Node> Nodes;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly AffineTransform Context;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public bool IsReversed;

		public NodeGroup(IList<Node> nodes, AffineTransform context, bool isReversed = false) {

			this.Nodes = nodes;
			this.Context = context;
			this.IsReversed = isReversed;
		}
	}

	/// <summary>
	/// Represents one open start mark. IsOpening is set only for formula frames, and Children is
	/// non-null only for collecting frames.
	/// </summary>
	struct FrameEntry {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly MarkItem Element;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly bool IsOpening;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly List<NodeGroup> Children;

		public FrameEntry(MarkItem mark, bool isOpening, List<NodeGroup> children) {

			this.Element = mark;
			this.IsOpening = isOpening;
			this.Children = children;
		}
	}
}
