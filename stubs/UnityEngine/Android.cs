// Stand-in for the Unity engine's web request (WWW) and its Java bridge (AndroidJavaObject). WWW
// sends a real HTTP request; the environment variable UNITY_WWW_REDIRECT ("prefix=replacement",
// e.g. "https://iap-validation.example=http://127.0.0.1:5000") maps an address onto this machine.
// There is no Java here: an AndroidJavaObject keeps its fields in a table and logs its calls.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url, byte[] postData)
        {
            this.url = Redirect(url);
            var content = new ByteArrayContent(postData);
            content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            Task.Run(async () =>
            {
                try
                {
                    var response = await client.PostAsync(this.url, content);
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                    bytes = new byte[0];
                }
                isDone = true;
            });
        }

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public volatile bool isDone;

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        private static string Redirect(string url)
        {
            var setting = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
            if (!string.IsNullOrEmpty(setting))
            {
                var parts = setting.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && url.StartsWith(parts[0], StringComparison.Ordinal))
                {
                    return parts[1] + url.Substring(parts[0].Length);
                }
            }
            return url;
        }
    }

    public class AndroidJavaObject
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            // The arguments are ignored here; Unity passes them to the Java constructor.
            this.className = className;
        }

        public string className { get; private set; }

        public void Call(string methodName, params object[] args)
        {
            // Only logs the call; Unity invokes the Java method.
            Debug.Log("AndroidJavaObject " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Get<T>(string fieldName)
        {
            if (typeof(T) == typeof(decimal))
            {
                throw new ArgumentException("A Java field has no decimal type: " + fieldName);
            }
            object value;
            return fields.TryGetValue(fieldName, out value) ? (T)value : default(T);
        }

        public void Set<T>(string fieldName, T value)
        {
            fields[fieldName] = value;
        }
    }
}
