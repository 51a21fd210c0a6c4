// Stand-in for Android.Content.Intent and the dialog callbacks of Android.Content.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraText = "android.intent.extra.TEXT";

        public string Action { get; private set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public Type Component { get; }
        public readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
        string chooserTitle;
        Intent target;

        public Intent() { }
        public Intent(string action) => Action = action;
        public Intent(string action, Android.Net.Uri uri) : this(action) => Data = uri;
        public Intent(Context packageContext, Type type) => Component = type;

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }

        /// <summary>
        /// The target and title stay private, so Extras stays empty, unlike Android, which puts
        /// them in the EXTRA_INTENT and EXTRA_TITLE extras.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser) { target = target, chooserTitle = title };

        public string Describe()
        {
            if (target != null)
                return $"chooser \"{chooserTitle}\" over {target.Describe()}";
            var extras = Extras.Select(e => e.Key + "=" + (e.Value is string[] a ? "[" + string.Join(", ", a) + "]" : e.Value));
            return $"action={Action} type={Type} package={Package} data={Data} extras={{{string.Join(", ", extras)}}}";
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }
}
