// Stand-in for Unity's UploadHandler: the body a request sends.
namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }
}
