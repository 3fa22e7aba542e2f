/*
 * Sends the app's requests to the server over one shared HttpClient and blocks the calling thread
 * until each reply arrives. Login posts a form and returns the reply text unparsed, while graph
 * data is fetched by GET and parsed from JSON into a list.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using CommandControl.Models;
using Newtonsoft.Json;

namespace CommandControl
{
    /// <summary>
    /// Talks to the RALMEFEN server over HTTP. A failed call throws.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// The server's address.
        /// </summary>
        public string BaseUrl { get; set; } = "http://127.0.0.1:5080/";

        readonly HttpClient client = new HttpClient();

        public string AuthenticateUserData(string user, string password, bool isLogin)
        {
            // isLogin.ToString() sends "True" or "False", capitalised.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["user"] = user, ["password"] = password, ["isLogin"] = isLogin.ToString() });
            var response = client.PostAsync(BaseUrl + "api/AuthenticateUserData", form).GetAwaiter().GetResult();
            // A non-success status throws HttpRequestException before the body is read.
            return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }

        public List<WebviewModel> DownloadGraph(string virtualGroup)
        {
            // Escaping keeps spaces or & in a group name inside the one query value.
            return JsonConvert.DeserializeObject<List<WebviewModel>>(Get("api/DownloadGraph?virtualGroup=" + Uri.EscapeDataString(virtualGroup)));
        }

        string Get(string path)
        {
            return client.GetStringAsync(BaseUrl + path).GetAwaiter().GetResult();
        }
    }
}
