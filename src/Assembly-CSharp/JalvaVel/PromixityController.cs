/*
 * Holds inspector-assigned landscape and portrait top views and a landscape flag that starts true.
 */
using UnityEngine;
using CybeTra.Game;

namespace JalvaVel
{
    public class PromixityController : MonoBehaviour
    {
        [SerializeField] private Landscape_TopView landscapeTopView;
        [SerializeField] private Portrait_TopView portraitTopView;

        bool landscape = true;
    }
}
