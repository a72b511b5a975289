/*
 * Lazily pairs each value of the enum type held by EnumHolder with an attribute found through
 * AttributeLookup by that value's name. The nested class is both the sequence and its own cursor:
 * an integer state field drives MoveNext, while the values array and index keep the position
 * between calls. Enum values are read on the first MoveNext, and each step performs one attribute
 * lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal static partial class EnumAttributeMaps {

    #region Methods

    private abstract partial class EnumHolder<T0> where T0 : struct {

        #region Methods

        internal sealed class EnumAttributeEnumerator<TAttribute> : IEnumerable<KeyValuePair<T0, TAttribute>>, IEnumerable, IEnumerator<KeyValuePair<T0, TAttribute>>, IEnumerator, IDisposable where TAttribute : Attribute {

            #region Fields

            /// <summary>
            /// Cursor state: 0 means not started, 1 means a pair was just yielded, -1 means running
            /// or finished; GetEnumerator also treats -2 as reusable by the creating thread.
            /// </summary>
            private int state;

            private KeyValuePair<T0, TAttribute> current;

            /// <summary>
            /// Lets GetEnumerator return this same instance only on the creating thread; other
            /// threads get a fresh cursor.
            /// </summary>
            private int creatorThreadId;

            private T0[] values;

            private int index;

            #endregion

            #region Constructors and Destructors

            [System.Diagnostics.DebuggerHidden]
            public EnumAttributeEnumerator(int s) {
                this.state = s;
                this.creatorThreadId = System.Environment.CurrentManagedThreadId;
            }

            #endregion

            #region Methods

            [System.Diagnostics.DebuggerHidden]
            void IDisposable.Dispose() {
            }

            /// <summary>
            /// Case 0 fetches the values and starts at index 0, and case 1 steps past the pair
            /// already yielded. With three values, three calls return true, the fourth nulls values
            /// and returns false, and state stays -1 so later calls also return false.
            /// </summary>
            bool System.Collections.IEnumerator.MoveNext() {
                switch (this.state) {
                case 0:
                    this.state = -1;
                    this.values = (T0[])System.Enum.GetValues(EnumHolder<T0>.enumType);
                    this.index = 0;
                    break;
                case 1:
                    this.state = -1;
                    this.index++;
                    break;
                default:
                    return false;
                }

                while (this.index < this.values.Length) {
                    var x = this.values[this.index];
                    // The lookup key is the member name Enum.GetName gives for the value.
                    this.current = new KeyValuePair<T0, TAttribute>(x, AttributeLookup.GetAttribute<TAttribute>(EnumHolder<T0>.enumType, Enum.GetName(EnumHolder<T0>.enumType, x)));
                    this.state = 1;
                    return true;
                }

                this.values = null;
                return false;
            }

            [System.Diagnostics.DebuggerHidden]
            IEnumerator<KeyValuePair<T0, TAttribute>> IEnumerable<KeyValuePair<T0, TAttribute>>.GetEnumerator() {
                EnumAttributeEnumerator<TAttribute> s;
                if (this.state == -2 && this.creatorThreadId == System.Environment.CurrentManagedThreadId) {
                    this.state = 0;
                    s = this;
                }
                else {
                    // A new cursor starts at state 0 and rereads the enum values on its own.
                    s = new EnumAttributeEnumerator<TAttribute>(0);
                }

                return s;
            }

            [System.Diagnostics.DebuggerHidden]
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return ((IEnumerable<KeyValuePair<T0, TAttribute>>)this).GetEnumerator();
            }

            #endregion

            #region Properties

            KeyValuePair<T0, TAttribute> IEnumerator<KeyValuePair<T0, TAttribute>>.Current {
                [System.Diagnostics.DebuggerHidden]
                get {
                    return this.current;
                }
            }

            [System.Diagnostics.DebuggerHidden]
            void System.Collections.IEnumerator.Reset() {
                // To restart, call GetEnumerator again instead.
                throw new NotSupportedException();
            }

            object System.Collections.IEnumerator.Current {
                [System.Diagnostics.DebuggerHidden]
                get {
                    return this.current;
                }
            }

            #endregion
        }

        #endregion
   }

   #endregion
}
