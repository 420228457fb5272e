// Stand-in for the BestHTTP plug-in's HTTPMethods: the request methods.
namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch, Options }
}
