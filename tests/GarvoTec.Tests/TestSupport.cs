/*
 * Support for tests that open Windows Forms. OnUiThread runs a test body on its own STA thread and
 * rethrows any failure on the caller. WaitFor pumps messages while polling a condition, and Find
 * looks up a control by name. Tests in the assembly run one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarvoTec.Tests
{
    static class TestSupport
    {
        /// <summary>
        /// Five levels up from the test output folder, then into the stubs tree.
        /// </summary>
        public static readonly string SampleFrames = Path.GetFullPath(Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "GarvoTecOpenNI", "frames"));

        //Runs body on a thread of its own, where forms get a message loop as under the programs' Main.
        public static void OnUiThread(Action body)
        {
            ExceptionDispatchInfo error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception e)
                {
                    // Captured so that the failure is rethrown on the test's thread with its
                    // original stack trace.
                    error = ExceptionDispatchInfo.Capture(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                error.Throw();
            }
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch clock = Stopwatch.StartNew();
            // Polls every 20 ms for up to 30 seconds, and DoEvents lets forms on this thread
            // process their messages in between.
            while (!condition() && clock.Elapsed.TotalSeconds < 30)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The condition is checked once more, so a timeout fails the test instead of returning
            // quietly.
            Assert.True(condition(), "timed out");
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too and takes the first match; with no match the index
            // throws.
            return (T)form.Controls.Find(name, true)[0];
        }
    }
}
