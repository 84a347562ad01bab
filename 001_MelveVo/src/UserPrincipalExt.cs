using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace MelveVo
{
    /// <summary>
    /// Reads the directory attributes of a user that UserPrincipal does not expose. Each returns
    /// null when the attribute is not set.
    /// </summary>
    public static class UserPrincipalExt
    {
        public static string GetCompany(this UserPrincipal user) { return GetAttribute(user, "company"); }
        public static string GetStreetAddress(this UserPrincipal user) { return GetAttribute(user, "streetAddress"); }
        public static string GetCity(this UserPrincipal user) { return GetAttribute(user, "l"); }
        public static string GetState(this UserPrincipal user) { return GetAttribute(user, "st"); }
        public static string GetPostalCode(this UserPrincipal user) { return GetAttribute(user, "postalCode"); }
        public static string GetCountry(this UserPrincipal user) { return GetAttribute(user, "co"); }

        private static string GetAttribute(UserPrincipal user, string name)
        {
            var entry = (DirectoryEntry)user.GetUnderlyingObject();
            return entry.Properties.Contains(name) ? (string)entry.Properties[name].Value : null;
        }
    }
}
