/*
 * An HttpClient built on a new handler with its own cookie container, whose default headers ask
 * for JSON responses and accept gzip encoding. The handler does not enable automatic
 * decompression, so gzip bodies arrive still compressed and are unpacked by the
 * HttpContentExtensions fetch methods.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Scalable.Drivers
{
    public class CompressionHttpClient : HttpClient
    {
        public CompressionHttpClient() : base(new HttpClientHandler()
        {
            CookieContainer = new CookieContainer()
        })
        {
            DefaultRequestHeaders.Accept.Clear();
            DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
        }
    }
}
