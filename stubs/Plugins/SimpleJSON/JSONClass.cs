// Stand-in for the SimpleJSON plug-in: the older name of a JSON object, kept for the scripts that name it.
namespace SimpleJSON
{
    public class JSONClass : JSONObject
    {
    }
}
