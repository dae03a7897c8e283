/*
 * Sends JSON requests over one HttpClient built on the caller's handler and hands each outcome to
 * a success or a failure callback. Post and GenGet wrap the request in a delegate and pass it to
 * Send. Send awaits the request, rejects non-success statuses, reads the body, and either passes
 * it on raw when T is string or deserializes it with Json.NET. Pref is a static slot that the
 * Android App sets and other helpers read.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ApiLayer
{
    public class BaseClient
    {
        public static IPref Pref { get; set; }
        HttpClient client;

        public BaseClient(HttpMessageHandler handler)
        {
            // Relative urls passed to Post and GenGet resolve against Urls.BaseUrl; a url with its
            // own scheme and host is used as it stands.
            client = new HttpClient(handler) { BaseAddress = new Uri(Urls.BaseUrl) };
        }

        public Task Post<T>(string url, object model, Action<T> success, Action failure)
        {
            // The model is serialized before Send runs, so a model that cannot be serialized
            // throws out of Post instead of reaching the failure callback.
            var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            return Send(() => client.PostAsync(url, content), success, failure);
        }

        public Task GenGet<T>(string url, Action<T> success, Action failure)
        {
            return Send(() => client.GetAsync(url), success, failure);
        }

        // No ConfigureAwait(false): callbacks run on the caller's context; success is outside the
        // try so an exception thrown by the app's callback is not reported as a failure.
        async Task Send<T>(Func<Task<HttpResponseMessage>> request, Action<T> success, Action failure)
        {
            T result;
            try
            {
                var response = await request();
                // Any status outside 200–299 throws here and ends in failure, and the body is
                // never read.
                response.EnsureSuccessStatusCode();
                var body = await response.Content.ReadAsStringAsync();
                // Example: a body of [1,2] reaches success as the text "[1,2]" when T is string,
                // and as a two-element array when T is int[]. A body that Json.NET cannot turn
                // into T throws and goes to failure.
                result = typeof(T) == typeof(string) ? (T)(object)body : JsonConvert.DeserializeObject<T>(body);
            }
            catch (Exception)
            {
                failure();
                return;
            }
            success(result);
        }
    }
}
