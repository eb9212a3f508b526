using System;
using System.Collections.Generic;

namespace CoreFramework
{
    /// <summary>
    /// Runs tasks handed over from other threads, such as SDK callbacks, on the main thread at the
    /// next service update.
    /// </summary>
    public sealed class TaskSchedulerService : Service
    {
        private readonly object m_lock = new object();
        private List<Action> m_tasks = new List<Action>();

        public void ScheduleMainThreadTask(Action task)
        {
            lock (m_lock)
            {
                m_tasks.Add(task);
            }
        }

        public override void ServiceUpdate()
        {
            List<Action> tasks;
            lock (m_lock)
            {
                if (m_tasks.Count == 0)
                {
                    return;
                }

                tasks = m_tasks;
                m_tasks = new List<Action>();
            }

            foreach (Action task in tasks)
            {
                task.SafeInvoke();
            }
        }
    }
}
