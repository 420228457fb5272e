// Stand-in for the LitJson plug-in. The scripts only name its namespace (using LitJson) and call none of its
// members, so this holds the namespace and nothing more.
namespace LitJson
{
    public static class JsonMapper
    {
    }
}
