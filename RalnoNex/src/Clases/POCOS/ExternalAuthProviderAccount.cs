/*
 * Links a user id, user name and access token to an ExternalAuthProviderType value, using plain
 * settable properties with no logic.
 */
using RalnoNex.Enums;
using RalnoNex.Clases.Sistema;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace RalnoNex.Clases.POCOS
{
    public class ExternalAuthProviderAccount
    {
        public ExternalAuthProviderType ExternalAuthProviderType { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string AccessToken { get; set; }
    }
}
