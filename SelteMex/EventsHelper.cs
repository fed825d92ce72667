using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SelteMex
{
    /// <summary>
    /// Defensive mechanism that shim delegate invocation into a wrapper
    /// that catches and swallows target exceptions.
    /// </summary>
    /// 
    /// <code>
    /// Example:
    /// 
    /// MyEvent += delegate (object sender, EventArgs e)
    /// {
    ///    throw new Exception("Boom!");
    /// }
    ///
    /// OnMyEvent(sender, e)
    /// {
    ///    EventsHelper.FireAndForget(MyEvent, sender, e);
    /// }
    /// 
    /// OnMyEvent will complete without being affected by the exception thrown
    /// from the event listener.
    /// </code>
    public class EventsHelper
    {
        // Holds the delegate to target info
        private class TargetInfo
        {
            internal readonly System.Delegate Target;
            internal readonly object[] Args;

            internal TargetInfo(System.Delegate d, object[] args)
            {
                Target = d;
                Args = args;
            }
        }

        // shim delegate called by the thread pool
        static WaitCallback dynamicInvokeShim = new WaitCallback(DynamicInvokeShim);

        /// <summary>
        /// Invoke an event/delegate wrapped so that all exceptions thrown from the
        /// listener is not bubbled up.
        /// </summary>
        /// <param name="d">The delegate to invoke</param>
        /// <param name="args">List of args to pass to the delegate</param>
        public static void FireAndForget(Delegate d, params object[] args)
        {
            if (d == null)
                return;

            // Each listener is queued as its own work item, so one throwing listener cannot stop
            // the others. They run on pool threads in no fixed order, and this method returns
            // before any of them runs.
            Delegate[] targets = d.GetInvocationList();

            foreach (Delegate target in targets)
            {
                // The same args array is handed to every listener.
                ThreadPool.QueueUserWorkItem(dynamicInvokeShim, new TargetInfo(target,args));
            }
        }

        /// <summary>
        /// Marshal a delegate across to the thread that created the Form and called Invoke.
        /// </summary>
        /// <param name="form">Form to dispatch call</param>
        /// <param name="d">The delegate to invoke</param>
        /// <param name="args">List of args to pass to the delegate</param>
        public static void Invoke(Form form, Delegate d, params object [] args)
        {
            // Does nothing if the form's handle isn't created yet. Otherwise it blocks until the
            // form's thread has run the delegate.
            if (form != null && form.IsHandleCreated && d != null)
                form.Invoke(d, args);
        }

        private static void DynamicInvokeShim(Object o)
        {
            try
            {
                TargetInfo ti = (TargetInfo)o;
                // Only TargetInvocationException, which wraps what the listener throws, is
                // swallowed. Exceptions raised by DynamicInvoke itself, such as an argument
                // mismatch, still escape.
                ti.Target.DynamicInvoke(ti.Args);
            }
            catch (TargetInvocationException) { }
        }
    }
}
