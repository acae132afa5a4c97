// Stand-in for Mono.Android's Android.OS: the main (UI) thread and its queue, bundles, power, process, build info.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace Android.OS
{
    /// <summary>
    /// The app's main thread: one thread that runs posted work in order, with a synchronization context
    /// so awaits on it come back to it. The host drives the app through Post and Invoke.
    /// </summary>
    public sealed class Looper
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly Lazy<Looper> Main = new Lazy<Looper>(() => new Looper("main"));
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _pending;

        private Looper(string name)
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = name };
            Thread.Start();
        }

        public static Looper MainLooper => Main.Value;

        public Thread Thread { get; }

        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        /// <summary>True when no posted work is waiting or running.</summary>
        public bool IsIdle => Volatile.Read(ref _pending) == 0;

        /// <summary>Raised on the main thread for an exception that posted work did not handle.</summary>
        public event Action<Exception> UnhandledException;

        public void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            _queue.Add(action);
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrentThread)
                return func();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { tcs.SetResult(func()); }
                catch (Exception ex) { tcs.SetException(ex); }
            });
            return tcs.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Unhandled exception on the main thread");
                    UnhandledException?.Invoke(ex);
                }
                finally
                {
                    Interlocked.Decrement(ref _pending);
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper) => _looper = looper;

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => _looper.Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Bundle : Java.Lang.Object
    {
    }

    [Flags]
    public enum WakeLockFlags
    {
        Partial = 1,
        Full = 26
    }

    public class PowerManager : Java.Lang.Object
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private int _held;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(this, tag);

        public class WakeLock : Java.Lang.Object
        {
            private readonly PowerManager _owner;
            private readonly string _tag;

            internal WakeLock(PowerManager owner, string tag)
            {
                _owner = owner;
                _tag = tag;
            }

            public bool IsHeld { get; private set; }

            public void Acquire()
            {
                if (!IsHeld)
                    Interlocked.Increment(ref _owner._held);
                IsHeld = true;
                Logger.Info("Wake lock {Tag} acquired", _tag);
            }

            public void Release()
            {
                if (!IsHeld)
                    throw new Java.Lang.RuntimeException("WakeLock under-locked " + _tag);
                IsHeld = false;
                Interlocked.Decrement(ref _owner._held);
                Logger.Info("Wake lock {Tag} released", _tag);
            }
        }
    }

    public static class Process
    {
        /// <summary>Host-facing: how this process ends when the app kills itself (a test host records it instead).</summary>
        public static Action End { get; set; } = () => Environment.Exit(0);

        public static int MyPid() => Environment.ProcessId;

        /// <summary>An app may only kill its own process; another pid is ignored, as Android does without permission.</summary>
        public static void KillProcess(int pid)
        {
            if (pid != MyPid())
                return;
            LogManager.Flush();
            End();
        }
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Q = 29,
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The Android level this stand-in offers: the API of the newest members it provides.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public enum Pattern
    {
        Literal = 0,
        Prefix = 1,
        SimpleGlob = 2
    }

    public class PatternMatcher : Java.Lang.Object
    {
        public PatternMatcher(string pattern, Pattern type)
        {
            Path = pattern;
            Type = type;
        }

        public string Path { get; }

        public Pattern Type { get; }

        public bool Match(string str) => str != null && (Type == Pattern.Prefix ? str.StartsWith(Path, StringComparison.Ordinal) : str == Path);
    }
}
