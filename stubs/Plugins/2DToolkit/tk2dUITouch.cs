// Stand-in for the 2D Toolkit plug-in's tk2dUITouch: one touch (or mouse press) handed to a tk2dUIItem.
public struct tk2dUITouch
{
}
