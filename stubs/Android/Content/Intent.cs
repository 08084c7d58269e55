// Stand-in for Android.Content.Intent and ActivityFlags (Mono.Android): an action, its data URI,
// string extras and the class it is addressed to.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; set; }

        /// <summary>The class the intent is addressed to (Android's ComponentName).</summary>
        internal Type Component { get; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras.TryGetValue(name, out var value) ? value : null;
        }

        /// <summary>Android's Intent.filterEquals: action, data and class, extras left out.</summary>
        internal bool FilterEquals(Intent other)
        {
            // Android's filterEquals also compares the MIME type, package and categories. This
            // stub compares only action, class and data, so intents that differ only in those
            // still match.
            return other != null && Action == other.Action && Component == other.Component && Data?.ToString() == other.Data?.ToString();
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }
}
