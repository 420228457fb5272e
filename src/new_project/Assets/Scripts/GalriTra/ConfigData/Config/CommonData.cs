/*
 * Declares HTML page kinds and loading styles; Unassigned, being first, is zero and so the
 * default.
 */
using System.Net.NetworkInformation;

using UnityEngine;

namespace BriveMex
{
    public enum HTMLType
    {
        Unassigned,
        Game,
        Register,
        Wallet,
        Event,
        LiveSupport,
        Tournament,
        Live22Cash
    }

    public enum LoadingType
    {
        normal,
        withProgressBar
    }

}
