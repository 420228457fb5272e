// Stand-in for the 2D Toolkit plug-in's tk2dUITweenItem: the press-scale effect of a tk2dUIItem, switched on and
// off by its callers; nothing is drawn.
using UnityEngine;

public class tk2dUITweenItem : MonoBehaviour
{
}
