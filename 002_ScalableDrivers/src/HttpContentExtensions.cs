/*
 * Extension methods that read an HTTP body as text or bytes. When Content-Encoding lists gzip, the
 * body is first passed through a GZipStream; otherwise the built-in ReadAsStringAsync or
 * ReadAsByteArrayAsync is used. The public fetch methods check the encoding with IsCompressed and
 * choose the path from it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Scalable.Drivers
{
    public static class HttpContentExtensions
    {
        public static async Task<string> FetchAsStringAsync(this HttpContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            if (IsCompressed(content))
            {
                return await DecompressAsStringAsync(content);
            }

            return await content.ReadAsStringAsync();
        }

        private static async Task<string> DecompressAsStringAsync(this HttpContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            // A Content-Type header must be present; a blank charset falls back to UTF-8, and an
            // unknown charset name makes Encoding.GetEncoding throw.
            var encoding = string.IsNullOrWhiteSpace(content.Headers.ContentType.CharSet) ? Encoding.UTF8 : Encoding.GetEncoding(content.Headers.ContentType.CharSet);

            // The nested using blocks dispose the reader, then the gzip stream, then the network
            // stream, once the text has been read.
            using (var stream = await content.ReadAsStreamAsync())
            using (var gzip = new GZipStream(stream, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, encoding))
            {
                return await reader.ReadToEndAsync();
            }
        }

        public static async Task<byte[]> FetchAsBytesAsync(this HttpContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            if (IsCompressed(content))
            {
                return await DecompressAsBytesAsync(content);
            }

            return await content.ReadAsByteArrayAsync();
        }

        private static async Task<byte[]> DecompressAsBytesAsync(this HttpContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            // The encoding only serves to build the reader; the bytes are copied from the reader's
            // underlying stream, so the charset does not change them.
            var encoding = string.IsNullOrWhiteSpace(content.Headers.ContentType.CharSet) ? Encoding.UTF8 : Encoding.GetEncoding(content.Headers.ContentType.CharSet);

            using (var stream = await content.ReadAsStreamAsync())
            using (var gzip = new GZipStream(stream, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, encoding))
            using (var memory = new MemoryStream())
            {
                // BaseStream is the GZipStream, so this copy decompresses the whole body into
                // memory, synchronously.
                reader.BaseStream.CopyTo(memory);

                return memory.ToArray();
            }
        }

        /// <summary>
        /// リクエストのコンテンツが圧縮されてるか確認します
        /// </summary>
        private static bool IsCompressed(this HttpContent content)
        {
            // The match ignores case and checks every listed coding, e.g. "GZIP" counts as
            // compressed and "deflate" alone does not.
            return content.Headers.ContentEncoding.Any(enc => string.Equals(enc, "gzip", StringComparison.OrdinalIgnoreCase));
        }
    }
}
