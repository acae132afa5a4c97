/*
 * Turns touch events on gauge containers into drag-and-drop and double-press actions on the logger
 * dashboard. A press starts a drag only while the static IsUnlocked flag is set, recording the
 * touch id and press point in _dragDictionary. Moves from that same touch shift the container's
 * layout bounds. The release then restores scale, checks for overlaps with sibling gauges and
 * saves the new shape through the view model. Every press also feeds a stopwatch that detects a
 * second press on the same container within 500 ms and opens the gauge change prompt.
 */
namespace DortaVan.Views.Logger.Services
{
    using DortaVan.Behaviors;
    using DortaVan.ViewModels.Logger;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Xamarin.Forms;

    using DortaVan.Views.Logger.Controls;
    using DortaVan.Ecu.Client.Connection.Contract;
    using DortaVan.Flasher.Services.CarLogger.Gauges.Configuration.User.Storage;

    public class GaugesDashboardTouchManager : IDisposable
    {
        /// <summary>
        /// One entry per container being dragged; having an entry is what lets Moved and Released
        /// events act on that container.
        /// </summary>
        private Dictionary<GaugeViewContainer, DragInfo> _dragDictionary = new Dictionary<GaugeViewContainer, DragInfo>();
        private Stopwatch _doublePressStopWatch;
        private GaugeViewContainer _doublePressContainer;

        /// <summary>
        /// Static, so locking applies to every manager; it gates dragging but not double press.
        /// </summary>
        public static bool IsUnlocked { get; set; }

        public void ContainerTouched(GaugeViewContainer container, TouchActionEventArgs args)
        {
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    OnPressed(container, args);
                    break;
                case TouchActionType.Moved:
                    OnMoved(container, args);
                    break;
                case TouchActionType.Released:
                    OnReleased(container, args);
                    break;
            }
        }

        private void OnPressed(GaugeViewContainer container, TouchActionEventArgs args)
        {
            // A container already being dragged ignores further presses, so a second finger cannot
            // restart the drag.
            if (!_dragDictionary.ContainsKey(container) && IsUnlocked)
            {
                HighlightPressedItem(container);

                _dragDictionary.Add(container, new DragInfo(args.Id, args.Location));

                // The container must carry a TouchEffect, otherwise the lookup yields null and
                // setting Capture fails.
                var touchEffect = (TouchEffect)container.Effects.FirstOrDefault(e => e is TouchEffect);
                touchEffect.Capture = true;
            }

            // Runs on every press, locked or not, so double press still works when dragging is
            // off.
            ListenForDoublePress(container);
        }

        private void OnMoved(GaugeViewContainer container, TouchActionEventArgs args)
        {
            // Only the touch that started the drag moves the container.
            if (_dragDictionary.ContainsKey(container) && _dragDictionary[container].Id == args.Id && IsUnlocked)
            {
                var rectangle = AbsoluteLayout.GetLayoutBounds(container);
                var pressPoint = _dragDictionary[container].PressPoint;

                // Shifts the bounds by the offset from the press point; a press at (50,40)
                // followed by a move to (60,35) moves the gauge 10 right and 5 up.
                rectangle.X += args.Location.X - pressPoint.X;
                rectangle.Y += args.Location.Y - pressPoint.Y;

                AbsoluteLayout.SetLayoutBounds(container, rectangle);
            }
        }

        private void OnReleased(GaugeViewContainer container, TouchActionEventArgs args)
        {
            if (_dragDictionary.ContainsKey(container) && _dragDictionary[container].Id == args.Id && IsUnlocked)
            {
                // Scale is restored and the drag entry removed before the parent check, so a
                // container detached mid-drag still ends its drag but saves nothing.
                NormalizeReleasedItem(container);

                _dragDictionary.Remove(container);

                if (container.Parent == null)
                {
                    return;
                }

                var rectangle = AbsoluteLayout.GetLayoutBounds(container);
                // Collisions are resolved before saving because they set the frame color that the
                // saved shape takes.
                var collision = HandleCollisions(container, rectangle);

                SaveShape(container, rectangle, collision);
            }
        }

        /// <summary>
        /// Checks the dropped container against every other gauge in the same AbsoluteLayout using
        /// layout bounds. Adjust sets these to the full reference size, so scaled-down gauges can
        /// register an overlap while visually apart. Overlapped gauges lose their frame color and
        /// are collected by module id and definition code; Add throws if two overlapped gauges
        /// share that key.
        /// </summary>
        private static CollisionConfigurationArgs HandleCollisions(GaugeViewContainer container, Rectangle rectangle)
        {
            var parent = container.Parent as AbsoluteLayout;

            var isAttention = false;

            var result = new CollisionConfigurationArgs
                             {
                                 Brothers =
                                     new Dictionary<(ModuleId, string), GaugeLogShape>()
                             };            

            result.Color = Color.Transparent.ToHex();

            foreach (var child in parent.Children.Where(x => x != container).OfType<GaugeViewContainer>())
            {
                var brotherRect = AbsoluteLayout.GetLayoutBounds(child);

                if (rectangle.IntersectsWith(brotherRect))
                {
                    var context = child.BindingContext as GaugeItemViewModel;

                    isAttention = true;
                    child.FrameColor = Color.Transparent;
                    context.Shape.Color = Color.Transparent.ToHex();
                    result.Brothers.Add((context.ModuleId, context.DefinitionCode), context.Shape);
                }
            }

            // Any overlap gives the dragged gauge the PrimaryAccentColor frame from application
            // resources, and result.Color then carries that hex instead of transparent.
            container.FrameColor = isAttention ? (Color)Application.Current.Resources["PrimaryAccentColor"] : Color.Transparent;

            result.Color = container.FrameColor.ToHex();
            return result;
        }

        private static void SaveShape(GaugeViewContainer container, Rectangle rectangle, CollisionConfigurationArgs collision)
        {
            var context = container.BindingContext as GaugeItemViewModel;

            // Compared before the shape is overwritten. A save happens when any gauge was
            // overlapped, the position moved or the frame color changed, and the command receives
            // the overlapped gauges' reset shapes too.
            var hasChanges = collision.Brothers.Any() || context.Shape.X != rectangle.X || context.Shape.Y != rectangle.Y
                             || context.Shape?.Color != collision.Color;
            context.Shape.X = rectangle.X;
            context.Shape.Y = rectangle.Y;
            context.Shape.Color = collision.Color;

            if (hasChanges)
            {
                context.SaveModifiedShapeCommand.Execute(collision);
            }
        }

        private void HighlightPressedItem(GaugeViewContainer container)
        {
            var context = container.BindingContext as GaugeItemViewModel;
            // Enlarges by 5% over the shape's own scale, so 0.864 becomes about 0.907; a missing
            // shape counts as scale 1.
            container.ScaleX = (context?.Shape?.ScaleW ?? 1) * 1.05;
            container.ScaleY = (context?.Shape?.ScaleH ?? 1) * 1.05;
            
            // pressed item must appear at the top
            (container.Parent as AbsoluteLayout).RaiseChild(container);
        }

        private void NormalizeReleasedItem(GaugeViewContainer container)
        {
            var context = container.BindingContext as GaugeItemViewModel;
            container.ScaleX = (context?.Shape?.ScaleW ?? 1);
            container.ScaleY = (context?.Shape?.ScaleH ?? 1);
        }

        private void ListenForDoublePress(GaugeViewContainer container)
        {
            // A first press, or one more than 500 ms after the last, starts a new window on this
            // container. A second press within 500 ms on the same container opens the prompt and
            // clears the state, so a third press starts over.
            if (_doublePressStopWatch == null || _doublePressStopWatch.ElapsedMilliseconds > 500)
            {
                _doublePressStopWatch = Stopwatch.StartNew();
                _doublePressContainer = container;
            }
            else if (_doublePressStopWatch.ElapsedMilliseconds < 500 && _doublePressContainer == container)
            {
                (container.BindingContext as GaugeItemViewModel).GaugeChangePromptCommand.Execute(null);
                FixIosTouchPipelineOnPopup(container);

                _doublePressStopWatch = null;
                _doublePressContainer = null;
            }
            else
            {
                // A press on another container within the window, or at exactly 500 ms, only
                // clears the state and does not start a window of its own, so that container needs
                // two more presses.
                _doublePressStopWatch = null;
                _doublePressContainer = null;
            }
        }

        void FixIosTouchPipelineOnPopup(GaugeViewContainer container)
        {
            // On iOS, restores scale and forgets the drag begun by this press, so OnMoved and
            // OnReleased ignore the rest of the touch and nothing is saved.
            if (Device.RuntimePlatform == "iOS" && _dragDictionary.ContainsKey(container))
            {
                NormalizeReleasedItem(container);
                _dragDictionary.Remove(container);
            }
        }

        public void Dispose()
        {
            // Only drag state is cleared; the double-press state stays.
            _dragDictionary.Clear();
        }

        /// <summary>
        /// Immutable record of the touch id that owns a drag and the point where it was pressed.
        /// </summary>
        private class DragInfo
        {
            public DragInfo(long id, Point pressPoint)
            {
                Id = id;
                PressPoint = pressPoint;
            }

            public long Id { get; private set; }

            public Point PressPoint { get; private set; }
        }
    }
}
