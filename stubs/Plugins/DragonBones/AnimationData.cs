// Stand-in for the DragonBones plug-in's AnimationData: one animation of an armature's data, its length in frames
// at its frame rate, and how many times it plays by default (0: loops for ever).
namespace DragonBones
{
    public class AnimationData
    {
        public string name;
        public uint frameCount;
        public uint frameRate = 24;
        public uint playTimes;

        public AnimationData() { }
        public AnimationData(string name, uint frameCount, uint frameRate = 24, uint playTimes = 0)
        {
            this.name = name; this.frameCount = frameCount; this.frameRate = frameRate; this.playTimes = playTimes;
        }

        /// <summary>The length of one play in seconds.</summary>
        public float duration => frameRate > 0 ? (float)frameCount / frameRate : 0f;
    }
}
