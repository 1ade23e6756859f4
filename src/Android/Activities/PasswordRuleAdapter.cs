/*
 * Base list adapter over a list of password rules, shared by the list and the grid forms.
 * Subclasses supply GetView and use StateImages to pick a drawable for each rule state. Count and
 * the indexer read straight from the list passed in, so changes to that list show after
 * NotifyDataSetChanged.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Caltafen.Mobile;

namespace Caltafen.uReset.Mobile.Reset.Android.Activities
{
    public abstract class PasswordRuleAdapter : BaseAdapter<ControlPasswordRule>
    {
        /// <summary>
        /// Maps each of the four rule states to its drawable; a state missing from this table would
        /// make the dictionary lookup in GetView throw KeyNotFoundException.
        /// </summary>
        protected static readonly Dictionary<PasswordRuleState, int> StateImages = new Dictionary
            <PasswordRuleState, int>
        {
            {PasswordRuleState.Ok, Resource.Drawable.Rule_OK},
            {PasswordRuleState.NotOk, Resource.Drawable.Rule_Failed},
            {PasswordRuleState.Disabled, Resource.Drawable.Rule_Disabled},
            {PasswordRuleState.Unknown, Resource.Drawable.Rule_Unknown }
        };

        private readonly List<ControlPasswordRule> _rules;
        /// <summary>
        /// The activity whose LayoutInflater the subclasses use to inflate item views.
        /// </summary>
        protected readonly Activity WithRulesActivity;

        protected PasswordRuleAdapter(Activity withRulesActivity, List<ControlPasswordRule> rules)
        {
            WithRulesActivity = withRulesActivity;
            // The list reference is stored as given, so rule changes made in that same list show
            // on the next refresh.
            _rules = rules;
        }

        #region implemented abstract members of BaseAdapter

        public abstract override View GetView(int position, View convertView, ViewGroup parent);

        #endregion

        #region implemented abstract members of BaseAdapter

        public override int Count
        {
            get { return _rules.Count; }
        }

        public override ControlPasswordRule this[int position]
        {
            get { return _rules[position]; }
        }

        #endregion

        #region implemented abstract members of BaseAdapter

        public override long GetItemId(int position)
        {
            // The id is the hash code of the rule at that position, widened to long.
            return this[position].GetHashCode();
        }

        #endregion
    }
}
