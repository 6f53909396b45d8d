// Stand-in for UnityEngine's WWW: a real HTTP request (GET, or POST when postData is given), done synchronously when
// the object is made (5 s timeout), so it is finished before the next frame and simulated time stays repeatable.
// error is null on success, else the failure text or the HTTP status ("404 Not Found"); text holds the body either way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                foreach (var h in headers ?? new Dictionary<string, string>())
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using var response = client.Send(request);
                var body = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(body);
                bytes = body.ToArray();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) // a bad address, a refused connection, a timeout...: WWW reports, it does not throw
            {
                error = e is OperationCanceledException ? "Request timeout" : e.InnerException?.Message ?? e.Message;
            }
        }

        readonly byte[] bytes = Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes);
        public string error { get; }
        public override bool keepWaiting => false;
    }
}
