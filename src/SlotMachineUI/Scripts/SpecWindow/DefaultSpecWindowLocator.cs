/*
 * Tags a GameObject with one identifier picked in the Inspector, which other code reads back
 * through GetIdentifier.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class DefaultSpecWindowLocator : MonoBehaviour
    {
        public enum Identifier
        {
            SymbolReference,
        }

        [SerializeField]
        private Identifier identifier;

        public Identifier GetIdentifier()
        {
            return identifier;
        }
    }
}
