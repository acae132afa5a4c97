/*
 * Android application class, marked non-debuggable in its manifest attribute, whose startup does
 * only the base lifecycle work.
 */
using System;
using Android.App;
using Android.Runtime;

namespace DortaVan.Droid
{
    [Application(Debuggable = false)]
    public class DortaVanApplication : Application
    {
        /// <summary>
        /// The runtime uses this handle-based constructor to wrap the Java-side application
        /// instance.
        /// </summary>
        public DortaVanApplication(IntPtr handle, JniHandleOwnership ownerShip)
          : base(handle, ownerShip)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }
    }
}
