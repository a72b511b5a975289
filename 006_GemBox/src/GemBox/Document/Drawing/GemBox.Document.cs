/*
 * Defines a drawing element that is kept as-is rather than interpreted, along with nested helpers
 * for a list style's level scope. The element copies its single stored value into a new instance
 * when cloned for a document, and it passes itself to a visitor through double dispatch. The level
 * scope records a list style and a level index. Its serializable nested classes each create one
 * shared instance in a static constructor, and the selectors forward to a member of the source
 * they are given.
 */
namespace GemBox.Document.Drawing
{
    // Represents a raw drawing element which isn't interpreted by GemBox.Document.
    public class PreservedDrawingElement : DrawingElement
    {
        #region Constructors

        /// <summary>
        /// Internal, so only code in this assembly creates these elements; the base constructor
        /// binds the element to the given document.
        /// </summary>
        internal PreservedDrawingElement(DocumentModel document) : base(document)
        {
        }
        #endregion

        public override ElementType ElementType
        {
            get { return GemBox.Document.ElementType.PreservedDrawingElement; }
        }

        /// <summary>
        /// Creates a new element for the target document and copies this element's abay() value
        /// into it through the abay(...) overload before returning it.
        /// </summary>
        internal override Element __na894fea5bc0df7d475daab80(DocumentModel document)
        {
            PreservedDrawingElement clone = new PreservedDrawingElement(document);
            clone.abay(abay());
            return clone;
        }

        /// <summary>
        /// Passes itself to the visitor's matching overload, so the visitor, not this class,
        /// decides how the element is handled.
        /// </summary>
        internal override void __na894fea5bc0df7d475daab80(rz visitor)
        {
            visitor.__nfdc7c3179519f87a468cbd03(this);
        }
    }
}
namespace GemBox.Document
{
    public sealed partial class ListStyle : Style, cvv
    {
        #region Nested types

        // Carries the level index of the list style.
        internal sealed partial class LevelScope
        {
            #region Constructors

            /// <summary>
            /// Stores both values as given, with no range check on the level.
            /// </summary>
            public LevelScope(ListStyle listStyle, int level)
            {
                this.absy = listStyle;
                this.absz = level;
            }
            #endregion

            [System.Serializable]
            internal sealed partial class SharedState
            {
                /// <summary>
                /// Runs once, before the type is first used, so abta holds an instance from then
                /// on.
                /// </summary>
                static SharedState()
                {
                    abta = new SharedState();
                }

                public SharedState()
                {
                }
            }

            [System.Serializable]
            internal sealed partial class FormatSelector<T0>
            {
                /// <summary>
                /// Each closed type for T0 runs this separately and keeps its own abth instance.
                /// </summary>
                static FormatSelector()
                {
                    abth = new FormatSelector<T0>();
                }

                public FormatSelector()
                {
                }

                /// <summary>
                /// Returns source.lbx() unchanged.
                /// </summary>
                internal csd Select(ake source)
                {
                    return source.lbx();
                }
            }

            [System.Serializable]
            internal sealed partial class PropertiesSelector<T0>
            {
                static PropertiesSelector()
                {
                    abtk = new PropertiesSelector<T0>();
                }

                public PropertiesSelector()
                {
                }

                /// <summary>
                /// Returns source.lby() unchanged.
                /// </summary>
                internal fk Select(ake source)
                {
                    return source.lby();
                }
            }

            internal sealed class FirstHelper
            {
                public FirstHelper()
                {
                }
            }

            internal sealed class SecondHelper
            {
                public SecondHelper()
                {
                }
            }

            internal sealed class ThirdHelper
            {
                public ThirdHelper()
                {
                }
            }
        }
        #endregion
    }
}
