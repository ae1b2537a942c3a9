/// <summary>
/// The content server's address; the host points it at the server it runs.
/// </summary>
public class AppConfig
{
    public static string ServerUrl = "http://127.0.0.1:8090/";
}
