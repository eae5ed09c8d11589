/*
 * HTTP requests whose answer comes back on the main thread. The request runs in the background
 * and a coroutine on the UnityThread object waits for it frame by frame, then calls back with
 * (success, text, data): the body as text and bytes, or on failure the error as text and no data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Dorrimex.Async;

namespace Dorrimex.Net
{
    public static class NetUtil
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// args, when given, are added to the url as an escaped query string.
        /// </summary>
        public static void Get(string url, Dictionary<string, string> args, Action<bool, string, byte[]> callback)
        {
            if (args != null && args.Count > 0)
            {
                var query = new List<string>();
                foreach (var kvp in args)
                {
                    query.Add(Uri.EscapeDataString(kvp.Key) + "=" + Uri.EscapeDataString(kvp.Value ?? string.Empty));
                }
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", query);
            }
            Send(() => new HttpRequestMessage(HttpMethod.Get, url), callback);
        }

        /// <summary>
        /// Posts body as UTF-8 JSON.
        /// </summary>
        public static void Post(string url, string body, Action<bool, string, byte[]> callback)
        {
            Send(() => new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            }, callback);
        }

        private static void Send(Func<HttpRequestMessage> request, Action<bool, string, byte[]> callback)
        {
            var task = Request(request);
            UnityThread.GetRunner().StartCoroutine(WaitResponse(task, callback));
        }

        private static async Task<Response> Request(Func<HttpRequestMessage> request)
        {
            try
            {
                using (var message = request())
                using (var response = await _client.SendAsync(message).ConfigureAwait(false))
                {
                    var data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return new Response(false, (int)response.StatusCode + " " + response.ReasonPhrase, null);
                    }
                    return new Response(true, Encoding.UTF8.GetString(data), data);
                }
            }
            catch (Exception e)
            {
                // A bad url, a refused connection or a timeout all end here.
                return new Response(false, e.Message, null);
            }
        }

        private static IEnumerator WaitResponse(Task<Response> task, Action<bool, string, byte[]> callback)
        {
            while (!task.IsCompleted)
            {
                yield return null;
            }
            var response = task.Result;
            callback(response.Success, response.Text, response.Data);
        }

        private class Response
        {
            public readonly bool Success;
            public readonly string Text;
            public readonly byte[] Data;

            public Response(bool success, string text, byte[] data)
            {
                Success = success;
                Text = text;
                Data = data;
            }
        }
    }
}
