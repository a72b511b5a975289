/*
 * Turns a page's PDF content stream into a tree of drawings. ReadPage parses and converts the raw
 * bytes into Operator objects, builds a PdfContentContext that holds the graphics and text state,
 * and hands a single enumerator to ReadOperators. ReadOperators walks the operators, updating the
 * context for state operators and adding text, path and image drawings to the current group, each
 * with the result of GetState at that moment. Path operators and marked-content operators pull
 * further operators from the same enumerator, through ReadBlockOperators or a recursive
 * ReadOperators call, so the outer loop resumes right after the operators they consumed.
 */
using External.Fixed;
using External.Fixed.Content;
using External.Pdf.Content;
using External.Pdf.Fixed;
using System;
using System.Collections.Generic;
using System.Text;

namespace External.Pdf.Fixed.Content
{
	internal static class PdfContentReader
	{
		/// <summary>
		/// The page drawing is the root group, and drawings are added to it in place, so the return
		/// value of ReadOperators is not needed here; rotation, the unit factor and the resources
		/// are kept in the context for the whole page.
		/// </summary>
		public static void ReadPage(PageDrawing pageDrawing, byte[] contents, int? rotation, double outputToUserSpaceUnit, Dictionary resources, PdfFixedContext context)
		{
			// Parsing and conversion yield an Array whose items are read as Operator objects in
			// content-stream order.
			IEnumerable<Operator> operators = ((Array) PdfContentConvert.Convert(ContentReader.ReadContent(contents))).ToEnumerable<Operator>();
			PdfContentContext contentContext = new PdfContentContext(rotation, outputToUserSpaceUnit, context, resources);
			ReadOperators(pageDrawing, operators.GetEnumerator(), null, contentContext, false);
		}

		/// <summary>
		/// Reads operators into groupDrawing until the enumerator runs out or an EMC is met, then
		/// returns that same group so a BMC or BDC caller can add it to its parent; each EMC closes
		/// the innermost open marked group.
		/// </summary>
		static GroupDrawing ReadOperators(GroupDrawing groupDrawing, IEnumerator<Operator> operatorEnumerator, string operatorValue, PdfContentContext contentContext, bool isInTextObject)
		{
			while (operatorEnumerator.MoveNext())
			{
				Operator oper = operatorEnumerator.Current;
				string name = oper.Name;

				switch (name)
				{
					// BT
					case "BT":
						// BT starts a text object, so both the line matrix and the text matrix
						// restart at identity, and later positioning operators build on them.
						isInTextObject = true;
						contentContext.TextLineTransform = Matrix.Identity;
						contentContext.TextTransform = Matrix.Identity;
						break;

					// ET
					case "ET":
						isInTextObject = false;
						break;

					// TL
					case "TL":
						// The stored leading is what T*, ' and " later subtract from y.
						contentContext.TextLeading = oper.GetNumberOperand(0);
						break;

					// TJ
					case "TJ":
						// TJ takes one array that mixes strings and numbers: the strings are
						// joined into one run, and each number is recorded against the index of
						// the last character before it. For [(AB) -120 (C)] the text is ABC and
						// charSpaces holds (1, -120); a number that comes before any string gets
						// index -1.
						StringBuilder stringBuilder = new StringBuilder();
						List<KeyValuePair<int, double>> charSpaces = new List<KeyValuePair<int, double>>();

						int stringLengthI = 0;

						foreach (object obj in (Array)oper.Operands[0])
						{
							string strOperand = obj as string;

							if (strOperand is string)
							{
								stringBuilder.Append(strOperand);
								stringLengthI += strOperand.Length;
							}
							else
							{
								charSpaces.Add(new KeyValuePair<int, double>(stringLengthI - 1, PdfContentConvert.ToNumber(obj)));
							}
						}

						// The result of AddText replaces the text matrix, so the next text-showing
						// operator continues from where this one leaves it.
						contentContext.TextTransform = groupDrawing.Drawings.AddText(stringBuilder.ToString(), contentContext.TextTransform, contentContext.GetState(), charSpaces);
						break;

					// TD
					case "TD":
						// TD acts as TL with the negated y followed by Td: for TD 0 -14 the
						// leading becomes 14 and the line moves down by 14 units.
						double y = oper.GetNumberOperand(1);

						contentContext.TextLeading = -y;
						// Prepending the translation applies it in the current line's own
						// coordinate space, and both matrices take the result, so the next shown
						// text starts on the new line.
						contentContext.TextTransform = contentContext.TextLineTransform = contentContext.TextLineTransform.Prepend(new Matrix(1, 0, 0, 1,
							oper.GetNumberOperand(0), y));

						break;

					// T*
					case "T*":
						// T* moves to the next line by subtracting the leading from y; with
						// leading 14 the translation is (0, -14).
						contentContext.TextTransform = contentContext.TextLineTransform = contentContext.TextLineTransform.Prepend(new Matrix(1, 0, 0, 1,
							0, -contentContext.TextLeading));
						break;

					// '
					case "\'":
						// ' is T* followed by showing its single string operand.
						contentContext.TextTransform = contentContext.TextLineTransform = contentContext.TextLineTransform.Prepend(new Matrix(1, 0, 0, 1,
							0, -contentContext.TextLeading));

						contentContext.TextTransform = groupDrawing.Drawings.AddText(oper.GetStringOperand(0), contentContext.TextTransform, contentContext.GetState(), null);
						break;

					// "
					case "\"":
						// " sets word spacing and character spacing from operands 0 and 1 before
						// it moves to the next line and shows operand 2, so the new spacings
						// already apply to that string.
						contentContext.TextWordSpace = oper.GetNumberOperand(0);
						contentContext.TextCharSpace = oper.GetNumberOperand(1);

						contentContext.TextTransform = contentContext.TextLineTransform = contentContext.TextLineTransform.Prepend(new Matrix(1, 0, 0, 1,
							0, -contentContext.TextLeading));

						contentContext.TextTransform = groupDrawing.Drawings.AddText(oper.GetStringOperand(2), contentContext.TextTransform, contentContext.GetState(), null);
						break;

					// Tj
					case "Tj":
						contentContext.TextTransform = groupDrawing.Drawings.AddText(oper.GetStringOperand(0), contentContext.TextTransform, contentContext.GetState(), null);
						break;

					// Td
					case "Td":
						// Td offsets from the start of the current line, not from the end of the
						// last shown text, because it builds on the line matrix.
						contentContext.TextTransform = contentContext.TextLineTransform = contentContext.TextLineTransform.Prepend(new Matrix(1, 0, 0, 1,
							oper.GetNumberOperand(0), oper.GetNumberOperand(1)));
						break;

					// Tm
					case "Tm":
						// Tm replaces both matrices outright with operands a b c d e f, in that
						// order.
						contentContext.TextTransform = contentContext.TextLineTransform = new Matrix(oper.GetNumberOperand(0),
							oper.GetNumberOperand(1), oper.GetNumberOperand(2), oper.GetNumberOperand(3), oper.GetNumberOperand(4),
							oper.GetNumberOperand(5));
						break;

					// Tc
					case "Tc":
						contentContext.TextCharSpace = oper.GetNumberOperand(0);
						break;

					// Tz
					case "Tz":
						contentContext.TextHorizontalScale = oper.GetNumberOperand(0);
						break;

					// Tr
					case "Tr":
						contentContext.TextRenderMode = oper.GetIntegerOperand(0);
						break;

					// Tf
					case "Tf":
						// The font operand is a name that GetFont resolves through the context.
						contentContext.TextFont = contentContext.GetFont(oper.GetStringOperand(0));
						contentContext.TextFontSize = oper.GetNumberOperand(1);
						break;

					// Ts
					case "Ts":
						contentContext.TextRise = oper.GetNumberOperand(0);
						break;

					// Tw
					case "Tw":
						contentContext.TextWordSpace = oper.GetNumberOperand(0);
						break;

					// re
					case "re":
						// An re or m outside a path opens a new Path, and ReadBlockOperators then
						// consumes the following construction operators up to the painting
						// operator; the path is added only if IsPainted is true afterwards.
						Path rectanglePath = new Path();

						rectanglePath.AppendRectangle(new External.Fixed.Point(oper.GetNumberOperand(0), oper.GetNumberOperand(1)),
							oper.GetNumberOperand(2), oper.GetNumberOperand(3));

						ReadBlockOperators(rectanglePath, operatorEnumerator);

						if (rectanglePath.IsPainted)
							groupDrawing.Drawings.Add(new PathDrawing(rectanglePath, contentContext.GetState()));

						break;

					// m
					case "m":
						Path moveToPath = new Path();

						moveToPath.BeginFigure(new External.Fixed.Point(oper.GetNumberOperand(0),
							oper.GetNumberOperand(1)));

						ReadBlockOperators(moveToPath, operatorEnumerator);

						if (moveToPath.IsPainted)
							groupDrawing.Drawings.Add(new PathDrawing(moveToPath, contentContext.GetState()));

						break;

					// cs
					case "cs":
						// Choosing a colour space resets the current colour to that space's
						// default, so a colour is defined even if no sc or scn follows.
						contentContext.ColorSpaceNonStroking = contentContext.GetDeviceColorSpace(oper.GetStringOperand(0));
						contentContext.ColorNonStroking = ColorConverter.GetDefaultColor(contentContext.ColorSpaceNonStroking);
						break;

					// CS
					case "CS":
						contentContext.ColorSpaceStroking = contentContext.GetDeviceColorSpace(oper.GetStringOperand(0));
						contentContext.ColorStroking = ColorConverter.GetDefaultColor(contentContext.ColorSpaceStroking);
						break;

					// sc
					case "sc":
						contentContext.ColorNonStroking = oper.GetNumberOperands();
						break;

					// SC
					case "SC":
						contentContext.ColorStroking = oper.GetNumberOperands();
						break;

					// scn
					case "scn":
						// scn may end with a name operand; when the last operand is a string, it
						// replaces the colour space through GetDeviceColorSpace, while the colour
						// still comes from GetNumberOperands.
						contentContext.ColorNonStroking = oper.GetNumberOperands();

						string colorSpaceName2 = oper.GetStringOrNullOperand(oper.Operands.Count - 1);

						if (colorSpaceName2 != null)
							contentContext.ColorSpaceNonStroking = contentContext.GetDeviceColorSpace(colorSpaceName2);

						break;

					// SCN
					case "SCN":
						contentContext.ColorStroking = oper.GetNumberOperands();

						string colorSpaceName3 = oper.GetStringOrNullOperand(oper.Operands.Count - 1);

						if (colorSpaceName3 != null)
							contentContext.ColorSpaceStroking = contentContext.GetDeviceColorSpace(colorSpaceName3);

						break;

					// g
					case "g":
						// g, rg and k set both the device colour space and the colour, so no cs is
						// needed first; rg 1 0 0 gives a red non-stroking colour in DeviceRGB.
						contentContext.ColorSpaceNonStroking = PdfName.DeviceGray;
						contentContext.ColorNonStroking = oper.GetNumberOperands();
						break;

					// G
					case "G":
						contentContext.ColorSpaceStroking = PdfName.DeviceGray;
						contentContext.ColorStroking = oper.GetNumberOperands();
						break;

					// rg
					case "rg":
						contentContext.ColorSpaceNonStroking = PdfName.DeviceRGB;
						contentContext.ColorNonStroking = oper.GetNumberOperands();
						break;

					// RG
					case "RG":
						contentContext.ColorSpaceStroking = PdfName.DeviceRGB;
						contentContext.ColorStroking = oper.GetNumberOperands();
						break;

					// k
					case "k":
						contentContext.ColorSpaceNonStroking = PdfName.DeviceCMYK;
						contentContext.ColorNonStroking = oper.GetNumberOperands();
						break;

					// K
					case "K":
						contentContext.ColorSpaceStroking = PdfName.DeviceCMYK;
						contentContext.ColorStroking = oper.GetNumberOperands();
						break;

					// ri
					case "ri":
						contentContext.RenderingIntent = oper.GetStringOperand(0);
						break;

					// i
					case "i":
						contentContext.Flatness = oper.GetNumberOperand(0);
						break;

					// q
					case "q":
						// q and Q save and restore the state held by the context and must come in
						// matching pairs.
						contentContext.PushState();
						break;

					// Q
					case "Q":
						contentContext.PopState();
						break;

					// cm
					case "cm":
						// cm prepends its matrix to the current transform, so the new matrix works
						// inside the coordinate space already set up.
						contentContext.Transform = contentContext.Transform.Prepend(new Matrix(oper.GetNumberOperand(0), oper.GetNumberOperand(1), oper.GetNumberOperand(2),
							oper.GetNumberOperand(3), oper.GetNumberOperand(4), oper.GetNumberOperand(5)));

						break;

					// w
					case "w":
						contentContext.LineWidth = oper.GetNumberOperand(0);
						break;

					// J
					case "J":
						contentContext.LineCap = oper.GetIntegerOperand(0);
						break;

					// j
					case "j":
						contentContext.LineJoin = oper.GetIntegerOperand(0);
						break;

					// M
					case "M":
						contentContext.MiterLimit = oper.GetNumberOperand(0);
						break;

					// d
					case "d":
						contentContext.DashArray = oper.GetNumberArrayOperand(0);
						contentContext.DashPhase = oper.GetNumberOperand(1);
						break;

					// gs
					case "gs":
						// gs passes the named graphics-state parameter resource to
						// UpdateDrawingState, which applies its entries to the context.
						contentContext.UpdateDrawingState(oper.GetStringOperand(0));
						break;

					// Do
					case "Do":
						// When GetImage returns null, Do adds nothing.
						Image image = contentContext.GetImage(oper.GetStringOperand(0));

						if (image != null)
							groupDrawing.Drawings.Add(new ImageDrawing(image, contentContext.GetState()));

						break;

					// BMC
					case "BMC":
						// BMC opens a marked group with no id; the recursive call fills it up to
						// the matching EMC, and the filled group is then added here, which keeps
						// the nesting of the stream.
						string markedContentGroup1 = (string) oper.Operands[0];
						MarkedDrawing markedGroup1 = new MarkedDrawing(markedContentGroup1, null);

						groupDrawing.Drawings.Add(ReadOperators(markedGroup1, operatorEnumerator, "EMC", contentContext, isInTextObject));
						break;

					// BDC
					case "BDC":
						string markedContentGroup2 = (string) oper.Operands[0];
						// The second operand of BDC is handed to GetMarkedProperties to obtain a
						// Dictionary.
						Dictionary dictionary = contentContext.GetMarkedProperties(oper.Operands[1]);

						// An integer IL_ID gives the group an id and registers it through
						// AddMarkedGroup; if the entry is missing or is not an int,
						// GetIntegerOrNull yields null and the group is still nested but not
						// registered.
						int? markedId = dictionary.GetIntegerOrNull("IL_ID");

						MarkedDrawing markedGroup2 = new MarkedDrawing(markedContentGroup2, markedId);

						if (markedId is int)
						{
							contentContext.AddMarkedGroup((int) markedId, markedGroup2);
						}

						groupDrawing.Drawings.Add(ReadOperators(markedGroup2, operatorEnumerator, "EMC", contentContext, isInTextObject));
						break;

					// EMC
					case "EMC":
						// EMC hands the group back to the BMC or BDC case that opened it, and that
						// case carries on with the next operator.
						return groupDrawing;
				}
			}

			return groupDrawing;
		}

		/// <summary>
		/// Adds path construction operators to path until a painting operator ends it, setting the
		/// fill and stroke flags that the painting operator implies. Any other operator in between
		/// is passed over, and if the enumerator runs out first, no paint flag is set here.
		/// </summary>
		static void ReadBlockOperators(Path path, IEnumerator<Operator> operatorEnumerator)
		{
			while (operatorEnumerator.MoveNext())
			{
				Operator oper = operatorEnumerator.Current;
				string name = oper.Name;

				switch (name)
				{
					// h
					case "h":
						path.CloseFigure();
						break;

					// f
					case "f":
					// f and F are the same fill with the nonzero winding rule.
					case "F":
						path.IsFilled = true;
						path.IsNonZeroFillRule = true;
						return;

					// f*
					case "f*":
						// The starred forms, which select even-odd filling in PDF, leave
						// IsNonZeroFillRule unset.
						path.IsFilled = true;
						return;

					// B
					case "B":
						path.IsFilled = true;
						path.IsNonZeroFillRule = true;
						path.IsStroked = true;
						return;

					// B*
					case "B*":
						path.IsFilled = true;
						path.IsStroked = true;
						return;

					// b
					case "b":
						// b and b* close the current figure before they fill and stroke, as if h
						// came first.
						path.CloseFigure();
						path.IsFilled = true;
						path.IsNonZeroFillRule = true;
						path.IsStroked = true;
						return;

					// b*
					case "b*":
						path.CloseFigure();
						path.IsFilled = true;
						path.IsStroked = true;
						return;

					// S
					case "S":
						path.IsStroked = true;
						return;

					// s
					case "s":
						// s closes the figure and then strokes it.
						path.CloseFigure();
						path.IsStroked = true;
						return;

					// n
					case "n":
						// n ends the path without setting any paint flag.
						return;

					// m
					case "m":
						// Inside a path, m starts another figure in the same Path, so all of its
						// subpaths share one fill and stroke.
						path.BeginFigure(new External.Fixed.Point(oper.GetNumberOperand(0),
							oper.GetNumberOperand(1)));
						break;

					// l
					case "l":
						path.AppendLine(new External.Fixed.Point(oper.GetNumberOperand(0),
							oper.GetNumberOperand(1)));
						break;

					// c
					case "c":
						path.AppendBezier(new External.Fixed.Point(oper.GetNumberOperand(0), oper.GetNumberOperand(1)),
							new External.Fixed.Point(oper.GetNumberOperand(2), oper.GetNumberOperand(3)),
							new External.Fixed.Point(oper.GetNumberOperand(4), oper.GetNumberOperand(5)));

						break;

					// v
					case "v":
						// v passes null for the first control point, which in PDF is the current
						// point.
						path.AppendBezier(null, new External.Fixed.Point(oper.GetNumberOperand(0),
							oper.GetNumberOperand(1)), new External.Fixed.Point(oper.GetNumberOperand(2), oper.GetNumberOperand(3)));

						break;

					// y
					case "y":
						// y passes null for the second control point, which in PDF is the end
						// point.
						path.AppendBezier(new External.Fixed.Point(oper.GetNumberOperand(0), oper.GetNumberOperand(1)),
							null, new External.Fixed.Point(oper.GetNumberOperand(2), oper.GetNumberOperand(3)));

						break;

					// re
					case "re":
						// An re inside a path appends a rectangle to the existing Path instead of
						// starting a new one.
						path.AppendRectangle(new External.Fixed.Point(oper.GetNumberOperand(0), oper.GetNumberOperand(1)),
							oper.GetNumberOperand(2), oper.GetNumberOperand(3));

						break;
				}
			}
		}
	}
}
