/*
 * Shows a list of password rules in whichever container the current layout has. If listId is
 * found, the rules appear in a ListView with captions; otherwise they appear in a GridView of
 * icons, and tapping a cell shows that rule's caption as a toast. The hosting activity calls
 * UpdateRules after rule states change so the adapter redraws. With isVisible false, the container
 * is hidden and gets no adapter.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Caltafen.Mobile;
using System.Collections.Generic;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    public class PasswordRulesView
    {
        private readonly AdapterView<IListAdapter> _list;
        private readonly Activity _resetActivity;

        public PasswordRulesView(Activity resetActivity, List<ControlPasswordRule> rules, int listId, int gridId, bool isVisible = true)
        {
            _resetActivity = resetActivity;
            // The layout decides the form: FindViewById returns null when the layout has no view
            // with listId, which sends the code to the grid branch.
            _list = _resetActivity.FindViewById<ListView>(listId);
            if (_list != null)
            {
                _list = _resetActivity.FindViewById<ListView>(listId);
                if (isVisible)
                {
                    _list.Adapter = new PasswordRuleListAdapter(_resetActivity, rules);
                }
                else
                {
                    // The container is hidden and given no adapter, so UpdateRules later finds no
                    // BaseAdapter and does nothing.
                    _list.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                _list = _resetActivity.FindViewById<GridView>(gridId);
                if (isVisible)
                {
                    _list.Adapter = new PasswordRuleImageAdapter(_resetActivity, rules);
                    // Only the grid gets a click handler, since its cells show no caption.
                    _list.ItemClick += RulesGridItemClick;
                }
                else
                {
                    _list.Visibility = ViewStates.Gone;
                }
            }
        }

        public void UpdateRules()
        {
            // The as-cast gives null when no adapter was set, which makes this call a no-op.
            var adapter = _list.Adapter as BaseAdapter;
            if (adapter != null)
            {
                adapter.NotifyDataSetChanged();
            }
        }

        private void RulesGridItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            var rulesAdapter = _list.Adapter as PasswordRuleAdapter;
            if (rulesAdapter == null)
                return;
            // The toast helper lives on the two reset activities, so a caption is shown only when
            // the host is one of them; a tap under any other host activity does nothing.
            var withPassphraseActivity = _resetActivity as ResetWithPassphraseActivity;
            if (withPassphraseActivity != null)
            {
                withPassphraseActivity.ShowToastMessage(rulesAdapter[args.Position].Caption);
            }
            else
            {
                var withRulesActivity = _resetActivity as ResetWithRulesActivity;
                if (withRulesActivity != null)
                {
                    withRulesActivity.ShowToastMessage(rulesAdapter[args.Position].Caption);
                }
            }
        }
    }
}
