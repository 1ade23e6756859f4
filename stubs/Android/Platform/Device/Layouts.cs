// Stand-in for the Android platform: the app's resources (its generated Resource class and layout
// files) and the layout inflater that turns layout XML into stand-in views.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace StandIn.Device
{
    /// <summary>
    /// The app's generated Resource class (nested Layout, Id, Drawable, Animation classes of int
    /// constants) and its Resources folder with layout/NAME.xml files.
    /// </summary>
    internal sealed class AppResources
    {
        private readonly Dictionary<string, Dictionary<string, int>> _values = new Dictionary<string, Dictionary<string, int>>();
        private readonly Assembly _app;

        public AppResources(Assembly app, Type resourceClass, string folder)
        {
            _app = app;
            Folder = folder;
            foreach (var nested in resourceClass.GetNestedTypes())
            {
                _values[nested.Name] = nested.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Where(f => f.FieldType == typeof(int))
                    .ToDictionary(f => f.Name, f => (int)f.GetValue(null));
            }
        }

        public string Folder { get; }

        public string LayoutName(int id) => NameOf("Layout", id) ?? throw Missing("Layout", id);
        public string AnimationName(int id) => NameOf("Animation", id) ?? throw Missing("Animation", id);
        public string DrawableName(int id) => NameOf("Drawable", id) ?? "0x" + id.ToString("x8");

        /// <summary>The layout's name in Resource.Id, or for a platform id its Android name.</summary>
        public string IdName(int id)
        {
            return id == Android.Resource.Id.Home ? "home" : NameOf("Id", id) ?? "0x" + id.ToString("x8");
        }

        public int Value(string kind, string name, string layout)
        {
            if (_values.TryGetValue(kind, out var names) && names.TryGetValue(name, out var value))
            {
                return value;
            }

            throw new InvalidOperationException($"Layout '{layout}': '{name}' is not in the app's Resource.{kind}.");
        }

        public string LayoutFile(string name)
        {
            var dir = Path.Combine(Folder, "layout");
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                : null;
            return file ?? throw new FileNotFoundException($"The layout '{name}' has no file {Path.Combine(dir, name + ".xml")}.");
        }

        /// <summary>The app's view class of that full name (case-insensitive), or null.</summary>
        public Type AppViewType(string fullName)
        {
            return _app.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, fullName, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(t));
        }

        private string NameOf(string kind, int id)
        {
            return _values.TryGetValue(kind, out var names) ? names.FirstOrDefault(p => p.Value == id).Key : null;
        }

        private static Exception Missing(string kind, int id)
        {
            return new InvalidOperationException($"0x{id:x8} is not in the app's Resource.{kind}.");
        }
    }

    /// <summary>A layout element's android: attributes, as the views' (Context, IAttributeSet) constructors read them.</summary>
    internal sealed class LayoutAttributes : IAttributeSet
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        private static readonly Dictionary<string, int> InputTypeNames = new Dictionary<string, int>
        {
            ["none"] = 0x0, ["text"] = 0x1, ["textCapCharacters"] = 0x1001, ["textCapWords"] = 0x2001,
            ["textCapSentences"] = 0x4001, ["textAutoCorrect"] = 0x8001, ["textAutoComplete"] = 0x10001,
            ["textMultiLine"] = 0x20001, ["textImeMultiLine"] = 0x40001, ["textNoSuggestions"] = 0x80001,
            ["textUri"] = 0x11, ["textEmailAddress"] = 0x21, ["textEmailSubject"] = 0x31,
            ["textShortMessage"] = 0x41, ["textLongMessage"] = 0x51, ["textPersonName"] = 0x61,
            ["textPostalAddress"] = 0x71, ["textPassword"] = 0x81, ["textVisiblePassword"] = 0x91,
            ["textWebEditText"] = 0xa1, ["textFilter"] = 0xb1, ["textPhonetic"] = 0xc1,
            ["textWebEmailAddress"] = 0xd1, ["textWebPassword"] = 0xe1, ["number"] = 0x2,
            ["numberSigned"] = 0x1002, ["numberDecimal"] = 0x2002, ["numberPassword"] = 0x12,
            ["phone"] = 0x3, ["datetime"] = 0x4, ["date"] = 0x14, ["time"] = 0x24,
        };

        private static readonly Dictionary<string, int> ImeOptionNames = new Dictionary<string, int>
        {
            ["normal"] = 0x0, ["actionUnspecified"] = 0x0, ["actionNone"] = 0x1, ["actionGo"] = 0x2,
            ["actionSearch"] = 0x3, ["actionSend"] = 0x4, ["actionNext"] = 0x5, ["actionDone"] = 0x6,
            ["actionPrevious"] = 0x7, ["flagNoPersonalizedLearning"] = 0x1000000, ["flagNoFullscreen"] = 0x2000000,
            ["flagNavigatePrevious"] = 0x4000000, ["flagNavigateNext"] = 0x8000000, ["flagNoExtractUi"] = 0x10000000,
            ["flagNoAccessoryAction"] = 0x20000000, ["flagNoEnterAction"] = 0x40000000, ["flagForceAscii"] = unchecked((int)0x80000000),
        };

        private readonly XElement _element;
        private readonly string _layout;

        public LayoutAttributes(XElement element, string layout)
        {
            _element = element;
            _layout = layout;
            Element = element.Name.LocalName;
        }

        public string Element { get; }

        public string Raw(string name)
        {
            return _element.Attribute(AndroidNs + name)?.Value;
        }

        /// <summary>"@+id/x" and "@id/x" take the app's Resource.Id.x; an id it lacks fails loudly.</summary>
        public int Id
        {
            get
            {
                var raw = Raw("id");
                if (raw == null)
                {
                    return 0;
                }

                if (raw == "@android:id/home")
                {
                    return Android.Resource.Id.Home;
                }

                // Any other id is looked up by its name after the slash in the app's Resource.Id,
                // so "@android:id/list" takes the app's own Resource.Id.list, whereas Android
                // would use the platform id android.R.id.list.
                var slash = raw.IndexOf('/');
                return Phone.Current.Resources.Value("Id", slash < 0 ? raw : raw.Substring(slash + 1), _layout);
            }
        }

        public ViewStates Visibility
        {
            get
            {
                switch (Raw("visibility"))
                {
                    case null:
                    case "visible":
                        return ViewStates.Visible;
                    case "invisible":
                        return ViewStates.Invisible;
                    case "gone":
                        return ViewStates.Gone;
                    default:
                        throw Bad("visibility");
                }
            }
        }

        public InputTypes? InputType => Raw("inputType") == null ? (InputTypes?)null : (InputTypes)Flags("inputType", InputTypeNames);
        public ImeAction? ImeOptions => Raw("imeOptions") == null ? (ImeAction?)null : (ImeAction)Flags("imeOptions", ImeOptionNames);

        /// <summary>Text with Android's resource escapes (\n, \t, \', \", \\) undone.</summary>
        public string Text(string name)
        {
            var raw = Raw(name);
            if (raw == null)
            {
                return null;
            }

            var text = new System.Text.StringBuilder();
            for (var i = 0; i < raw.Length; i++)
            {
                if (raw[i] == '\\' && i + 1 < raw.Length)
                {
                    var c = raw[++i];
                    text.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else
                {
                    text.Append(raw[i]);
                }
            }

            return text.ToString();
        }

        public bool? Bool(string name)
        {
            var raw = Raw(name);
            return raw == null ? (bool?)null : raw == "true" ? true : raw == "false" ? false : throw Bad(name);
        }

        /// <summary>"@drawable/x" takes the app's Resource.Drawable.x; other sources show no image.</summary>
        public int? Drawable(string name)
        {
            var raw = Raw(name);
            return raw != null && raw.StartsWith("@drawable/")
                ? Phone.Current.Resources.Value("Drawable", raw.Substring("@drawable/".Length), _layout)
                : (int?)null;
        }

        private int Flags(string name, Dictionary<string, int> names)
        {
            var value = 0;
            foreach (var part in Raw(name).Split('|').Select(p => p.Trim()))
            {
                if (names.TryGetValue(part, out var bits))
                {
                    value |= bits;
                }
                else if (part.StartsWith("0x") && int.TryParse(part.Substring(2), NumberStyles.HexNumber, null, out bits))
                {
                    value |= bits;
                }
                else
                {
                    throw Bad(name);
                }
            }

            return value;
        }

        private Exception Bad(string name)
        {
            return new InvalidOperationException($"Layout '{_layout}': <{Element}> has an unknown android:{name}=\"{Raw(name)}\".");
        }
    }

    /// <summary>Reads layout XML: each element becomes the stand-in view of that name or the app's own view class.</summary>
    internal static class LayoutReader
    {
        private static readonly Dictionary<string, Type> Widgets = new Dictionary<string, Type>
        {
            ["TextView"] = typeof(TextView), ["EditText"] = typeof(EditText), ["Button"] = typeof(Button),
            ["ToggleButton"] = typeof(ToggleButton), ["CheckBox"] = typeof(CheckBox), ["ImageView"] = typeof(ImageView),
            ["ListView"] = typeof(ListView), ["GridView"] = typeof(GridView), ["LinearLayout"] = typeof(LinearLayout),
            ["RelativeLayout"] = typeof(RelativeLayout), ["FrameLayout"] = typeof(FrameLayout), ["ScrollView"] = typeof(ScrollView),
            ["View"] = typeof(PlainView), ["ProgressBar"] = typeof(PlainView), ["Space"] = typeof(PlainView),
            ["TableLayout"] = typeof(PlainGroup), ["TableRow"] = typeof(PlainGroup), ["HorizontalScrollView"] = typeof(PlainGroup),
        };

        public static View Inflate(Context context, int layoutId, ViewGroup root)
        {
            return Inflate(context, Phone.Current.Resources.LayoutName(layoutId), root);
        }

        private static View Inflate(Context context, string layout, ViewGroup root)
        {
            var view = Build(context, XDocument.Load(Phone.Current.Resources.LayoutFile(layout)).Root, layout);
            root?.AddView(view);
            return root ?? view;
        }

        private static View Build(Context context, XElement element, string layout)
        {
            var attrs = new LayoutAttributes(element, layout);
            var type = ViewType(attrs.Element, layout);
            View created;
            try
            {
                created = (View)Activator.CreateInstance(type, context, attrs);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            catch (MissingMethodException)
            {
                throw new InvalidOperationException($"Layout '{layout}': {type.FullName} has no (Context, IAttributeSet) constructor.");
            }

            // Every child element must be a view: <requestFocus/> and <tag> under a widget fail as
            // children of a non-group, and <include> and <merge> fail as unknown widgets, whereas
            // Android's inflater handles all four.
            foreach (var child in element.Elements())
            {
                var group = created as ViewGroup ?? throw new InvalidOperationException($"Layout '{layout}': <{attrs.Element}> has child elements but is not a ViewGroup.");
                group.AddView(Build(context, child, layout));
            }

            // Android calls each view's onFinishInflate once its children are added, but this stub
            // calls nothing at this point.
            return created;
        }

        /// <summary>A plain name is a stand-in widget; a dotted one the app's view class of that full name.</summary>
        private static Type ViewType(string element, string layout)
        {
            if (Widgets.TryGetValue(element, out var type))
            {
                return type;
            }

            return (element.Contains('.') ? Phone.Current.Resources.AppViewType(element) : null)
                ?? throw new InvalidOperationException($"Layout '{layout}': <{element}> is neither a known widget nor a view class of the app.");
        }

        /// <summary>A widget the app never touches (View, ProgressBar, Space): shown by its element name.</summary>
        private sealed class PlainView : View
        {
            public PlainView(Context context, IAttributeSet attrs) : base(context, attrs)
            {
            }
        }

        private sealed class PlainGroup : ViewGroup
        {
            public PlainGroup(Context context, IAttributeSet attrs) : base(context, attrs)
            {
            }
        }
    }
}
