/*
 * Adds press feedback to a Xamarin.Forms element on Android. A raw touch handler vibrates on every
 * finger-down and runs the long-press command when the finger lifts after more than 350 ms. Single
 * and double taps go to Xamarin.Forms tap gesture recognizers, built from the commands set through
 * PressedEffect. OnAttached and OnDetached pair up under the isAttached guard, so the handler and
 * recognizers are added and removed once each.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.OS;
using Android.Util;
using Android.Views;
using DortaVan.Behaviors;
using DortaVan.Droid.Renderers;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;
using Environment = System.Environment;
using SearchBar = Xamarin.Forms.SearchBar;
using View = Android.Views.View;
using XamarinTapGestureRecognizer = Xamarin.Forms.TapGestureRecognizer;
using XamarinView = Xamarin.Forms.View;

[assembly: ResolutionGroupName("DortaVan.Behaviors")]
[assembly: ExportEffect(typeof(AndroidPressedEffect), "PressedEffect")]

namespace DortaVan.Droid.Renderers
{
public class AndroidPressedEffect : PlatformEffect
{
    #region Constants and Fields

    /// <summary>
    /// Stops a second attach or detach from subscribing the touch handler twice or adding duplicate
    /// recognizers.
    /// </summary>
    bool isAttached;

    XamarinTapGestureRecognizer doubleTapGestureRecognizer;
    XamarinTapGestureRecognizer tapGestureRecognizer;
    /// <summary>
    /// Started on each finger-down and cleared once a long press fires; null means no press is
    /// being timed.
    /// </summary>
    System.Diagnostics.Stopwatch? sw;

    #endregion

    #region Public Methods

    public static void Init()
    {
    }
    #endregion

    #region Methods

    protected override void OnAttached()
    {
        if (!this.isAttached)
        {
            // Set event handler on View
            (Control ?? Container)!.Touch += this.OnDisplayTouch;

            var view = Element as XamarinView;

            var doubleCommand = PressedEffect.GetDoublePressedCommand(Element);

            if (doubleCommand != null)
            {
                // Each recognizer is given the element's BindingContext as it is when the effect
                // attaches.
                this.doubleTapGestureRecognizer = new XamarinTapGestureRecognizer
                {
                    Command = doubleCommand,
                    NumberOfTapsRequired = 2,
                    BindingContext = Element.BindingContext,
                };
                view.GestureRecognizers.Add(this.doubleTapGestureRecognizer);
            }

            var command = PressedEffect.GetPressedCommand(Element);

            if (command != null)
            {
                this.tapGestureRecognizer = new XamarinTapGestureRecognizer
                {
                    Command = command,
                    NumberOfTapsRequired = 1,
                    BindingContext = Element.BindingContext,
                };

                view.GestureRecognizers.Add(this.tapGestureRecognizer);
            }

            this.isAttached = true;
        }
    }

    private void OnDisplayTouch(object sender, View.TouchEventArgs args)
    {
        // Leaving Handled false returns the event unconsumed, so this handler only observes the
        // touch and the view's own handling still sees it.
        args.Handled = false;
        
        if (args.Event.Action == MotionEventActions.Down)
        {
            Vibration.Vibrate(100.0);
            this.sw = Stopwatch.StartNew();
        }

        // Example: a finger-down at 0 ms and a finger-up at 500 ms give 500 > 350, so the
        // long-press command runs with a null parameter. A finger-up at 200 ms does nothing here.
        // With no timed press, the null-conditional makes the comparison false.
        if (args.Event.Action == MotionEventActions.Up && this.sw?.ElapsedMilliseconds > 350)
        {
            this.sw = null;
            PressedEffect.GetLongPressedCommand(Element)?.Execute(null);
            return;
        }
    }

    protected override void OnDetached()
    {
        if (this.isAttached)
        {
            var view = Element as XamarinView;
            if (this.doubleTapGestureRecognizer != null)
            {
                // Removal uses the instances stored in OnAttached, so only the recognizers this
                // effect added are taken off.
                view.GestureRecognizers.Remove(this.doubleTapGestureRecognizer);
            }

            if (this.tapGestureRecognizer != null)
            {
                view.GestureRecognizers.Remove(this.tapGestureRecognizer);
            }

            (Control ?? Container)!.Touch -= this.OnDisplayTouch;

            this.isAttached = false;
        }
    }

    #endregion
}
}
