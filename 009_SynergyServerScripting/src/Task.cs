/*
 * Abstract base for a task that runs either on a schedule or only when called directly. Create
 * sets the schedule. ShouldRun decides from the running flag, the manual flag and the last run
 * time whether a run is due. Run stores the start time in ScriptedTask, logs, calls the subclass's
 * PerformTask and clears the running flag. Subclasses supply the name, description, configurable
 * inputs, entities to lock and the work itself.
 */
using Contracts.Databases;
using Contracts.Responses;
using Contracts.ServiceContracts;
using Contracts.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contracts;

namespace SynergyServerScripting
{
    public abstract class Task
    {
        /// <summary>
        /// A MinValue _last_run means the task has never run, and ShouldRun then compares the
        /// current time against _schedule_start instead.
        /// </summary>
        DateTime _schedule_start = DateTime.MinValue;
        TimeSpan _repeat;
        DateTime _last_run = DateTime.MinValue;
        Guid _task_guid = Guid.Empty;

        bool _is_manual = false;
        bool _is_running = false;

        public Task(Guid task_guid)
        {
            this._task_guid = task_guid;
        }

        public bool IsRunning
        {
            get { return _is_running; }
        }

        /// <summary>
        /// Only ever sets _is_manual to false, never true. If start_time or repeat is MinValue, the
        /// flag keeps its earlier value.
        /// </summary>
        public void Create(DateTime start_time, TimeSpan repeat, DateTime last_run)
        {
            _last_run = last_run;
            _repeat = repeat;
            _schedule_start = start_time;

            if (start_time != DateTime.MinValue && repeat != TimeSpan.MinValue)
            {
                _is_manual = false;
            }
        }

        /// <summary>
        /// Marks the task manual and resets the schedule to MinValue, so ShouldRun returns true
        /// only for calls made with from_schedule false.
        /// </summary>
        public void Create(DateTime last_run)
        {
            _is_manual = true;
            _last_run = last_run;
            _schedule_start = DateTime.MinValue;
            _repeat = TimeSpan.MinValue;
        }

        public virtual IEnumerable<ScriptInput> GetConfigurableInputs()
        {
            return new List<ScriptInput>();
        }

        public abstract string GetName();
        public abstract string GetDescription();
        protected abstract OperationResponse PerformTask(EntityID user_id, Dictionary<string, ScriptInput> inputs, IDatabase db);

        public abstract void GetEntitiesToLock(IEntityLocks locks, IDatabase db);

        public Guid GetGuid()
        {
            return _task_guid;
        }

        public DateTime GetLastRunTime()
        {
            return _last_run;
        }

        /// <summary>
        /// Example: a last run at 10:00 UTC with a one-hour repeat gives false at exactly 11:00,
        /// because the test is strictly greater, and true at 11:01. A task that has never run waits
        /// only for _schedule_start to pass. A running task always gives false.
        /// </summary>
        public bool ShouldRun(bool from_schedule)
        {
            if (_is_running)
            {
                return false;
            }

            if (_is_manual)
            {
                // 'from_schedule' == false meaning the task was called directly, such as through a workflow.
                return !from_schedule;
            }

            if (_last_run == DateTime.MinValue)
            {
                return DateTime.UtcNow > _schedule_start;
            }
            else
            {
                return (DateTime.UtcNow - _last_run > _repeat);
            }
        }

        public DateTime GetStartTime()
        {
            return _schedule_start;
        }

        public TimeSpan GetRepeatTime()
        {
            return _repeat;
        }

        public void Log(string message, ServerTaskLogLevel message_level)
        {
            Entities.Task.LogTaskMessage(GetGuid(), message, message_level);
        }

        public OperationResponse Run(EntityID user_id, IEnumerable<ScriptInput> inputs, IDatabase db)
        {
            try
            {
                _is_running = true;

                Dictionary<string, ScriptInput> inputs_dict = new Dictionary<string, ScriptInput>();

                // If two inputs share a name, the later one replaces the earlier, so the last
                // value wins.
                foreach (ScriptInput input in inputs)
                {
                    inputs_dict[input.name] = input;
                }

                // Deleting before inserting leaves one ScriptedTask row for this TaskID, holding
                // the newest start time.
                string sql = "DELETE FROM ScriptedTask WHERE TaskID = ?";
                IDBCommand setup_run = db.CreateCommand(sql);
                setup_run.AddParameter("?", _task_guid);
                setup_run.ExecuteNonQuery();

                // The time is taken before PerformTask, so it records when the run started and is
                // kept even if the task fails or throws.
                _last_run = DateTime.UtcNow;

                sql = "INSERT INTO ScriptedTask (TaskID, LastRun) VALUES (?, ?)";
                setup_run = db.CreateCommand(sql);
                setup_run.AddParameter("?", _task_guid);
                setup_run.AddParameter("?", _last_run);
                setup_run.ExecuteNonQuery();

                Log("Starting task " + GetName(), ServerTaskLogLevel.Debug);

                OperationResponse response = PerformTask(user_id, inputs_dict, db);

                // A failed response is logged as an error and still returned. Only a thrown
                // exception takes the catch path.
                if (!response.Ok)
                {
                    Log(response.Message, ServerTaskLogLevel.Error);
                }
                else
                {
                    Log("Task finished", ServerTaskLogLevel.Debug);
                }

                return response;
            }
            catch(Exception e)
            {
                // The exception is logged, then replaced by a new one that carries only the
                // original message.
                Log("Error running task! Error :- " + e.Message, ServerTaskLogLevel.Error);
                throw new Exception("Unable to run task! Error :- " + e.Message);
            }
            finally
            {
                // Runs on success and failure alike, so a failed run does not leave ShouldRun
                // refusing every later call.
                _is_running = false;
            }
        }
    }
}
