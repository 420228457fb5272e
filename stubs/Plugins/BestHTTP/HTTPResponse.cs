// Stand-in for the BestHTTP plug-in's HTTPResponse: the status text and body of an answer.
namespace BestHTTP
{
    public class HTTPResponse
    {
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
    }
}
