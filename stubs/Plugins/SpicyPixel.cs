// Stand-in for the concurrency plug-in: a behaviour base class and one shared task factory that runs tasks at once on the caller's thread.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace SpicyPixel.Threading
{
    public class ConcurrentBehaviour : MonoBehaviour
    {
    }
}

namespace SpicyPixel.Threading.Tasks
{
    public static class UnityTaskFactory
    {
        public static TaskFactory Default { get; } = new TaskFactory(new InlineScheduler());

        class InlineScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) { TryExecuteTask(task); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { return new Task[0]; }
        }
    }
}
