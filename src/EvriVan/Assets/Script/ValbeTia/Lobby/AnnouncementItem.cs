/*
 * Declares an empty lobby component with no fields or behaviour.
 */
using UnityEngine;

namespace ValbeTia.Lobby
{
    public class AnnouncementItem : MonoBehaviour
    {
    }
}
