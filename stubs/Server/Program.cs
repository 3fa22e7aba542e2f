// Stand-in for the RALMEFEN server: answers the app's data manager from data.json, read at every
// request. Start: dotnet run --project stubs/Server [--urls http://127.0.0.1:5080] [--data FILE]
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;

namespace Stubs.Server
{
    public static class RalmefenServer
    {
        public static void Main(string[] args) => Create(args).Run();

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5080");
            var app = builder.Build();
            string dataFile = app.Configuration["data"] ?? Path.Combine(app.Environment.ContentRootPath, "data.json");
            JsonNode Data() => JsonNode.Parse(File.ReadAllText(dataFile));

            // A form: isLogin true from the Login page; false from the Dashboard's check of a standing login.
            app.MapPost("/api/AuthenticateUserData", ([FromForm] string user, [FromForm] string password, [FromForm] bool isLogin) =>
            {
                var data = Data();
                var found = data["users"].AsArray().FirstOrDefault(u => (string)u["user"] == user && (string)u["password"] == password);
                if (found == null)
                {
                    return isLogin ? "{\"Table\":[]}" : ErrorRow("LOGOUT");
                }
                if (!(bool)found["active"])
                {
                    return ErrorRow("Your account is inactive, please contact your administrator");
                }
                var rows = found["groups"].AsArray().Select(name => new JsonObject
                {
                    ["VirtualGroup"] = (string)name,
                    ["SL"] = (string)data["groups"][(string)name]["SL"],
                    ["Message"] = (string)data["groups"][(string)name]["Message"]
                });
                return new JsonArray(rows.ToArray<JsonNode>()).ToJsonString();
            }).DisableAntiforgery();

            // The group's five rows: Volume, AHT, Shrinkage, AUX, Summary; an unknown group is not found.
            app.MapGet("/api/DownloadGraph", (string virtualGroup) =>
                Data()["groups"][virtualGroup] is JsonNode group
                    ? Results.Text(group["rows"].ToJsonString(), "application/json")
                    : Results.NotFound());

            return app;
        }

        static string ErrorRow(string message) =>
            new JsonArray(new JsonObject { ["VirtualGroup"] = "Error", ["SL"] = message, ["Message"] = "" }).ToJsonString();
    }
}
