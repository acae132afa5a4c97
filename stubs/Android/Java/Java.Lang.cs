// Stand-in for Mono.Android's Java.Lang: the Java object base, exceptions and System.loadLibrary, on this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;
using NLog;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public IntPtr Handle { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Exception : System.Exception
    {
        public Exception(string message = null) : base(message) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string message = null) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message = null) : base(message) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message = null) : base(message) { }
    }

    public static class JavaSystem
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Loads lib{name}.so from the app's folder or the system's library path. A library this machine
        /// does not have is logged and left out: its P/Invoke calls fail when they are made.
        /// </summary>
        public static void LoadLibrary(string libname)
        {
            if (libname == null)
                throw new NullPointerException("libname");
            var local = Path.Combine(AppContext.BaseDirectory, "lib" + libname + ".so");
            if (NativeLibrary.TryLoad(local, out _) || NativeLibrary.TryLoad(libname, out _))
                Logger.Info("Native library {Name} loaded", libname);
            else
                Logger.Warn("Native library {Name} is not on this machine", libname);
        }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException(string message = null) : base(message) { }
    }
}
