using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using CommandControl;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Stubs.Host;
using Stubs.Server;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommandControl.Tests
{
    /// <summary>
    /// Runs the app on the host's screen against the server stand-in on a free loopback port,
    /// with a fresh copy of the server's data file, no preferences or stored password (so no standing
    /// login) and the network on.
    /// </summary>
    public abstract class AppTest
    {
        static readonly string original = Path.Combine(AppContext.BaseDirectory, "data.json");
        protected static readonly string DataFile = Path.GetTempFileName();
        static readonly string serverUrl;

        /// <summary>The path and query of each request the server was sent.</summary>
        protected static readonly List<string> RequestUrls = new List<string>();

        protected readonly Screen Screen = new Screen();
        readonly StringWriter output = new StringWriter();

        static AppTest()
        {
            WebApplication server = RalmefenServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", DataFile });
            server.Use((context, next) =>
            {
                RequestUrls.Add(context.Request.Path + context.Request.QueryString);
                return next(context);
            });
            server.Start();
            serverUrl = server.Urls.First() + "/";
        }

        protected AppTest()
        {
            File.Copy(original, DataFile, true);
            App.datamanager.BaseUrl = serverUrl;
            File.Delete(Path.Combine(AppContext.BaseDirectory, "preferences.json"));
            File.Delete(Path.Combine(AppContext.BaseDirectory, "securestorage.json"));
            Connectivity.NetworkAccess = NetworkAccess.Internet;
            Console.SetOut(output);
        }

        /// <summary>What the app and the host printed: alerts, the share sheet, orientation.</summary>
        protected string Output => output.ToString();

        protected void Start()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            Screen.Start();
        }

        protected void Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                Screen.Execute(command);
            }
        }

        protected void LogIn(string user, string password) => Run("type etUsername " + user, "type etPassword " + password, "tap btnlogin");

        protected T Get<T>(string name) where T : Element => (T)Screen.Find(name);

        /// <summary>The chart page's HTML.</summary>
        protected string ChartHtml() => ((HtmlWebViewSource)Get<WebView>("webviewone").Source).Html;

        /// <summary>A value of the server's data: row i of the group's chart rows.</summary>
        protected static string Row(string group, int i, string field = "value") => (string)JsonNode.Parse(File.ReadAllText(DataFile))["groups"][group]["rows"][i][field];

        protected static void EditData(string from, string to) => File.WriteAllText(DataFile, File.ReadAllText(DataFile).Replace(from, to));

        /// <summary>Points the app at a loopback port where no server listens.</summary>
        protected static void StopServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            App.datamanager.BaseUrl = "http://" + listener.LocalEndpoint + "/";
            listener.Stop();
        }
    }
}
