// Stand-in for the DragonBones plug-in's EventObject: an armature event and the animation state that raised it.
namespace DragonBones
{
    public class EventObject
    {
        public const string COMPLETE = "complete";

        public AnimationState animationState;
    }

    public delegate void ListenerDelegate<T>(string type, T eventObject);
}
