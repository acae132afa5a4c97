// Stand-in for Mono.Android's Android.Views and Android.Widget: a view tree with ids, parents, attach state, click and
// touch dispatch, the window and its decor view; views draw nothing (there is no screen), the host reads the tree.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float _x, _y;

        private MotionEvent(MotionEventActions action, float x, float y) => (Action, _x, _y) = (action, x, y);

        public MotionEventActions Action { get; }

        public MotionEventActions ActionMasked => Action;

        public static MotionEvent Obtain(MotionEventActions action, float x = 0, float y = 0) => new MotionEvent(action, x, y);

        public float GetX() => _x;

        public float GetY() => _y;

        /// <summary>An event here has one pointer, the first finger (id 0).</summary>
        public int GetPointerId(int pointerIndex) => pointerIndex;
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 0x01,
        CenterVertical = 0x10,
        Center = 0x11
    }

    public enum TextAlignment
    {
        Inherit = 0,
        Gravity = 1,
        TextStart = 2,
        TextEnd = 3,
        Center = 4
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;
        private EventHandler _click;

        public View(Context context) => Context = context;

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewGroup Parent { get; internal set; }

        public bool Enabled { get; set; } = true;

        public bool Clickable { get; set; }

        public bool Pressed { get; set; }

        public bool IsAttachedToWindow { get; private set; }

        public bool WillNotDraw { get; private set; } = true;

        /// <summary>True once Invalidate asked for a redraw that has not happened.</summary>
        public bool IsDirty { get; private set; }

        public Drawable Background { get; private set; }

        public TextAlignment TextAlignment { get; set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public event EventHandler Click
        {
            add
            {
                _click += value;
                Clickable = true;
            }
            remove => _click -= value;
        }

        public event EventHandler<TouchEventArgs> Touch;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            (PaddingLeft, PaddingTop, PaddingRight, PaddingBottom) = (left, top, right, bottom);
        }

        /// <summary>The resource must exist in the app's resources, as on a phone.</summary>
        public void SetBackgroundResource(int resid)
        {
            Background = new Drawable(Context.Resources.GetResourceEntryName(resid), resid);
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;

        public void Invalidate() => IsDirty = !WillNotDraw;

        /// <summary>Draws the view into the canvas (the draw pass a screen would run).</summary>
        public void Draw(Canvas canvas)
        {
            OnDraw(canvas);
            IsDirty = false;
        }

        public bool CallOnClick()
        {
            if (_click == null)
                return false;
            _click(this, EventArgs.Empty);
            return true;
        }

        public bool PerformClick() => CallOnClick();

        /// <summary>
        /// A touch as Android delivers it: the Touch listener first (it consumes the event unless it clears Handled),
        /// then the view's own handling: an enabled clickable view is pressed on Down and clicked on Up.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            if (Touch != null)
            {
                Touch(this, args);
                if (args.Handled)
                    return true;
            }
            if (!Enabled || !Clickable)
                return false;
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    Pressed = true;
                    break;
                case MotionEventActions.Up:
                    if (Pressed)
                    {
                        Pressed = false;
                        PerformClick();
                    }
                    break;
                case MotionEventActions.Cancel:
                    Pressed = false;
                    break;
            }
            return true;
        }

        public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        internal virtual void DispatchAttached(bool attached)
        {
            if (IsAttachedToWindow == attached)
                return;
            IsAttachedToWindow = attached;
            if (attached)
                OnAttachedToWindow();
            else
                OnDetachedFromWindow();
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public MotionEvent Event { get; }

            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            _children.Add(child);
            child.Parent = this;
            if (IsAttachedToWindow)
                child.DispatchAttached(true);
        }

        public void RemoveView(View view)
        {
            if (!_children.Remove(view))
                return;
            view.Parent = null;
            view.DispatchAttached(false);
        }

        public override T FindViewById<T>(int id)
        {
            var found = base.FindViewById<T>(id);
            for (var i = 0; found == null && i < _children.Count; i++)
                found = _children[i].FindViewById<T>(id);
            return found;
        }

        internal override void DispatchAttached(bool attached)
        {
            base.DispatchAttached(attached);
            foreach (var child in _children.ToArray())
                child.DispatchAttached(attached);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context) => DecorView = new ViewGroup(context);

        public WindowManagerFlags Flags { get; private set; }

        public Drawable BackgroundDrawable { get; private set; }

        /// <summary>The root of the activity's views (its content and bars).</summary>
        public ViewGroup DecorView { get; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;

        internal void Attach() => DecorView.DispatchAttached(true);
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        public Color CurrentTextColor { get; private set; }

        public float TextSize { get; private set; }

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        /// <summary>Keeps the size in pixels, as TextSize reports it.</summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) =>
            TextSize = unit == Android.Util.ComplexUnitType.Px ? size : size * Context.Resources.DisplayMetrics.Density;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) => Clickable = true;
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ScaleType Scale { get; private set; } = ScaleType.FitCenter;

        public bool AdjustViewBounds { get; private set; }

        public void SetScaleType(ScaleType scaleType) => Scale = scaleType;

        public void SetAdjustViewBounds(bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;

        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string _name;

            private ScaleType(string name) => _name = name;

            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");

            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");

            public override string ToString() => _name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) => Clickable = true;
    }

    public class Space : View
    {
        public Space(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public enum LayoutRules
    {
        AlignParentLeft = 9,
        AlignParentRight = 11,
        CenterInParent = 13
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            private readonly HashSet<LayoutRules> _rules = new HashSet<LayoutRules>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public IReadOnlyCollection<LayoutRules> Rules => _rules;

            public void AddRule(LayoutRules verb) => _rules.Add(verb);
        }
    }
}
