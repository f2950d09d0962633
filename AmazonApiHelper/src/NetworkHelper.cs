/*
 * Provides an ISynchronizeInvoke that runs delegates on the calling thread with no marshaling.
 * Also holds a static NetworkHelper whose Checar prints a start message and creates one of those
 * objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Timer = System.Timers.Timer;

namespace AmazonApiHelper
{
    public static class NetworkHelper
    {
        private static NoOpSynchronizeInvoke objSync;
         
        public static void Checar()
        {
            Console.WriteLine("inicia checar newtworkhelper");
            // Each call replaces the static instance with a new one.
            objSync = new NoOpSynchronizeInvoke();
        }

        private static string scriptCredentials = "";
        private static List<string> IPsBloquear = new List<string>();
        private static List<string> IPsYaRegistrados = new List<string>();
        private static int maxRuleNumber = 0;
        private static int ipsRegistrados = 0;
        private static string networkAclId = "<NETWORK_ACL_ID>";

    }

    /// <summary>
    /// InvokeRequired is always false, so a consumer that checks it first, such as
    /// System.Timers.Timer, calls its handler directly on the raising thread.
    /// </summary>
    public class NoOpSynchronizeInvoke : ISynchronizeInvoke
    {
        public bool InvokeRequired => false;

        public object Invoke(Delegate method, object[] args)
        {
            // DynamicInvoke wraps any exception thrown by the target in a
            // TargetInvocationException.
            return method.DynamicInvoke(args);
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            // Invoke is wrapped in a GeneralDelegate, and that same instance is passed as the
            // async state, so EndInvoke can cast it back and finish the same call.
            GeneralDelegate asyncMethod = new GeneralDelegate(Invoke);
            return asyncMethod.BeginInvoke(method, args, null, asyncMethod);
        }

        public object EndInvoke(IAsyncResult result)
        {
            return ((GeneralDelegate)result.AsyncState).EndInvoke(result);
        }
        private delegate object GeneralDelegate(Delegate method, object[] args);
    }
}
