using SBBaseClasses;
using System;
using System.Threading.Tasks;

namespace SBThreading
{
    /// <summary>
    /// The job runs as a Task, so Resume may be called only once; starting the same Task twice
    /// throws.
    /// </summary>
    public class TElThread
    {
        //	A class to implement a thread. Inherit from this class, implement the Execute method
        //	doing the thread's job, call the Resume method and the thread is ready to go.
        //	Call the Terminate method to ask the thread to stop.
        private bool FFreeOnTerminate;
        /// <summary>
        /// Volatile because the flags are written on one thread and read on another.
        /// </summary>
        private volatile bool FExecuted;
        private volatile bool FTerminated;
	    private Task FThread;

        protected bool GetTerminated()
        {
            bool res = FTerminated;
            return res;
        }
    
        private void ThreadFunc()
        {
            //	This function is what the thread is actually about. Unless the thread has already
            //	been terminated, it sets the flag saying that the thread was executed and calls
            //	the Execute to do the job.
            try
            {
                // A thread terminated before it starts never runs Execute and Executed stays
                // false.
                if (!Terminated)
                {
                    try
                    {
                        // Set before Execute, so Executed is true even if Execute throws.
                        FExecuted = true;
                        Execute();
                    }
                    catch(Exception E)
                    {
                        // The exception is rethrown only when the default handler returns true;
                        // otherwise it is swallowed and the task completes normally.
                        if (SBBaseClasses.__Global.DefaultExceptionHandler(E))
                            throw;
                    }
                }
            } 
            finally
            {		
            }
        }

        //	Does the thread's job, to be overridden by descendants
        protected virtual void Execute()
        {
        }

        //	The thread class constructor, starts the thread at once unless CreateSuspended is set
        public TElThread(bool CreateSuspended)
        {
	        FTerminated = false;
	        FExecuted = false;
	        // Created but not started here when suspended; Resume starts it.
	        FThread= new Task(ThreadFunc);
	        if (!CreateSuspended)
		        FThread.Start();
        }

        //	Resumes thread execution
        public void Resume()
        {
	        FThread.Start();
        }

        //	Sets the FTerminated flag, thus asking the thread to stop
        public void Terminate()
        {
	        // Only a request: Execute must poll Terminated and return on its own.
	        FTerminated = true;
        }

        //	Waits till thread execution end
        public void WaitFor()
        {
	        // Blocks until the task finishes; a rethrown exception from Execute surfaces here.
	        FThread.Wait();
        }

        //	FreeOnTerminate flag access functions
        public bool FreeOnTerminate
        {
            set
            {
                FFreeOnTerminate = value; 
            }
	    }

  
        //	FTerminated flag access function
        public bool Terminated
        {
            get
            {
                return GetTerminated();
            }
        }

        //	FExecuted flag access function
        public bool Executed
        {
            get
            {
                return FExecuted;
            }
        }
    }
}
