// A small working replacement for the runtime compiler library's DeferredSynchronizeInvoke, not
// that library: the calls handed to it are queued and run, in order, on ProcessQueue.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

public class DeferredSynchronizeInvoke : ISynchronizeInvoke
{
    private Queue<Task<object>> queue = new Queue<Task<object>>();

    public bool InvokeRequired
    {
        get { return true; }
    }

    public IAsyncResult BeginInvoke(Delegate method, object[] args)
    {
        Task<object> call = new Task<object>(() => method.DynamicInvoke(args));
        queue.Enqueue(call);
        return call;
    }

    public object EndInvoke(IAsyncResult result)
    {
        return ((Task<object>)result).GetAwaiter().GetResult();
    }

    public object Invoke(Delegate method, object[] args)
    {
        IAsyncResult result = BeginInvoke(method, args);
        ProcessQueue();
        return EndInvoke(result);
    }

    public void ProcessQueue()
    {
        while (queue.Count > 0)
        {
            Task<object> call = queue.Dequeue();
            call.RunSynchronously();
            call.GetAwaiter().GetResult();
        }
    }
}
