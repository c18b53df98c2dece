// Stand-in for Android's views and widgets, and for the inflater that builds them from the app's
// layout files: Resources/layout/NAME.axml beside the app, NAME and the view ids found in the
// app's Resource class, each element's name the view's class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Gone = 8
    }

    public class View : Java.Lang.Object
    {
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }

        internal static IEnumerable<View> Inflate(Assembly app, int layoutResID)
        {
            var resource = app.GetTypes().First(t => t.Name == "Resource");
            var name = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetRawConstantValue() == layoutResID).Name;
            XNamespace android = "http://schemas.android.com/apk/res/android";

            // Every element, starting with the root, becomes a view in one flat list with no
            // nesting, unlike Android's view tree.
            foreach (var element in XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml")).Descendants())
            {
                // An element that names no class here becomes a plain View, while Android's
                // inflater throws.
                var view = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + element.Name.LocalName) ?? typeof(View));
                var id = (string)element.Attribute(android + "id");
                if (id != null)
                    view.Id = (int)resource.GetNestedType("Id").GetField(id.Substring(id.IndexOf('/') + 1)).GetRawConstantValue();
                // The text is kept as written, so a @string/ reference stays unresolved, while
                // Android looks it up.
                if (view is Widget.TextView text)
                    text.Text = (string)element.Attribute(android + "text");
                yield return view;
            }
        }
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public string Text { get; set; }
    }

    public class ProgressBar : Views.View
    {
    }

    public interface IListAdapter
    {
        int Count { get; }
        object GetItem(int position);
    }

    public class ArrayAdapter<T> : Java.Lang.Object, IListAdapter
    {
        private readonly IList<T> objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public object GetItem(int position)
        {
            return objects[position];
        }
    }

    /// <summary>
    /// Shows its empty view, and hides itself, while its adapter has no rows.
    /// </summary>
    public class ListView : Views.View
    {
        private IListAdapter adapter;
        private Views.View emptyView;

        public IListAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; UpdateEmptyStatus(); }
        }

        public Views.View EmptyView
        {
            get { return emptyView; }
            set { emptyView = value; UpdateEmptyStatus(); }
        }

        private void UpdateEmptyStatus()
        {
            var empty = adapter == null || adapter.Count == 0;
            Visibility = empty && emptyView != null ? Views.ViewStates.Gone : Views.ViewStates.Visible;
            if (emptyView != null)
                emptyView.Visibility = empty ? Views.ViewStates.Visible : Views.ViewStates.Gone;
        }
    }
}
