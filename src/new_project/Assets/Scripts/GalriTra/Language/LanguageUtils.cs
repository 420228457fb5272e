/*
 * Declares a callback for locale updates and the locale codes.
 */
using UnityEngine;
using UnityEngine.Networking;
using ValbeTia.Utils;
using LitJson;

namespace BriveMex.Language
{
    public interface ILocaleUpdated
    {
        /// <summary>
        /// Implementers receive locale data through this single method.
        /// </summary>
        void OnLocaleUpdated(LocaleDataAdapter _localeData);
    }

    public enum LocaleType
    {
        /// <summary>
        /// EN is zero, so it is the default.
        /// </summary>
        EN,  //English      	
        CN,  //Chinese Simplified
        VN,  //Vietnamese
        TH,  //Thai
        MM,  //Myanmar
        KH   //Khmer
    }
}
