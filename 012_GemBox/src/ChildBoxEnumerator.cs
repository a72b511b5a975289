/*
 * Enumerates only the direct children of the container's current level, by reading levels through
 * afff(). childLevel is one below the starting level. MoveNext advances with affl(): deeper
 * entries are skipped, an entry at childLevel is yielded when affg() holds, and climbing above it
 * calls affm() and ends. Dispose drains the rest in the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal struct ChildBoxEnumerator : IEnumerator<BoxItem>
{
    private readonly BoxContainer container;
    private readonly int childLevel;

    internal ChildBoxEnumerator(BoxContainer container)
    {
        this.container = container;
        this.childLevel = this.container.afff() + 1;
    }

    /// <summary>
    /// Wraps the container's present position in a new BoxItem on each read.
    /// </summary>
    public BoxItem Current => new BoxItem(this.container);

    private int GetRelativeLevel() => this.container.afff() - this.childLevel;

    public bool MoveNext()
    {
        while (this.container.affl()) {
            int x = this.GetRelativeLevel();
            if (x == 0) {
                if (this.container.affg()) {
                    return true;
                }
                continue;
            }
            if (x < 0) {
                this.container.affm();
                return false;
            }
        }
        return false;
    }

    public void Dispose()
    {
        while (this.container.affl()) {
            if (this.GetRelativeLevel() < 0) {
                this.container.affm();
                return;
            }
        }
    }

    /// <summary>
    /// Throws NotSupportedException; the walk is forward-only.
    /// </summary>
    public void Reset() { throw new NotSupportedException(); }

    object IEnumerator.Current => this.Current;
}
