/*
 * Grid form of the password rules, where each cell shows only the rule's state icon. The caption
 * is not drawn in the cell; PasswordRulesView shows it as a toast when the cell is tapped.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Caltafen.Mobile;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    internal class PasswordRuleImageAdapter : PasswordRuleAdapter
    {
        public PasswordRuleImageAdapter(Activity withRulesActivity, List<ControlPasswordRule> rules)
            : base(withRulesActivity, rules)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var rule = this[position];
            // A recycled view is reused as it is; only when none is given is a new one inflated,
            // with no parent.
            var retView = convertView ?? WithRulesActivity.LayoutInflater.Inflate(Resource.Layout.PasswordRuleImage, null);
            // The state is read on each GetView call, so NotifyDataSetChanged picks up state
            // changes.
            var img = StateImages[rule.RuleState];
            retView.FindViewById<ImageView>(Resource.Id.PasswordRuleImageState).SetImageResource(img);
            return retView;
        }
    }
}
