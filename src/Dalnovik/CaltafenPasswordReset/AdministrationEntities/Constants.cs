namespace Dalnovik.CaltafenPasswordReset.AdministrationEntities
{
    public static class Constants
    {
        /// <summary>
        /// The data contract and service contract namespace shared with the reset server.
        /// </summary>
        public const string ServiceNameSpace = "http://schemas.dalnovik.com/SPR";
    }
}
