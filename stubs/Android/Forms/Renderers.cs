// Stand-in for Xamarin.Forms.Platform.Android's renderers and effects: every visual element of the shown page gets a
// renderer (the exported one, else a plain one) whose view joins the activity's view tree, so renderers attach,
// follow their element's properties, and platform effects attach to the element's view.
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Internals;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        private static readonly BindableProperty RendererProperty =
            BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement element) => (IVisualElementRenderer)element.GetValue(RendererProperty);

        internal static void SetRenderer(VisualElement element, IVisualElementRenderer renderer) => element.SetValue(RendererProperty, renderer);

        /// <summary>The exported renderer of the element's type (or of its nearest base type), else a plain one.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            var renderer = type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type)
                ? (IVisualElementRenderer)Activator.CreateInstance(type, context)
                : new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }

        private sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
        {
            public DefaultRenderer(Context context) : base(context)
            {
            }
        }
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public AView View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                Unhook(old);
            Element = element;
            Platform.SetRenderer(element, this);
            element.IsPlatformEnabled = true;
            element.PropertyChanged += OnElementPropertyChanged;
            element.ChildAdded += OnChildAdded;
            element.ChildRemoved += OnChildRemoved;
            ((IElementController)element).EffectControlProvider = this;
            foreach (var child in ((IElementController)element).LogicalChildren)
                OnChildAdded(element, new ElementEventArgs(child));
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
                platformEffect.SetContainer(this);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnChildAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement child && Platform.GetRenderer(child) == null)
                AddView(Platform.CreateRendererWithContext(child, Context).View);
        }

        private void OnChildRemoved(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement child && Platform.GetRenderer(child) is IVisualElementRenderer renderer)
            {
                RemoveView(renderer.View);
                renderer.Dispose();
            }
        }

        private void Unhook(TElement element)
        {
            element.PropertyChanged -= OnElementPropertyChanged;
            element.ChildAdded -= OnChildAdded;
            element.ChildRemoved -= OnChildRemoved;
            ((IElementController)element).EffectControlProvider = null;
            element.IsPlatformEnabled = false;
            Platform.SetRenderer(element, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                foreach (var child in ((IElementController)Element).LogicalChildren.OfType<VisualElement>())
                    OnChildRemoved(Element, new ElementEventArgs(child));
                Unhook(Element);
            }
            base.Dispose(disposing);
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : Xamarin.Forms.View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            AddView(control);
        }
    }

    public abstract class ViewRenderer : ViewRenderer<Xamarin.Forms.View, AView>
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context) => GetCellCore(item, convertView, parent, context);

        /// <summary>A view cell shows its view's renderer; other cells an empty row.</summary>
        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) =>
            item is ViewCell viewCell && viewCell.View != null
                ? (Platform.GetRenderer(viewCell.View) ?? Platform.CreateRendererWithContext(viewCell.View, context)).View
                : new ViewGroup(context);
    }

    public class ViewCellRenderer : CellRenderer
    {
    }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView>
    {
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color color) =>
            new AColor((int)(255 * color.R), (int)(255 * color.G), (int)(255 * color.B), (int)(255 * color.A));
    }
}
