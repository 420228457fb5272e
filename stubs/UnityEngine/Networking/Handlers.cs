// Stand-in for Unity's download and upload handlers (UnityEngine.Networking): a download handler keeps the bytes
// of the reply; an upload handler holds the body to send.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler : IDisposable
    {
        byte[] received;
        public byte[] data => received;
        public string text => received == null ? null : Encoding.UTF8.GetString(received);
        public bool isDone { get; private set; }
        internal virtual void Receive(byte[] bytes) { received = bytes; isDone = true; }
        internal virtual void Succeeded() { }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>The texture is a blank placeholder that takes the image's bytes.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D result;
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture => result;
        internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            result = new Texture2D(2, 2);
            result.LoadImage(bytes);
        }
    }

    /// <summary>Once the bundle has arrived whole, Caching holds its url at that version.</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string url;
        readonly uint version;
        /// <summary>
        /// The crc goes unchecked; Unity fails the request when a nonzero crc does not match the
        /// bundle.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { this.url = url; this.version = version; }
        internal override void Succeeded() => Caching.Store(url, (int)version);
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
