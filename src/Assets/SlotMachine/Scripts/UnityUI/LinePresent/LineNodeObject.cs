using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class LineNodeObject : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
