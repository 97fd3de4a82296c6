// Stand-in for Unity's WWW: a real HTTP GET; coroutines wait on it while it loads.
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly Task request;

        public WWW(string url)
        {
            request = Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await client.GetAsync(url);
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                    }
                }
                catch (HttpRequestException e) when (e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound)
                {
                    error = "Cannot resolve destination host";
                }
                catch (HttpRequestException)
                {
                    error = "Cannot connect to destination host";
                }
                catch (TaskCanceledException)
                {
                    error = "Request timeout";
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            });
        }

        public string text { get; private set; } = "";
        public string error { get; private set; }
        // Frames here run faster than real time, so the request takes no game time: the coroutine waits for it at once.
        public override bool keepWaiting { get { request.Wait(); return false; } }
        // The response is released as soon as it is read; nothing is left to free.
        public void Dispose()
        {
        }
    }
}
