/*
 * Serializable record of one visited page, its view type and sub-page index, kept in the session's
 * back stack. ToString gives, for example, "Login (0)".
 */
namespace Caltafen.uReset.Mobile.Reset
{
    using System.Runtime.Serialization;
    using Dalnovik.CaltafenPasswordReset.AdministrationEntities;

    [DataContract(Namespace = Constants.ServiceNameSpace)]
    public class StackFrame
    {
        public StackFrame(ViewType view, int subIndex)
        {
            View = view;
            SubIndex = subIndex;
        }

        [DataMember]
        public ViewType View { get; set; }

        [DataMember]
        public int SubIndex { get; set; }

        public override string ToString()
        {
            return View + " (" + SubIndex + ")";
        }
    }
}
