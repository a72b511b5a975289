/*
 * Nests inside ListStyle a key that pairs a style with a list level index, together with helper
 * classes. Each generic accessor keeps one shared instance per type argument, created in its
 * static constructor. Its single method forwards to the ListRenderContext it is given and returns
 * that context's paragraph or character properties for the list level. The type argument plays no
 * part in the lookup.
 */
namespace GemBox.Document
{
    public sealed partial class ListStyle : Style, IListStyleOwner
    {
        internal sealed class ListStyleKey
        {
            private readonly ListStyle style;
            private readonly int level;

            /// <summary>
            /// Stores the style and level as given; nothing here checks that style is non-null or
            /// that level lies in any range.
            /// </summary>
            public ListStyleKey(ListStyle style, int level)
            {
                this.style = style;
                this.level = level;
            }

            [System.Serializable]
            internal sealed class DefaultKeyHolder
            {
                /// <summary>
                /// Assigned once by the static constructor, which runs before the field is first
                /// read.
                /// </summary>
                public static readonly DefaultKeyHolder DefaultInstance;

                static DefaultKeyHolder()
                {
                    DefaultInstance = new DefaultKeyHolder();
                }

                public DefaultKeyHolder()
                {
                }
            }

            [System.Serializable]
            internal sealed class ListLevelPropertiesAccessor<T>
            {
                /// <summary>
                /// Each closed type, such as ListLevelPropertiesAccessor&lt;int&gt;, has its own
                /// static field, so there is one Instance per type argument.
                /// </summary>
                public static readonly ListLevelPropertiesAccessor<T> Instance;

                static ListLevelPropertiesAccessor()
                {
                    Instance = new ListLevelPropertiesAccessor<T>();
                }

                public ListLevelPropertiesAccessor()
                {
                }

                internal ListLevelParagraphProperties GetLevelProperties(ListRenderContext context)
                {
                    // Returns whatever the context supplies; a null context throws
                    // NullReferenceException here.
                    return context.GetListLevelParagraphProperties();
                }
            }

            [System.Serializable]
            internal sealed class ListLevelCharacterAccessor<T>
            {
                public static readonly ListLevelCharacterAccessor<T> Instance;

                static ListLevelCharacterAccessor()
                {
                    Instance = new ListLevelCharacterAccessor<T>();
                }

                public ListLevelCharacterAccessor()
                {
                }

                internal ListLevelCharacterProperties GetLevelCharacterProperties(ListRenderContext context)
                {
                    // Same pattern as the paragraph accessor, but asks the context for character
                    // properties instead.
                    return context.GetListLevelCharacterProperties();
                }
            }

            internal sealed class ListStyleKeyComparer
            {
                public ListStyleKeyComparer()
                {
                }
            }

            internal sealed class ListStyleKeyCache
            {
                public ListStyleKeyCache()
                {
                }
            }

            internal sealed class ListStyleKeyEmpty
            {
                public ListStyleKeyEmpty()
                {
                }
            }
        }
    }
}
