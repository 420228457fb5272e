using System;
using System.Collections.Generic;

namespace DrataVik.StarterPack.Net {
    /// <summary>
    /// Runs tasks one after another: StartTask runs the start task and the first task; each
    /// NextTask runs the next one; after the last, the end task runs once.
    /// </summary>
    public class SequentialWorker {
        private readonly Queue<Action> tasks = new Queue<Action>();
        private Action startTask;
        private Action endTask;
        private bool running;

        public void SetStartEndTask(Action startTask, Action endTask) {
            this.startTask = startTask;
            this.endTask = endTask;
        }

        public void AddTask(Action task) {
            tasks.Enqueue(task);
        }

        public void StartTask() {
            running = true;
            if (startTask != null) {
                startTask();
            }
            NextTask();
        }

        public void NextTask() {
            if (!running) {
                return;
            }
            if (tasks.Count > 0) {
                tasks.Dequeue()();
                return;
            }
            running = false;
            if (endTask != null) {
                endTask();
            }
        }
    }
}
