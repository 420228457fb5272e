using System.Xml.Serialization;
using UnityEngine;

namespace ValbeTia.SlotMachine.Model
{
    /// <summary>
    /// No longer necessary
    /// </summary>
    public class SlotMachine : MonoBehaviour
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
