using System;
using Xamarin.Forms;

namespace CommandControl.Control
{
    /// <summary>
    /// A web view whose page script hands data back to the app through invokeCSharpAction.
    /// </summary>
    public class CustomWebview : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebview), default(string));

        Action<string> action;

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        /// <summary>
        /// Called by the platform when the page's script calls invokeCSharpAction(data).
        /// </summary>
        public void InvokeAction(string data)
        {
            action?.Invoke(data);
        }
    }
}
