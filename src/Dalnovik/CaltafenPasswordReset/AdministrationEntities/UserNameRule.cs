/*
 * Password rule that fails when the password contains any whole name word of the user, compared
 * after upper-casing both sides.
 */
namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = Constants.ServiceNameSpace)]
    public class UserNameRule : PasswordRuleBase
    {
        public const string RuleName = "DisallowUserName";

        public UserNameRule(string caption)
            : base(caption)
        {
        }

        public UserNameRule()
        {
        }

        public override string Name => RuleName;

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails, UserNameDetails userNameDetails)
        {
            var uncasedPassword = password.ToUpperInvariant();

            // Only whole words count: with the word SMITH, "xSmi1" passes but "mysmith" fails. An
            // empty word list always passes.
            return userNameDetails.UserNameWords.All(namePart => !uncasedPassword.Contains(namePart));
        }
    }
}
