// Stand-in for Unity: WWW, WWWForm and UnityWebRequest making real HTTP requests. A request
// completes when it is made; a coroutine that yields on it goes on at the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }

    public class WWWForm
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }

        public void AddField(string fieldName, int i)
        {
            fields[fieldName] = i.ToString();
        }

        public byte[] data => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
    }

    public class WWW : IDisposable
    {
        /// <summary>
        /// Every request shares this one client with its ten-second timeout; Unity's
        /// UnityWebRequest has no timeout unless one is set.
        /// </summary>
        internal static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        string url;
        byte[] bytes = new byte[0];

        public bool isDone { get; private set; }
        public string error { get; private set; }

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Clean(url));
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
            {
                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            (bytes, error, _) = Send(request);
            isDone = true;
        }

        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2) { name = Path.GetFileName(Clean(url)) };
                ImageConversion.LoadImage(t, bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>As a browser does with a typed or pasted address: tabs and line breaks go, ends are trimmed.</summary>
        internal static string Clean(string url)
        {
            return Regex.Replace(url, "[\t\r\n]", "").Trim();
        }

        internal static (byte[], string, long) Send(HttpRequestMessage request)
        {
            try
            {
                using HttpResponseMessage response = client.Send(request);
                byte[] body = response.Content.ReadAsByteArrayAsync().Result;
                long code = (long)response.StatusCode;
                return (body, code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null, code);
            }
            catch (Exception e)
            {
                return (new byte[0], "Cannot connect to destination host (" + e.GetBaseException().Message + ")", 0);
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError,
        }

        HttpRequestMessage request;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Get, WWW.Clean(uri)) };
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest { request = new HttpRequestMessage(HttpMethod.Post, WWW.Clean(uri)) { Content = new FormUrlEncodedContent(formFields) } };
        }

        public void SetRequestHeader(string name, string value)
        {
            request.Headers.TryAddWithoutValidation(name, value);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            (byte[] body, string failure, long code) = WWW.Send(request);
            responseCode = code;
            downloadHandler.text = Encoding.UTF8.GetString(body);
            error = failure;
            result = code == 0 ? Result.ConnectionError : code >= 400 ? Result.ProtocolError : Result.Success;
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
        }
    }
}
