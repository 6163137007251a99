// Stand-in for the production-orders API server, on loopback.
// Arguments: prefix (http://127.0.0.1:5080/), data file, user, password.
using System.Net;
using System.Text;
using System.Text.Json;

public static class ApiStandIn
{
    public static async Task Main(string[] args)
    {
        Start(args[0], args[1], args[2], args[3]);
        await Task.Delay(Timeout.Infinite);
    }

    public static void Start(string prefix, string dataFile, string user, string password)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        var token = Guid.NewGuid().ToString("N");
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                var request = context.Request;
                var body = (request.HttpMethod, request.Url.AbsolutePath) switch
                {
                    ("POST", "/api/auth/signin") when JsonSerializer.Deserialize<Dictionary<string, string>>(request.InputStream) is var login
                        && login["username"] == user && login["password"] == password => JsonSerializer.Serialize(new { token }),
                    ("GET", "/api/orden-produccion/ordenes/area/widget") when request.Headers["Authorization"] == "Bearer " + token
                        => File.ReadAllText(dataFile),
                    _ => null
                };
                context.Response.StatusCode = body == null ? 401 : 200;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body ?? ""));
                context.Response.Close();
            }
        });
    }
}
