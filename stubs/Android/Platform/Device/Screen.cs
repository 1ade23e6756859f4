// Stand-in for the Android platform: the device's screen, printed as text.
//
// Screen format, one line each, after every command:
//   == <Activity class> "<action bar title>" [home] [busy]     [home]: home button; [busy]: NotTouchable
//   menu: <title> | <title>                                    the options menu, when it has items
//   <id>: [<kind> <state>...] "<text>" hint "<hint>"           each visible view, in layout order
//   <list id>[<n>]: <id>: [...] "<text>"; <id>: [image <drawable>]   each row the adapter drew
//   toast: <text> / browser: <address> / clipboard: "<text>" / error: <exception> (in <where>)
//   == (no activity: the app has ended)                        once the last activity has finished
// Kinds: text, edit, button, toggle, checkbox, image, list, grid, or the element name of another
// widget. States: enabled/disabled, checked/unchecked, password (masked with •), focused, link,
// clickable. A view without an id is named (Element) and shown only when it has text or an image;
// layout containers are not shown. Text is quoted with \n for newlines, cut at the text limit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace StandIn.Device
{
    internal static class Screen
    {
        public static int TextLimit { get; set; } = 400;

        public static string Quote(string text)
        {
            text ??= string.Empty;
            var cut = TextLimit > 0 && text.Length > TextLimit;
            var shown = (cut ? text.Substring(0, TextLimit) : text).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n").Replace("\t", "\\t");
            return "\"" + shown + (cut ? $"…\" ({text.Length} chars)" : "\"");
        }

        public static void Print(TextWriter output, Phone phone)
        {
            var record = phone.Activities.Top;
            if (record == null)
            {
                output.WriteLine("== (no activity: the app has ended)");
            }
            else
            {
                var activity = record.Activity;
                phone.Activities.EnsureMenu(record);
                output.WriteLine($"== {record.Name} {Quote(activity.ActionBar.Title ?? activity.Title)}"
                    + (activity.ActionBar.HomeButtonEnabled ? " [home]" : "")
                    + (phone.Activities.Busy ? " [busy]" : ""));
                if (record.MenuShown && record.Menu.Items.Count > 0)
                {
                    output.WriteLine("menu: " + string.Join(" | ", record.Menu.Items.Select(i => i.Title)));
                }

                if (activity.Content != null)
                {
                    foreach (var line in Lines(activity, activity.Content))
                    {
                        output.WriteLine(line);
                    }
                }
            }

            foreach (var line in phone.TakeEvents())
            {
                output.WriteLine(line);
            }
        }

        /// <summary>The name commands use for a view: its id's name in the app's Resource.Id.</summary>
        public static string Name(View view)
        {
            return view.Id != 0 ? Phone.Current.Resources.IdName(view.Id) : "(" + (view.Element ?? view.GetType().Name) + ")";
        }

        private static IEnumerable<string> Lines(Activity activity, View view)
        {
            if (view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            if (view is AbsListView list)
            {
                list.DrawRows();
                var name = Name(list);
                yield return $"{name}: [{(list is GridView ? "grid" : "list")} {list.Rows.Count} rows]";
                for (var i = 0; i < list.Rows.Count; i++)
                {
                    var row = list.Rows[i];
                    yield return $"{name}[{i}]: " + (row == null ? "(no view)" : string.Join("; ", Lines(activity, row)));
                }

                yield break;
            }

            if (view is ViewGroup)
            {
                foreach (var line in view.ChildViews.SelectMany(c => Lines(activity, c)))
                {
                    yield return line;
                }

                yield break;
            }

            var description = Describe(activity, view);
            if (description != null)
            {
                yield return Name(view) + ": " + description;
            }
        }

        private static string Describe(Activity activity, View view)
        {
            var state = new List<string>();
            string text = null;
            var plain = view.Id == 0;
            if (view is TextView textView)
            {
                text = textView.Text;
                if (view is EditText edit)
                {
                    state.Add("edit");
                    if (IsMasked(edit.InputType))
                    {
                        state.Add("password");
                        text = new string('•', text.Length);
                    }

                    if (activity.CurrentFocus == view)
                    {
                        state.Add("focused");
                    }

                    state.Add(view.Enabled ? null : "disabled");
                }
                else if (view is CompoundButton compound)
                {
                    state.Add(view is ToggleButton ? "toggle" : view is CheckBox ? "checkbox" : "check");
                    state.Add(compound.Checked ? "checked" : "unchecked");
                    state.Add(view.Enabled ? null : "disabled");
                }
                else if (view is Button)
                {
                    state.Add(view.Enabled ? "button enabled" : "button disabled");
                }
                else
                {
                    state.Add("text");
                    state.Add(textView.Linkified ? "link" : null);
                    state.Add(view.Clickable ? "clickable" : null);
                }

                var hint = text.Length == 0 && textView.Hint != null ? " hint " + Quote(textView.Hint) : "";
                if (plain && text.Length == 0)
                {
                    return null;
                }

                return $"[{string.Join(" ", state.Where(s => s != null))}] {Quote(text)}{hint}";
            }

            if (view is ImageView image)
            {
                if (plain && image.ImageResource == 0)
                {
                    return null;
                }

                state.Add(image.ImageResource == 0 ? "image" : "image " + Phone.Current.Resources.DrawableName(image.ImageResource));
                state.Add(view.Clickable ? "clickable" : null);
                return $"[{string.Join(" ", state.Where(s => s != null))}]";
            }

            return plain ? null : $"[{view.Element ?? view.GetType().Name}]";
        }

        /// <summary>Masked: a text password or web password, or a number password; not a visible password.</summary>
        private static bool IsMasked(InputTypes inputType)
        {
            var type = (int)inputType;
            var variation = type & 0xff0;
            return ((type & 0xf) == 1 && (variation == 0x80 || variation == 0xe0)) || ((type & 0xf) == 2 && variation == 0x10);
        }
    }
}
