/*
 * Caches profile textures by key and fetches missing ones through coroutines run on a host
 * MonoBehaviour. Setup must come first because it creates the cache, and calling it again replaces
 * that cache. DownloadProfilePic reserves a key, ExecuteDownload fills it, and GetProfilePic reads
 * what is stored so far.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.Networking;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class ProfilePicDownloadHandler
    {
        private MonoBehaviour monoAuthority;

        private Dictionary<string, Texture> textureDictionary;
        private string baseUrl;
        public void Setup(string baseUrl, MonoBehaviour monoAuthority)
        {
            this.baseUrl = baseUrl;
            this.monoAuthority = monoAuthority;
            textureDictionary = new Dictionary<string, Texture>();
        }

        public Texture GetProfilePic(string key)
        {
            // Returns null for unknown keys and also for keys whose download is pending or has
            // failed.
            if (textureDictionary.ContainsKey(key) == true)
                return textureDictionary[key];
            return null;
        }

        public void DownloadProfilePic(string key, string url, System.Action<string, Texture> callback, bool appendBaseUrl = true)
        {
            if (string.IsNullOrEmpty(url) == true || textureDictionary.ContainsKey(key) == true)
                return;

            // The null placeholder marks the key as taken, so repeat requests start no second
            // download. A failed key stays null and is never retried.
            textureDictionary.Add(key, null);
            // With appendBaseUrl, url is joined straight onto baseUrl and no separator is added.
            monoAuthority.StartCoroutine(ExecuteDownload(key, (appendBaseUrl ? (this.baseUrl + url) : url), callback));
        }


        public void CleanUp()
        {
            if (textureDictionary == null)
                return;

            foreach (KeyValuePair<string, Texture> entry in textureDictionary)
            {
                GameObject.Destroy(entry.Value);
            }
        }

        private IEnumerator ExecuteDownload(string key, string url, System.Action<string, Texture> callback)
        {
            UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
            yield return www.SendWebRequest();
            // On failure the error is only logged and the callback is not invoked.
            if (www.isNetworkError == true || www.isHttpError == true)
            {
                Debug.Log(www.error);
            }
            else
            {
                Texture texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                // If Setup has replaced the cache in the meantime, the texture is not stored, but
                // the callback still receives it.
                if (textureDictionary.ContainsKey(key) == true)
                    textureDictionary[key] = texture;
                callback(key, texture);
            }
        }
    }

}
