// Stand-in for the game's servers: writes an answer as JSON; answers over 256 bytes are gzipped with
// Content-Encoding: gzip, which the client unpacks itself (HttpClient.Process), unless told not to.
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ServerStandIn
{
    public static class JsonReply
    {
        public const int GzipAbove = 256;

        public static async Task Write(HttpContext context, JsonNode answer, bool mayGzip = true)
        {
            byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            if (mayGzip && body.Length > GzipAbove)
            {
                MemoryStream packed = new MemoryStream();
                using (GZipStream gzip = new GZipStream(packed, CompressionLevel.Optimal))
                    gzip.Write(body, 0, body.Length);
                body = packed.ToArray();
                context.Response.Headers["Content-Encoding"] = "gzip";
            }
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength = body.Length;
            await context.Response.Body.WriteAsync(body, 0, body.Length);
        }
    }
}
