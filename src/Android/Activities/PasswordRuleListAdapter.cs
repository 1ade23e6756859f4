/*
 * List form of the password rules, where each row shows the rule's caption next to its state icon.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Caltafen.Mobile;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    internal class PasswordRuleListAdapter : PasswordRuleAdapter
    {
        public PasswordRuleListAdapter(Activity withRulesActivity, List<ControlPasswordRule> rules)
            : base(withRulesActivity, rules)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var rule = this[position];
            // Reuses the recycled row when there is one, otherwise inflates the text row layout.
            var retView = convertView ?? WithRulesActivity.LayoutInflater.Inflate(Resource.Layout.PasswordRuleText, null);
            retView.FindViewById<TextView>(Resource.Id.PasswordRuleTextCaption).Text = rule.Caption;
            // Caption and icon are both set on every call, so a recycled row never keeps data from
            // the rule it showed before.
            var img = StateImages[rule.RuleState];
            retView.FindViewById<ImageView>(Resource.Id.PasswordRuleTextState).SetImageResource(img);
            return retView;
        }
    }
}
