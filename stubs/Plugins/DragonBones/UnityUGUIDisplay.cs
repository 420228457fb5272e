// Stand-in for the DragonBones plug-in's UnityUGUIDisplay: the UI display of an armature's meshes, a RawImage that
// keeps its material, texture and colour (cross-fades included, from the engine's UI stand-in). Nothing is drawn.
using UnityEngine.UI;

namespace DragonBones
{
    public class UnityUGUIDisplay : RawImage
    {
    }
}
