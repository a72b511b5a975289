/*
 * Wraps an IGraphicsState as plain getter and setter pairs that hand values to the wrapped state,
 * with some setters checking ranges before anything is stored. Object setters first pass the value
 * through PdfContentExtensions.ResolveForContext with the wrapped state. The static
 * SetContentOwner picks a style for a target state from a source state, treating a source from
 * another document differently from one in the same document.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal sealed class PdfGraphicsState {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly IGraphicsState state;

            internal PdfGraphicsState(IGraphicsState graphicsState) {
                state = graphicsState;
            }

            public bool IsEnabled() {
                return state.__ncd79fcd95f11259f3ef58837();
            }

            public void SetEnabled(bool value) {
                state.__nebd54b4f1172f6822b06afae(value);
            }

            public bool IsFilled() {
                return state.__n81eb217802fea10c4cc4ae99();
            }

            public void SetFilled(bool value) {
                state.__n35874ecc05f7ce9f4f7aebfc(value);
            }

            public int GetMode() {
                return state.__n8367cf27c72a1c9135531285();
            }

            /// <summary>
            /// Only 0 and 1 are accepted; anything else throws before the state is touched.
            /// </summary>
            public void SetMode(int value) {
                IGraphicsState target = state;
                if (value != 0 && value != 1) throw new ArgumentException(FormatHelpers.FormatList(new object[] { 0, 1 }), ResourceStrings.ResolveString(1898141145));
                target.__n858bc552306a96eed9b1f40e(value);
            }

            public PdfBasicObject GetFirstObject() {
                return state.__nc3449f2bcc67531d78081c7f();
            }

            /// <summary>
            /// The object is resolved against this state's context before it is stored, instead of
            /// being stored as given.
            /// </summary>
            public void SetFirstObject(PdfBasicObject value) {
                state.__n721bae607540fe19eca5c18b(PdfContentExtensions.ResolveForContext(value, state));
            }

            public PdfBasicObject GetSecondObject() {
                return state.__n7945affc5e64bc3a933bbcd1();
            }

            public void SetSecondObject(PdfBasicObject value) {
                state.__n3a52502370cd1bf5d53f3bdd(PdfContentExtensions.ResolveForContext(value, state));
            }

            public PdfBasicObject GetThirdObject() {
                return state.__n3f7d94b7f74c6035579c3800();
            }

            public void SetThirdObject(PdfBasicObject value) {
                state.__nc84c0b0f7f25a0642553f64f(PdfContentExtensions.ResolveForContext(value, state));
            }

            public PdfBasicObject GetFourthObject() {
                return state.__n205d390ac7215ba2c8726147();
            }

            public void SetFourthObject(PdfBasicObject value) {
                state.__n68989934db160e7663d1a366(PdfContentExtensions.ResolveForContext(value, state));
            }

            public PdfPoint? GetPoint() {
                return state.__ncf89ab3c646460b1ed831967();
            }

            /// <summary>
            /// A null point is rejected even though the parameter type is nullable.
            /// </summary>
            public void SetPoint([DisallowNull] PdfPoint? value) {
                IGraphicsState target = state;
                if (value == null) throw new ArgumentNullException(ResourceStrings.ResolveString(1898141132));
                target.__n53b90d4994574e9bd05f9b39(value);
            }

            public double GetWidth() {
                return state.__n4b8fec9ec84a0e02ebf66fd8();
            }

            public void SetWidth(double value) {
                IGraphicsState target = state;
                // The botd result must be greater than 0, so 0 and negative widths throw. The
                // negated test also rejects any value for which the comparison is false.
                if (!(PdfNumber.botd(value) > 0)) throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898141127), value, ResourceStrings.ResolveString(1898141178));
                target.__n378e68ab221d469ca90da64f(value);
            }

            public double GetOpacity() {
                return state.__n981685269bea711bd27506de();
            }

            public void SetOpacity(double value) {
                IGraphicsState target = state;
                // The botd result must be at least 0 and the value itself at most 1; 0.5 passes
                // and 1.2 throws.
                if (!(PdfNumber.botd(value) >= 0 && value <= 1)) throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898138120), value, FormatHelpers.FormatPairValues(0, 1));
                target.__n85f88d00abe40728f535d59d(value);
            }

            /// <summary>
            /// A null source gives BorderStyle.yzg, and a source in the same document goes through
            /// GraphicsStateExtensions.ResolveRenderingState. For a source from another document,
            /// the style comes from a chain of calls that also takes document.bpbr(sourceDocument).
            /// </summary>
            internal static void SetContentOwner(IGraphicsState target, IGraphicsState source) {
                BorderStyle style;
                if (source != null) {
                    var document = target.__ne2956424da387b4027480213();
                    var sourceDocument = source.__ne2956424da387b4027480213();
                    if (document != sourceDocument) {
                        style = source.__n67d2551af3d1e1f1c4023515().bdle().__n894678b78fea103dbd1a9e73(document.bpbr(sourceDocument));
                    } else {
                        style = GraphicsStateExtensions.ResolveRenderingState(source);
                    }
                } else {
                    style = BorderStyle.yzg;
                }
                target.__nad74be3b33922dd42bad2b7e(style);
            }

            /// <summary>
            /// Unwraps the wrapper, so a null wrapper and a wrapper around a null state both reach
            /// the null-source branch.
            /// </summary>
            internal static void SetContentOwner(IGraphicsState target, PdfGraphicsState source) {
                SetContentOwner(target, source?.state);
            }
        }
