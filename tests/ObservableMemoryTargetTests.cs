/*
 * Checks that the ObservableMemory target renders each event on the logging thread but adds it to
 * Logs only when the test thread's dispatcher runs, trimmed to the capacity.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using NLog;
using NLog.Config;
using Xunit;

namespace NLogExtend.Tests
{
    public class ObservableMemoryTargetTests
    {
        // Capacity 0 keeps every message (Capture); capacity 3 keeps the newest three (Bound).
        [Theory]
        [InlineData(0, "w:a w:b w:c w:d")]
        [InlineData(3, "w:b w:c w:d")]
        public void AddsRenderedMessagesOnTheCreatingDispatcher(int capacity, string expected)
        {
            // The layout prefixes each message with the logging thread's name, so "w:" shows
            // rendering happened on the worker thread.
            LogManager.Configuration = XmlLoggingConfiguration.CreateFromXmlString(
                "<nlog><targets><target name='memory' type='ObservableMemory' layout='${threadname}:${message}' capacity='"
                + capacity + "'/></targets><rules><logger name='*' writeTo='memory'/></rules></nlog>");
            var logs = LogManager.Configuration.FindTargetByName<ObservableMemoryTarget>("memory").Logs;

            var thread = new Thread(() =>
            {
                foreach (var message in "a b c d".Split(' '))
                {
                    LogManager.GetLogger("test").Info(message);
                }
            }) { Name = "w" };
            // Joining the worker means every write has been issued before the assertions run.
            thread.Start();
            thread.Join();
            // Nothing is added until this thread's dispatcher runs.
            Assert.Empty(logs);

            // Runs the additions queued before this Background-priority stop.
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
            // PushFrame blocks and processes queued work until the Background callback clears
            // Continue.
            Dispatcher.PushFrame(frame);
            // With capacity 3, writing a to d drops a, leaving "w:b w:c w:d".
            Assert.Equal(expected, string.Join(" ", logs));
        }
    }
}
