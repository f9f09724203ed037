// Stand-in for BestHTTP's AuthenticationTypes, which the project's own Credentials.cs names.
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown
    }
}
