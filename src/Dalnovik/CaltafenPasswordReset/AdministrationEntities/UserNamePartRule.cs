/*
 * Password rule that fails when the password contains any three-character fragment of the user's
 * name words, compared after upper-casing both sides.
 */
namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = Constants.ServiceNameSpace)]
    public class UserNamePartRule : PasswordRuleBase
    {
        public const string RuleName = "DisallowUserNameParts";

        public UserNamePartRule(string caption)
            : base(caption)
        {
        }

        public UserNamePartRule()
        {
        }

        public override string Name => RuleName;

        public override bool GetIsSatisfied(string password, PasswordDetails passwordDetails, UserNameDetails userNameDetails)
        {
            var uncasedPassword = password.ToUpperInvariant();
            
            // All over an empty list is true, so a user with no name word of 3 or more characters
            // always passes. Example: "xSmi1" becomes "XSMI1", which contains SMI from SMITH, so
            // it fails.
            return userNameDetails.UserNameWordParts.All(namePart => !uncasedPassword.Contains(namePart));
        }
    }
}
