// Stand-in for Unity's UnityWebRequestAsyncOperation: done when its request has its answer.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        public UnityWebRequestAsyncOperation(UnityWebRequest webRequest) { this.webRequest = webRequest; }
    }
}
