/*
 * Collects actions and later runs all queued ones in parallel, blocking until they finish.
 */
using Contracts.Data;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Contracts
{
    public class ThreadedRequestQueue
    {
        private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();

        public void RunAllRequests(ILogger logger)
        {
            var tasks = new List<Task>();
            Action action;
            // Drains everything queued, including actions added while draining, and starts each on
            // its own task.
            while (_queue.TryDequeue(out action))
            {
	            var final_action = action; //Capture it

				tasks.Add(Task.Factory.StartNew(() =>
	            {
		            try
		            {
						final_action();
					}
		            catch (Exception e)
		            {
						logger.LogMessage("Error while running a task: "+e.Message, LogLevel.Error);
					}
	            }));
            }
            Task.WaitAll(tasks.ToArray());
        }

        public void Enqueue(Action request_action)
        {
            _queue.Enqueue(request_action);
        }
    }

}
