using System;
using External.Fixed.Collections;
using External.Fixed.Geometry;
using External.Fixed.Structure;
using DebuggerDisplay = System.Diagnostics.DebuggerDisplayAttribute;
using DebuggerBrowsable = System.Diagnostics.DebuggerBrowsableAttribute;

namespace External.Fixed.StructureRecognition
{
	/// <summary>
	/// Specifies a collection of <seealso cref="LineVisual"/> instances i.e. paragraph lines.
	/// </summary> 
	[DebuggerDisplay("[{FirstItem.Top}, {LastItem.Bottom}]")]
	internal sealed class ParagraphVisual : ContainerVisual<LineVisual>, IBlockVisual
	{
		LineSpaceType lineSpaceType;
		double lineSpacing;
		Align align;
		double specialIndent;
		double leftIndent;
		double rightIndent;
		double spaceBefore;
		double spaceAfter;
		bool isManualLineBreak;

		/// <summary>
		/// Initializes a new instance of the <see cref="ParagraphVisual"/> class using the specified line space type, line space, alignment, special
		/// indentation, left and right indentation and spaces before and after paragraph.
		/// </summary>
		/// <param name="lineSpaceType">Type of line space i.e. <seealso cref="LineSpaceType"/> value.</param>
		/// <param name="lineSpacing">Line spacing value.</param>
		/// <param name="align">Paragraph alignment.</param>
		/// <param name="specialIndent">Special indentation of first line.</param>
		/// <param name="leftIndent">Left indentation of whole paragraph.</param>
		/// <param name="rightIndent">Right indentation of whole paragraph.</param>
		/// <param name="spaceBefore">Space before paragraph value.</param>
		/// <param name="spaceAfter">Space after paragraph value.</param>
		public ParagraphVisual(LineSpaceType lineSpaceType, double lineSpacing, Align align,
			double specialIndent, double leftIndent, double rightIndent,
			double spaceBefore, double spaceAfter)
		{
			this.LineSpacingType = lineSpaceType;
			this.LineSpacing = lineSpacing;
			this.Alignment = align;
			this.SpecialIndent = specialIndent;
			this.LeftIndent = leftIndent;
			this.RightIndent = rightIndent;
			this.SpaceBefore = spaceBefore;
			this.SpaceAfter = spaceAfter;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ParagraphVisual"/> class using information obtained from the specified
		/// <see cref="ParagraphPartition"/> instance.
		/// </summary>
		/// <param name="partition">Paragraph partition object.</param>
		public ParagraphVisual(ParagraphPartition partition) :
			this(
				partition.LineSpacingType ?? LineSpaceType.Multiple,
				!partition.LineSpacingType.HasValue ? Double.NaN : partition.LineSpacing,
				partition.Alignment ?? Align.Center,
				partition.SpecialIndent ?? Double.NaN,
				Double.NaN,
				Double.NaN,
				Double.NaN,
				Double.NaN
			)
		{
		}
		
		/// <summary>
		/// Gets the type of line spacing for paragraph. The value is one of the <seealso cref="LineSpaceType"/> enumeration members.
		/// </summary>
		public LineSpaceType LineSpacingType
		{
			get { return this.lineSpaceType; }
            private set { this.lineSpaceType = value; }
		}

		/// <summary>
		/// Gets the paragraph line height.
		/// </summary>
		public double LineSpacing
		{
			get { return this.lineSpacing; }
			private set { this.lineSpacing = value; }
		}

		/// <summary>
		/// Gets the alignment of paragraph. The value is one of the <seealso cref="Align"/> properties.
		/// </summary>
		public Align Alignment
		{
			get { return this.align; }
			private set { this.align = value; }
		}

		/// <summary>
		/// Gets the size of special indentation.
		/// </summary>
		public double SpecialIndent
		{
			get { return this.specialIndent; }
			private set { this.specialIndent = value; }
		}

		/// <summary>
		/// Gets the size of left indentation.
		/// </summary>
		public double LeftIndent
		{
			get { return this.leftIndent; }
			private set { this.leftIndent = value; }
		}

		/// <summary>
		/// Gets the size of right indentation.
		/// </summary>
		public double RightIndent
		{
			get { return this.rightIndent; }
			private set { this.rightIndent = value; }
		}

		/// <summary>
		/// Gets the space before paragraph.
		/// </summary>
		public double SpaceBefore
		{
			get { return this.spaceBefore; }
			private set { this.spaceBefore = value; }
		}

		/// <summary>
		/// Gets the space after paragraph.
		/// </summary>
		public double SpaceAfter
		{
			get { return this.spaceAfter; }
			private set { this.spaceAfter = value; }
		}

		public bool IsManualLineBreak
		{
			get { return this.isManualLineBreak; }
			private set { this.isManualLineBreak = value; }
		}

		/// <summary>
		/// Gets the type of visual.
		/// </summary>
		public override VisualType VisualType
		{
			get { return VisualType.Paragraph; }
		}

		public override double MinimumHeight
		{
			get
			{
				return this.Children.Count > 0 ? this.Children.First.Bounds.Height : base.MinimumHeight;
			}
		}

		/// <summary>
		/// Single-line paragraphs get their spacing from how the document bounds compare with the
		/// line height: a ratio when the bounds are shorter, 1.15 when they fit it, otherwise 1.
		/// </summary>
		public void SetSpaceIndent(Rectangle documentBounds)
		{
			// First clarify line height since it can be changed with resolve line height algorithm in SegmentVisual.SetVerticalBounds
			if (this.Children.Count == 1)
			{
				if (documentBounds.Height < this.Bounds.Height)
					this.LineSpacing = documentBounds.Height / this.Bounds.Height;
				else if (this.Bounds.Height * 1.15 <= documentBounds.Height)
					this.LineSpacing = 1.15;
				else
					this.LineSpacing = 1;
                // Line bounds must be refreshed with the new spacing before the paragraph bounds
                // are rebuilt from them, or the spaces below use stale heights.
                this.Children[0].UpdateVerticalBounds(this.LineSpacingType, this.LineSpacing);
                this.Invalidate(false);
                this.Bounds = this.ChildrenBounds;
            }

			// Vertical space indents calculation.
			this.SpaceBefore = Math.Max(this.Bounds.Top - documentBounds.Top, 0);
			this.SpaceAfter = Math.Max(documentBounds.Bottom - this.Bounds.Bottom, 0);

			// Horizontal special indent.
			if (this.Children.Count == 1 || this.Children.Count == 2 && Double.IsNaN(this.SpecialIndent))
			{
				// Set alignment.
				this.Alignment = CalculateAlignment(documentBounds.Left, documentBounds.Right, this.Bounds.Left, this.Bounds.Right, this.Children.Count);
				// One line paragraph does not have special indentation.
				this.SpecialIndent = (this.Children.Count > 1) ? ParagraphPartition.CalculateSpecialIndent(this.Children, this.Alignment) : 0;
			}

			// Horizontal left and right indents.
			this.LeftIndent = this.Children.Count > 1 || this.Alignment != Align.End ? this.Bounds.Left - documentBounds.Left : 0;
			this.RightIndent = this.Children.Count > 1 || this.Alignment != Align.Start ? documentBounds.Right - this.Bounds.Right : 0;

			// Paragraph with start or center alignment sometimes has right indent that can be changed as left indent when text is later extracted, so set right indent to 0.
			if (this.Alignment == Align.Start || this.Alignment == Align.Center)
			{
				if (this.RightIndent != 0)
				{
					// If the lines still count as filled against the width from the paragraph's
					// left edge to the document's right edge, the right gap is not a real indent.
					if (ParagraphPartition.AreParagraphLines(this.Children, this.SpecialIndent, documentBounds.Right - this.Bounds.Left))
					{
						this.RightIndent = 0;
					}
				}
			}

			// Paragraph with end or center alignment sometimes has left indent that can be changed as right indent when text is later extracted, so set left indent to 0.
			if (this.Alignment == Align.End || this.Alignment == Align.Center)
			{
				if (this.LeftIndent != 0)
				{
					if (ParagraphPartition.AreParagraphLines(this.Children, this.SpecialIndent, this.Bounds.Right - documentBounds.Left))
					{
						this.LeftIndent = 0;
					}
				}
			}

			// Adjust left and/or right indents in case paragraph has indents bigger and different from paragraph bounds
			switch (this.Alignment)
			{
				// An indent wider than the text itself marks a manually broken line; the indent is
				// dropped and the break flag set so no trailing whitespace is appended.
				case Align.Start:
					if (this.RightIndent > this.Bounds.Right - documentBounds.Left)
					{
						this.RightIndent = 0;
						this.isManualLineBreak = true;
					}
					break;
				case Align.Justify:
					if (this.RightIndent > this.Bounds.Right - documentBounds.Left)
					{
						this.RightIndent = 0;
						this.isManualLineBreak = true;
						// A justified paragraph with a manual break is downgraded to Start.
						if (this.Alignment == Align.Justify)
							this.Alignment = Align.Start;
					}
					break;
				case Align.End:
					if (this.LeftIndent > documentBounds.Right - this.Bounds.Left)
					{
						this.LeftIndent = 0;
						this.isManualLineBreak = true;
					}
					break;
				case Align.Center:
					if (DoubleComparer.Equals(this.LeftIndent, this.RightIndent))
					{
						if (this.LeftIndent > this.Bounds.Width)
						{
							double rightIndent = 0, leftIndent = 0;
							this.RightIndent = rightIndent;
							this.LeftIndent = leftIndent;
							this.isManualLineBreak = true;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Picks the alignment whose gap to the document bounds is smallest; End is only chosen for
		/// single lines, and ties fall back to Start.
		/// </summary>
		private static Align CalculateAlignment(double documentBoundLeft, double documentBoundRight, double paragraphBoundLeft, double paragraphBoundRight, int lineCount)
		{
			var leftToBound = paragraphBoundLeft - documentBoundLeft;
			var rightToBound = documentBoundRight - paragraphBoundRight;
			var centerToBound = Math.Abs(documentBoundLeft + documentBoundRight - (paragraphBoundLeft + paragraphBoundRight)) / 2;

			if (DoubleComparer.Equals(leftToBound, 0) && DoubleComparer.Equals(rightToBound, 0))
			{
				return Align.Justify;
			}
			else if (leftToBound < rightToBound && leftToBound < centerToBound)
			{
				return Align.Start;
			}
			else if (rightToBound < leftToBound && rightToBound < centerToBound && lineCount <= 1)
			{
				return Align.End;
			}
			else if (centerToBound < leftToBound && centerToBound < rightToBound)
			{
				return Align.Center;
			}

			return Align.Start;
		}

		public void ClearSpaceAfter()
		{
			this.SpaceAfter = 0;
		}

		/// <summary>
		/// Whitespace is appended between runs, limited to one space in justified text, and at line
		/// ends except on the last line or after a manual break.
		/// </summary>
		public void AppendWhitespace()
		{
			// NOTE: Whitespace should be appended at the end of each TextVisual in LineVisual
			// unless it is the last TextVisual in the last LineVisual of this paragraph
			// since last whitespace can't be justified.
			int i, l = 0;
			while (l < this.Children.Count)
			{
				LineVisual line = this.Children[l];
				for (i = 0; i < line.Children.Count; ++i)
				{
					if (line.Children[i].VisualType == VisualType.Text)
					{
						TextVisual textVisual = (TextVisual)line.Children[i];
						if (i < line.Children.Count - 1)
						{
							textVisual.AppendWhitespace(line.Children[i + 1].Bounds.Left - textVisual.Bounds.Right, (this.Alignment == Align.Justify) ? 1 : Int32.MaxValue);
						}
						else if (l != this.Children.Count - 1 && !this.IsManualLineBreak)
						{
							textVisual.AppendWhitespace();
						}
					}
				}
				++l;
			}
		}

		public override void Normalize()
		{
			// Multiple spacing is a ratio and keeps two decimals; other types are lengths rounded
			// to whole units.
			this.LineSpacing = Math.Round(this.LineSpacing, (this.LineSpacingType == LineSpaceType.Multiple ? 2 : 0));
			this.LeftIndent = Math.Round(this.LeftIndent);
			this.RightIndent = Math.Round(this.RightIndent);
			this.SpecialIndent = Math.Round(this.SpecialIndent);
			this.SpaceBefore = Math.Round(this.SpaceBefore);
            this.SpaceAfter = Math.Round(this.SpaceAfter);
		}

        /// <summary>
        /// Continues the previous paragraph only when this one has no first-line indent or space
        /// before, the previous last line was filled, and alignment, spacing (when both have
        /// several lines) and the relevant indents match. Exact equality is used, so Normalize
        /// should run first.
        /// </summary>
        public bool IsWithPrevious(ParagraphVisual previous)
        {
            double width = previous.Bounds.Width;

            if (this.SpecialIndent == 0
                && this.SpaceBefore == 0
                && ParagraphPartition.IsParagraphLineWithNext(previous.Children.Last, this.Children.First, width)
                && this.Alignment == previous.Alignment
                && (this.Children.Count <= 1 || previous.Children.Count <= 1
                            || (this.LineSpacingType == previous.LineSpacingType
                            && this.LineSpacing == previous.LineSpacing))
                && ((this.Alignment == Align.Start && this.LeftIndent == previous.LeftIndent)
                        || (this.Alignment == Align.End && this.RightIndent == previous.RightIndent)
                            || (this.Alignment == Align.Justify && this.LeftIndent == previous.LeftIndent && this.RightIndent == previous.RightIndent)
                                || (this.Alignment != Align.Start && this.Alignment != Align.End && this.Alignment != Align.Justify)))
            {
                return true;
            }
            else
                return false;
        }
    }
}
