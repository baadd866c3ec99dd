/*
 * Renders each log event with the target's layout and appends the text to an observable string
 * list. The list is changed on the dispatcher of the thread that built the target. When a positive
 * capacity is exceeded, the oldest entries are dropped.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using NLog;
using NLog.Targets;
 
namespace NLogExtend
{
    [Target("ObservableMemory")]
    public class ObservableMemoryTarget : TargetWithLayout
    {
        private Dispatcher dispatcher;
 
        public ObservableMemoryTarget()
        {
            this.dispatcher = Dispatcher.CurrentDispatcher;
            // Trimming runs only when Capacity > 0, so -1 or 0 keeps every message.
            this.Capacity = -1;
            this.Logs = new ObservableCollection<string>();
        }
 
        public IList<string> Logs { get; private set; }
 
        public int Capacity { get; set; }
 
        protected override void Write(LogEventInfo logEvent)
        {
            // Rendering runs on the logging thread for its thread values; list changes run later on
            // the dispatcher, keeping them off logging threads.
            var message = Layout.Render(logEvent);
            dispatcher.BeginInvoke(
                DispatcherPriority.Normal,
                new System.Action(() =>
                {
                    this.Logs.Add(message);
 
                    if (this.Capacity > 0 && this.Logs.Count > this.Capacity)
                    {
                        // Only one entry is dropped per add. With Capacity 3, the fourth message
                        // makes Count 4 and removes the first. After Capacity is lowered, the list
                        // shrinks by one per new message.
                        this.Logs.RemoveAt(0);
                    }
                }));
        }
    }
}
