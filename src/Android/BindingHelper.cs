/*
 * Wires Android views to view-model properties found by reflection from their names: text and
 * checked state flow from source to view, or both ways, clicks and the Enter key run commands, and
 * a boolean property can enable or grey out a view. Loop prevention rests on two shared static
 * sets of keys made from the source's hash code plus the property name; while one side is being
 * written its key sits in one set, and the handler for the opposite direction returns early when
 * it finds it there. Each bind copies the current source value into the view at once, and handlers
 * are only ever added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Graphics;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    public static class BindingHelper
    {
        /// <summary>
        /// Keys whose source property is being written from a view; PropertyChanged handlers skip
        /// these, so a value typed or checked by the user is not pushed straight back into the same
        /// view.
        /// </summary>
        private static readonly HashSet<string> SourceUpdates = new HashSet<string>();
        /// <summary>
        /// Keys whose view is being written from the source; the TextChanged and CheckedChange
        /// handlers skip these, so the view's own change event does not write the value back to the
        /// source.
        /// </summary>
        private static readonly HashSet<string> ControlUpdates = new HashSet<string>();

        public static void BindText(TextView control, INotifyPropertyChanged source, string propertyName, BindingMode bindingMode = BindingMode.OneWay)
        {
            if(control == null)
            {
                throw new ArgumentNullException($"control cannot be null. Called with source = '{source}' and propertyName = '{propertyName}'");
            }

            if(source == null)
            {
                throw new ArgumentNullException($"source cannot be null. Called with control = '{control}' and propertyName = '{propertyName}'");
            }

            var sourceType = source.GetType();

            // The lookup is by exact public property name; a missing name fails here at bind time
            // instead of later inside an event handler.
            var sourceProperty = sourceType.GetProperty(propertyName);
            if(sourceProperty == null)
            {
                throw new ArgumentException($"There is not property called '{propertyName}' on the source '{source}'");
            }

            // For example, a source with hash code 1234 bound to "Answer" gives the key
            // "1234Answer"; two sources with equal hash codes bound to the same property name
            // share one key.
            string propertyId = source.GetHashCode().ToString() + propertyName;

            source.PropertyChanged += (s,e) =>
            {
                if (e.PropertyName != propertyName)
                {
                    return;
                }

                if(IsSourceUpdating(propertyId))
                {
                    return;
                }

                SetControlUpdatingFlag(propertyId);
                try
                {
                    // The property must hold a string; any other type makes this cast throw
                    // InvalidCastException inside the event.
                    control.Text = (string)sourceProperty.GetValue(source);
                }
                finally
                {
                    RemoveControlUpdatingFlag(propertyId);
                }
            };

            if (bindingMode == BindingMode.TwoWay)
            {
                control.TextChanged += (s, e) =>
                {
                    if(IsControlUpdating(propertyId))
                    {
                        return;
                    }

                    SetSourceUpdatingFlag(propertyId);
                    try
                    {
                        // Setting the property raises PropertyChanged, which the source flag set
                        // above suppresses, so the typed text is not written back into the field.
                        sourceProperty.SetValue(source, e.Text.ToString());
                    }
                    finally
                    {
                        RemoveSourceUpdatingFlag(propertyId);
                    }
                };
            }

            
            // Initial push of the current value; the control flag stops a TwoWay TextChanged
            // handler, attached just above, from copying the same text back into the source.
            SetControlUpdatingFlag(propertyId);
            try
            {
                control.Text = (string)sourceProperty.GetValue(source);
            }
            finally
            {
                RemoveControlUpdatingFlag(propertyId);
            }
        }

        /// <summary>
        /// Defaults to TwoWay and has no null or missing-property checks: a null source throws
        /// NullReferenceException on the first line, and an unknown name leaves sourceProperty null
        /// so the initial push below throws.
        /// </summary>
        public static void BindChecked(CompoundButton control, INotifyPropertyChanged source, string propertyName, BindingMode bindingMode = BindingMode.TwoWay)
        {
            var sourceProperty = source.GetType().GetProperty(propertyName);
            string propertyId = source.GetHashCode().ToString() + propertyName;

            source.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != propertyName)
                {
                    return;
                }

                if (IsSourceUpdating(propertyId))
                {
                    return;
                }

                SetControlUpdatingFlag(propertyId);
                try
                {
                    // The property must be a bool; the unboxing cast throws for any other type,
                    // including a null from a nullable bool.
                    control.Checked = (bool)sourceProperty.GetValue(source);
                }
                finally
                {
                    RemoveControlUpdatingFlag(propertyId);
                }
            };

            if(bindingMode == BindingMode.TwoWay)
            {
                control.CheckedChange += (s, e) =>
                {
                    if (IsControlUpdating(propertyId))
                    {
                        return;
                    }

                    SetSourceUpdatingFlag(propertyId);
                    try
                    { 
                        sourceProperty.SetValue(source, e.IsChecked);
                    }
                    finally
                    {
                        RemoveSourceUpdatingFlag(propertyId);
                    }
                };
            }
            
            SetControlUpdatingFlag(propertyId);
            try
            {
                control.Checked = (bool)sourceProperty.GetValue(source);
            }
            finally
            {
                RemoveControlUpdatingFlag(propertyId);
            }
        }

        /// <summary>
        /// Shares its three leading parameters with the overload above; a call passing only three
        /// arguments resolves here, because C# prefers the candidate that needs no default values,
        /// so such calls bind TwoWay rather than OneWay.
        /// </summary>
        public static void BindText(TextView control, INotifyPropertyChanged source, string propertyName)
        {
            BindText(control, source, propertyName, BindingMode.TwoWay);
        }

        public static void BindClick(View control, ICommand command)
        {
            // The command always receives a null parameter, and CanExecute is not consulted;
            // whether the view can be clicked is left to BindClickWithClickEnabler.
            control.Click += (s, e) => command.Execute(null);
        }

        public static void BindClickWithClickEnabler(View control, ICommand command, INotifyPropertyChanged source, string propertyName)
        {
            // The click handler is attached first, and the enabler then sets the view's current
            // enabled state before this call returns.
            BindClick(control, command);
            BindClickEnabler(control, source, propertyName);
        }

        /// <summary>
        /// The sets hold no counts, so nested updates of one key share a single entry and the inner
        /// removal also clears it for the outer update.
        /// </summary>
        static void SetSourceUpdatingFlag(string propertyId)
        {
            if (!SourceUpdates.Contains(propertyId))
            {
                SourceUpdates.Add(propertyId);
            }
        }

        static void RemoveSourceUpdatingFlag(string propertyId)
        {
            if (SourceUpdates.Contains(propertyId))
            {
                SourceUpdates.Remove(propertyId);
            }
        }

        static bool IsSourceUpdating(string propertyId)
        {
            return (SourceUpdates.Contains(propertyId));
        }

        static void SetControlUpdatingFlag(string propertyId)
        {
            if (!ControlUpdates.Contains(propertyId))
            {
                ControlUpdates.Add(propertyId);
            }
        }

        static void RemoveControlUpdatingFlag(string propertyId)
        {
            if (ControlUpdates.Contains(propertyId))
            {
                ControlUpdates.Remove(propertyId);
            }
        }

        static bool IsControlUpdating(string propertyId)
        {
            return (ControlUpdates.Contains(propertyId));
        }

        public static void BindEnter(EditText control, ICommand command)
        {
            control.KeyPress += (s, e) =>
            {
                // Runs the command on Enter's key-down alone and marks only Enter as handled; every
                // other key is set unhandled, since the event comes handled, and the field still
                // processes it.
                e.Handled = false;
                if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Down)
                {
                    command.Execute(null);
                    e.Handled = true;
                }
            };
        }

        /// <summary>
        /// Mirrors a boolean property onto the view's clickability, enabled state and background
        /// tint, immediately and again on each change of that property.
        /// </summary>
        static void BindClickEnabler(View control, INotifyPropertyChanged source, string propertyName)
        {
            if (control == null)
            {
                throw new ArgumentNullException($"control cannot be null. Called with source = '{source}' and propertyName = '{propertyName}'");
            }

            if (source == null)
            {
                throw new ArgumentNullException($"source cannot be null. Called with control = '{control}' and propertyName = '{propertyName}'");
            }

            var sourceType = source.GetType();

            var sourceProperty = sourceType.GetProperty(propertyName);
            if (sourceProperty == null)
            {
                throw new ArgumentException($"There is not property called '{propertyName}' on the source '{source}'");
            }

            string propertyId = source.GetHashCode().ToString() + propertyName;

            source.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != propertyName)
                {
                    return;
                }

                if (IsSourceUpdating(propertyId))
                {
                    return;
                }

                ToggleButtonState(control, source, propertyId, sourceProperty);
            };

            ToggleButtonState(control, source, propertyId, sourceProperty);
        }

        static void ToggleButtonState(View control,INotifyPropertyChanged source, string propertyId, System.Reflection.PropertyInfo sourceProperty)
        {
            SetControlUpdatingFlag(propertyId);
            try
            {
                var isEnabled = (bool)sourceProperty.GetValue(source);
                control.Clickable = isEnabled;
                control.Enabled = isEnabled;
                // The view needs a background drawable; with none, this is null and the filter
                // calls below throw NullReferenceException.
                var background = control.Background;
                if (isEnabled)
                {
                    background.ClearColorFilter();
                }
                else
                {
                    // Multiplying by gray darkens the disabled background; enabling clears every
                    // color filter on the drawable, including any set elsewhere.
                    background.SetColorFilter(BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(global::Android.Graphics.Color.Gray, BlendModeCompat.Multiply));
                }
            }
            finally
            {
                RemoveControlUpdatingFlag(propertyId);
            }
        }
    }
}
