/*
 * Keeps the device awake during a long operation. It holds a full wake lock and sets the
 * keep-screen-on window flag, and can also switch Bluetooth off for that time. AcquireWakeLock and
 * ReleaseWakeLock form a pair. Release drops the lock, clears the flag, and turns Bluetooth back
 * on only if this class was the one that turned it off. All system access goes through whichever
 * activity is current when the call is made.
 */
using System;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Views;
using DortaVan.Flasher.Services.Cars;
using NLog;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(DortaVan.Droid.Services.AndroidPowerManager))]

namespace DortaVan.Droid.Services
{
    public class AndroidPowerManager : IPowerManager
    {
        /// <summary>
        /// Each acquire replaces this field, so a release affects only the most recent lock.
        /// </summary>
        private volatile PowerManager.WakeLock wakeLock;
        /// <summary>
        /// True only when TryDisableBluetooth actually switched the adapter off. TryEnableBluetooth
        /// reads it to decide whether to restore the adapter.
        /// </summary>
        private volatile bool enabledBluetooth;
        private readonly Logger logger = LogManager.GetCurrentClassLogger();

        private Android.App.Activity GetCurrentActivity =>
            CrossCurrentActivity.Current.Activity;

        public void AcquireWakeLock(bool disableBluetooth)
        {
            logger.Info("WakeLock requested");

            wakeLock = GetPowerManager().NewWakeLock(WakeLockFlags.Full, "flasher app");
            wakeLock.Acquire();
            logger.Info("WakeLock acquired");

            // Window flags must be changed on the UI thread, so the change is posted there.
            GetCurrentActivity.RunOnUiThread(TurnOnFlagKeepScreenOn);

            if (disableBluetooth)
            {
                TryDisableBluetooth();
                return;
            }

            logger.Info("Bluetooth left unchanged");
        }

        private void TryDisableBluetooth()
        {
            try
            {
                // Cleared first, so a true value left from an earlier acquire cannot trigger a
                // re-enable when the adapter was already off.
                enabledBluetooth = false;
                var bluetooth = BluetoothAdapter.DefaultAdapter;
                if (bluetooth == null || bluetooth.IsEnabled == false)
                {
                    logger.Info("Bluetooth Already Disabled");
                    return;
                }

                enabledBluetooth = true;
                bluetooth.Disable();
                logger.Info("TryDisableBluueteeth");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        public void ReleaseWakeLock()
        {
            logger.Info("WakeLock release");
            // The null-conditional call makes a release before any acquire a no-op.
            wakeLock?.Release();
            logger.Info("WakeLock released");

            // Bluetooth is restored whether or not a lock was held. The restore still depends on
            // the flag.
            GetCurrentActivity.RunOnUiThread(TurnOffFlagKeepScreenOn);
            TryEnableBluetooth();
        }

        private void TryEnableBluetooth()
        {
            try
            {
                var bluetooth = BluetoothAdapter.DefaultAdapter;
                // A null adapter means the device has no Bluetooth.
                if (bluetooth == null || enabledBluetooth == false)
                {
                    logger.Info("Bluetooth already enabled");
                    return;
                }
                bluetooth.Enable();
                logger.Info("TryEnableBlueteeth");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// The as-cast gives null instead of throwing when the service is not a PowerManager.
        /// </summary>
        private PowerManager GetPowerManager()
            => GetCurrentActivity.GetSystemService(Context.PowerService) as PowerManager;

        private void TurnOnFlagKeepScreenOn()
        {
            logger.Info("Turning on {flag} for window", WindowManagerFlags.KeepScreenOn);
            GetCurrentActivity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
        }

        private void TurnOffFlagKeepScreenOn()
        {
            logger.Info("Trying to disable {flag}", WindowManagerFlags.KeepScreenOn);
            GetCurrentActivity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
        }
    }
}
