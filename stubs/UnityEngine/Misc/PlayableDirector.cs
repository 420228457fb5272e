// Stand-in for Unity's PlayableDirector (UnityEngine.Playables), whose namespace the scripts import and no member
// of which they call: a timeline player that plays nothing.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour { }
}
