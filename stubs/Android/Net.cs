// Stand-in for Xamarin.Android.Net.AndroidClientHandler, the device's network: host names map to
// addresses on this machine (--host NAME=URL); a request to any other host fails as offline.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!Phone.Hosts.TryGetValue(request.RequestUri.Host, out var address))
                throw new HttpRequestException("offline: " + request.RequestUri.Host);
            request.RequestUri = new Uri(new Uri(address), request.RequestUri.PathAndQuery);
            var reply = new TaskCompletionSource<HttpResponseMessage>();
            Phone.Busy(1);
            Task.Run(async () =>
            {
                // The reply is handed on off the main loop, so the caller's continuation is posted to
                // the loop before the request stops counting as in flight.
                try
                {
                    var response = await base.SendAsync(request, cancellationToken);
                    await response.Content.LoadIntoBufferAsync();
                    reply.SetResult(response);
                }
                catch (Exception e)
                {
                    reply.SetException(e);
                }
                Phone.Busy(-1);
            });
            return reply.Task;
        }
    }
}
