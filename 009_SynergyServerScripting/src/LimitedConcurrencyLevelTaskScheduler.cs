using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SynergyServerScripting
{
    /// <summary>
    /// A task scheduler that runs its queued tasks on the thread pool with at most the given number
    /// of them running at once.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        [ThreadStatic]
        private static bool _current_thread_is_processing_items;

        private readonly LinkedList<System.Threading.Tasks.Task> _tasks = new LinkedList<System.Threading.Tasks.Task>();
        private readonly int _max_degree_of_parallelism;
        private int _delegates_queued_or_running = 0;

        public LimitedConcurrencyLevelTaskScheduler(int max_degree_of_parallelism)
        {
            if (max_degree_of_parallelism < 1) throw new ArgumentOutOfRangeException("max_degree_of_parallelism");
            _max_degree_of_parallelism = max_degree_of_parallelism;
        }

        public sealed override int MaximumConcurrencyLevel
        {
            get { return _max_degree_of_parallelism; }
        }

        protected sealed override void QueueTask(System.Threading.Tasks.Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                if (_delegates_queued_or_running < _max_degree_of_parallelism)
                {
                    ++_delegates_queued_or_running;
                    NotifyThreadPoolOfPendingWork();
                }
            }
        }

        private void NotifyThreadPoolOfPendingWork()
        {
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
            {
                _current_thread_is_processing_items = true;
                try
                {
                    while (true)
                    {
                        System.Threading.Tasks.Task item;
                        lock (_tasks)
                        {
                            if (_tasks.Count == 0)
                            {
                                --_delegates_queued_or_running;
                                break;
                            }
                            item = _tasks.First.Value;
                            _tasks.RemoveFirst();
                        }
                        TryExecuteTask(item);
                    }
                }
                finally
                {
                    _current_thread_is_processing_items = false;
                }
            }, null);
        }

        protected sealed override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool task_was_previously_queued)
        {
            if (!_current_thread_is_processing_items) return false;
            if (task_was_previously_queued && !TryDequeue(task)) return false;
            return TryExecuteTask(task);
        }

        protected sealed override bool TryDequeue(System.Threading.Tasks.Task task)
        {
            lock (_tasks) return _tasks.Remove(task);
        }

        protected sealed override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks()
        {
            bool lock_taken = false;
            try
            {
                Monitor.TryEnter(_tasks, ref lock_taken);
                if (lock_taken) return _tasks.ToArray();
                else throw new NotSupportedException();
            }
            finally
            {
                if (lock_taken) Monitor.Exit(_tasks);
            }
        }
    }
}
