/*
 * Wraps a password rule with a bindable status so a view can show whether each rule is met.
 * RuleState and SetCaption raise PropertyChanged. RuleName and Caption read straight from the
 * wrapped rule.
 */
namespace Caltafen.uReset.Mobile.Reset
{
    using System.ComponentModel;

    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    public class ControlPasswordRule : INotifyPropertyChanged
    {
        private PasswordRuleState _ruleState;

        public ControlPasswordRule(PasswordRuleState ruleState, PasswordRuleBase passwordRule, bool isServerSide)
        {
            RuleState = ruleState;
            PasswordRule = passwordRule;
            IsServerSide = isServerSide;
        }

        public PasswordRuleState RuleState
        {
            get
            {
                return _ruleState;
            }

            set
            {
                // Notifying only on a real change avoids extra notifications when the same state
                // is assigned again.
                if (value != _ruleState)
                {
                    _ruleState = value;
                    OnPropertyChanged("RuleState");
                }
            }
        }

        public PasswordRuleBase PasswordRule { get; set; }

        /// <summary>
        /// Reads the wrapped rule each time, so it throws a NullReferenceException while
        /// PasswordRule is null.
        /// </summary>
        public string RuleName => PasswordRule.Name;

        public string Caption => PasswordRule.Caption;

        public bool IsServerSide { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void SetCaption(string caption)
        {
            // A null caption is stored as an empty string. The notification names Caption because
            // that property reads the rule's caption.
            PasswordRule.Caption = caption ?? string.Empty;
            OnPropertyChanged("Caption");
        }
    }
}
