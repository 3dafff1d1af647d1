/// <summary>
/// The web service's host name; this machine unless the start sets another.
/// </summary>
public class HttpHelper
{
    public static string sDomain = "localhost";
}
