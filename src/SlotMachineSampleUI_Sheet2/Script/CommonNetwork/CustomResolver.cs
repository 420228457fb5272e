/*
 * Defines MonoBehaviour-based resolvers that turn a JSON response into game data. Callers can hold
 * any resolver as CustomResolver and call ExecuteResolve for an untyped result; each abstract
 * subclass forwards that call to its own typed method, which concrete resolvers override to return
 * reel results, win line sets, scatter sets or free-spin data. The overrideResponseKey argument is
 * passed through unchanged.
 */
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler.RequestHandler.RequestExecutor;
using UnityEngine;
using SimpleJSON;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public abstract class CustomResolver : MonoBehaviour
    {
        /// <summary>
        /// The runtime type of the returned object is set by the subclass, so callers must cast it
        /// back to that type.
        /// </summary>
        public abstract object ExecuteResolve(JSONNode response, string overrideResponseKey = "");
    }

    public abstract class CustomReelResultResolver : CustomResolver
    {
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolveReelData(response, overrideResponseKey);
        }

        public abstract ReelResultData ExecuteResolveReelData(JSONNode response, string overrideResponseKey = "");
    }

    public abstract class CustomWinLineResultResolver : CustomResolver
    {
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolveWinLineData(response, overrideResponseKey);
        }

        public abstract WinLineSetformat[] ExecuteResolveWinLineData(JSONNode response, string overrideResponseKey = "");
    }  
    
    public abstract class CustomWinScatterResultResolver : CustomResolver
    {
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolverWinScatterData(response, overrideResponseKey);
        }

        public abstract WinScatterSetFormat[] ExecuteResolverWinScatterData(JSONNode response, string overrideResponseKey = "");
    }

    public abstract class CustomFreeSpinDataResolver : CustomResolver
    {
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolveFreeSpinData(response, overrideResponseKey);
        }

        public abstract SlotDataController.FreeSpinData ExecuteResolveFreeSpinData(JSONNode response, string overrideResponseKey = "");
    }
}
