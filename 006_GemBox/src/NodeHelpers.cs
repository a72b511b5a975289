/// <summary>
/// Copy-on-write helpers for holders of FreezableNode values. When the held value IsCompleted, the
/// detach methods store a CloneUnfrozen copy in the holder and notify the holder's Owner, if any,
/// through OnValueReplaced. InvokeAndDetach runs the action on that copy before notifying. A value
/// that is not completed is used in place. CreateInitialized returns a new instance already marked
/// Complete.
/// </summary>
internal static class NodeHelpers
{
    public static void InvokeAndDetach<T>(IFormatHolder<T> holder, System.Action<T> action) where T : FreezableNode<T>
    {
        T value = holder.GetValue();
        if (value.IsCompleted())
        {
            holder.SetValue(value = value.CloneUnfrozen());
            action(value);
            if (holder.Owner != null)
            {
                holder.Owner.OnValueReplaced(holder);
            }
        }
        else
        {
            action(value);
        }
    }

    public static T ResolveAndDetach<T>(IFormatHolder<T> holder) where T : FreezableNode<T>
    {
        T value = holder.GetValue();
        if (value.IsCompleted())
        {
            holder.SetValue(value = value.CloneUnfrozen());
            if (holder.Owner != null)
            {
                holder.Owner.OnValueReplaced(holder);
            }
        }
        return value;
    }

    public static T CreateInitialized<T>() where T : FinishableBase, new()
    {
        T result = new T();
        result.Complete();
        return result;
    }
}
