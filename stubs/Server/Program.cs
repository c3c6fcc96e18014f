// Stand-in for the auction backend the app calls (the real one cannot be had): a small ASP.NET Core server on
// http://localhost:5080 (--urls changes it) answering every call the app makes, from an in-memory store seeded from seed.json.
using System.Text;
using Newtonsoft.Json;

namespace PELROBEX.Server
{
    public static class Backend
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// The server with a fresh store; the store is the registered Store service.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://localhost:5080");
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            app.Run(context => Dispatch(context, store));
            return app;
        }

        /// <summary>
        /// Starts a server on url, e.g. "http://127.0.0.1:0" for a free port (app.Urls then holds the address).
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url)
        {
            var app = Build(new[] { "--urls", url });
            await app.StartAsync();
            return app;
        }

        /// <summary>
        /// Paths and query keys are matched case-insensitively and a trailing '/' is optional. A bearer
        /// token that maps to no user gets 401, as does a call that needs the user without one.
        /// </summary>
        private static async Task Dispatch(HttpContext context, Store store)
        {
            var path = context.Request.Path.Value.Trim('/').ToLowerInvariant();
            if (!Routes.Table.TryGetValue(context.Request.Method + " " + path, out var route))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var header = context.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
            var call = new Call { Http = context, Store = store, Token = token };
            lock (store) call.User = store.UserOfToken(token);
            if ((!string.IsNullOrEmpty(token) && call.User == null && path.StartsWith("api/")) || (route.NeedsUser && call.User == null))
            {
                context.Response.StatusCode = 401;
                return;
            }
            if (context.Request.HasFormContentType) call.Form = await context.Request.ReadFormAsync();
            else call.Body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            IResult result;
            lock (store) result = route.Handle(call);
            await result.ExecuteAsync(context);
        }
    }

    /// <summary>
    /// One request as a route handler sees it.
    /// </summary>
    public class Call
    {
        public HttpContext Http { get; set; }
        public Store Store { get; set; }
        /// <summary>
        /// The user of the bearer token; null without one.
        /// </summary>
        public User User { get; set; }
        public string Token { get; set; }
        public string Body { get; set; }
        public IFormCollection Form { get; set; }

        /// <summary>
        /// The query value, "" when absent.
        /// </summary>
        public string Q(string key) => Http.Request.Query[key].ToString();
        public int QInt(string key) => int.TryParse(Q(key), out var n) ? n : 0;
        public T Read<T>() => JsonConvert.DeserializeObject<T>(Body ?? "");
        /// <summary>
        /// This server's address with a trailing '/', as the app's API.Url.
        /// </summary>
        public string BaseUrl => $"{Http.Request.Scheme}://{Http.Request.Host}/";

        public static IResult Json(object value, int status = 200) => Results.Content(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);
        public static IResult Text(string text, int status = 200) => Results.Content(text, "text/plain", Encoding.UTF8, status);
        public static IResult Bad(string text) => Text(text, 400);
        public static IResult JsonOrBad(string error, object value) => error != null ? Bad(error) : Json(value);
        public static IResult TextOrBad(string error, string text = "") => error != null ? Bad(error) : Text(text);
    }
}
