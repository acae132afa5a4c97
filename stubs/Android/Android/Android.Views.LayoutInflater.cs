// Stand-in for Mono.Android's Android.Views.LayoutInflater: builds views from the app's layout files
// (Resources/layout/<name>.xml beside its assembly), ids from its designer class.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Context _context;

        private LayoutInflater(Context context) => _context = context;

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root)
        {
            var view = Create(XDocument.Load(_context.Resources.GetFile(resource)).Root);
            root?.AddView(view);
            return view;
        }

        private View Create(XElement element)
        {
            var name = element.Name.LocalName;
            var fullNames = name.Contains('.') ? new[] { name } : new[] { "android.widget." + name, "android.view." + name };
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t)
                && fullNames.Any(n => string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase))) ?? typeof(ViewGroup);
            var view = (View)Activator.CreateInstance(type, _context);
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                var idName = id.Substring(id.IndexOf('/') + 1);
                view.Id = _context.Resources.GetIdentifier(idName, "id", null);
                if (view.Id == 0)
                    throw new Android.Content.Res.Resources.NotFoundException($"Id {id} of {name} is not in the app's Resource.Id");
            }
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            return view;
        }
    }
}
