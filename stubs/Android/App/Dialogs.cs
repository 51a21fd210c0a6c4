// Stand-in for Android.App's dialogs and Android.Widget.Toast: each one prints itself when shown;
// the launcher's "dialog" action presses a button of the open dialog or chooses one of its items.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public bool IsShowing { get; private set; }
        public virtual void Show() { IsShowing = true; }
        public virtual void Hide() { IsShowing = false; }
        public void Dismiss() { if (IsShowing) Hide(); if (Device.Current.OpenDialog == this) Device.Current.OpenDialog = null; }
    }

    public class AlertDialog : Dialog
    {
        internal string Title, Message, Choice;
        internal string[] Items;
        internal int Checked;
        internal EventHandler<DialogClickEventArgs> ItemClick;
        internal readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();

        public override void Show()
        {
            base.Show();
            Device.Current.OpenDialog = this;
            var items = Items?.Select((item, i) => $"{i}: {item}{(i == Checked ? " (checked)" : "")}");
            Device.Current.Print($"Dialog \"{Title}\": {Message}{(items == null ? "" : string.Join(" | ", items))} [{string.Join("] [", Buttons.Select(b => b.Text))}]");
        }

        /// <summary>A button runs its handler and closes the dialog; an item only runs its handler.</summary>
        public void Press(string choice)
        {
            if (int.TryParse(choice, out var which) && Items != null)
            {
                ItemClick?.Invoke(this, new DialogClickEventArgs(which));
                return;
            }
            var button = Buttons.First(b => b.Text == choice);
            button.Handler?.Invoke(this, new DialogClickEventArgs(button.Which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -1, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -2, handler)); return this; }

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.Checked = checkedItem;
                dialog.ItemClick = handler;
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, where Android's Create builds a new one each
            /// time.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public enum ProgressDialogStyle { Spinner, Horizontal }

    /// <summary>While one is showing, the launcher keeps pumping the main looper.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) { }
        public int Progress { get; set; }
        /// <summary>
        /// Ignored: the style is never shown, and Progress is never printed.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public void SetTitle(string title) => Title = title;
        public void SetMessage(string message) => Message = message;
        /// <summary>
        /// Ignored, since no back key or outside tap exists here.
        /// </summary>
        public void SetCancelable(bool flag) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }
        /// <summary>
        /// Passes -2 as the button's Which, where Android's SetButton(text, listener) makes a
        /// positive button.
        /// </summary>
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add((text, -2, handler));

        public override void Show()
        {
            if (IsShowing)
                return;
            base.Show();
            Device.Current.Looper.ProgressDialogs++;
        }

        public override void Hide()
        {
            if (!IsShowing)
                return;
            base.Hide();
            Device.Current.Looper.ProgressDialogs--;
            Device.Current.Print($"ProgressDialog \"{Title}\" hidden");
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) => this.text = text;
        /// <summary>
        /// The duration is ignored, and the text prints at once on Show.
        /// </summary>
        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Android.App.Device.Current.Print("Toast: " + text);
    }
}
