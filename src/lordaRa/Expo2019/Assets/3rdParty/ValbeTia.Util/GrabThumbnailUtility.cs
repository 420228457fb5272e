/*
 * Loads a game thumbnail into whichever RawImage, Image or SpriteRenderer is assigned, trying a
 * texture already held in memory first, then a file under the persistent data path, then a server
 * download. GrabImageFor builds a filename from the game id, locale and size, resets the display
 * when that filename changes, stops any earlier load and starts the LoadOrDownload coroutine. A
 * disk copy is used only when the version saved in PlayerPrefs for that thumbnail equals the
 * requested version; a download rewrites both the file and that version. Callers poll IsCompleted
 * to see when the load has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;

namespace ValbeTia.Utils
{
    /**
     * This is a complete script that captures the thumbnail image, even if got a cached version.
     * Only takes a single line to make this work.
     * grabThumbnailUtility.GrabImageFor("20000", version);
     * */
    public class GrabThumbnailUtility : MonoBehaviour
    {
        [SerializeField] // Put Test Game ID here.
        string testGameId = "3800";

        [Header("Optional Item")]
        [SerializeField]
        private Text textObject;

        /// <summary>
        /// Prefix of the PlayerPrefs key that stores each thumbnail's cached version, as built in
        /// GetThumbKey.
        /// </summary>
        private const string KEY_THUMBNAIL = "thumbnail_";

        
        /// <summary>
        /// Textures this component owns for the standard and large size; they are destroyed when
        /// the requested filename changes and in OnDestroy.
        /// </summary>
        Texture2D texture2d;
        Texture2D texture2dLargeThumbnail;

        [Header("Assign to One of Them Only!!")]
        [SerializeField]
        private RawImage rawImage;

        [SerializeField]
        private SpriteRenderer spriteRenderer;

        [SerializeField]
        private Image image;

        [Header("Loading Indicator while Downloading")]
        [SerializeField]
        private GameObject downloadIndicator;

        /// <summary>
        /// assignedFilename holds the last filename passed through GrabImageFor, so a repeat
        /// request for the same one keeps the textures in memory.
        /// </summary>
        [Header("Debug")]
        [SerializeField]
        private string assignedFilename = "";
        [SerializeField]
        private bool isDisplayedSource;
        [SerializeField]
        private int testVersion;
        [SerializeField]
        private bool testAutoGrab;

        [SerializeField]
        private bool showLog;


        [Header("Default Set")]
        [SerializeField]
        private Texture2D unknownLarge;
        [SerializeField]
        private Texture2D unknownStandard;

        /// <summary>
        /// Cleared when a load starts and set once the indicator is hidden; read through
        /// IsCompleted.
        /// </summary>
        private bool isCompleted;

        /// <summary>
        /// Set by GrabImageFor before loading, so SetTextureImage and SetTextureUnknown pick the
        /// matching slot and placeholder.
        /// </summary>
        private bool isBigThumbnail;

        public bool IsBigThumbnail { get => isBigThumbnail; }

        // Use this for initialization

        void Start()
        {
            // The source label is shown only when isDisplayedSource is on; SetDisplaySource writes
            // to it under the same flag.
            if(textObject)
            {
                textObject.transform.parent.gameObject.SetActive(isDisplayedSource);
            }
            if(testAutoGrab)
            {
                GrabImageFor(testGameId, testVersion);
            }
        }

        public void SetThumbnailObject(RawImage rawImage)
        {
            this.rawImage = rawImage;
        }

        public void SetThumbnailObject(Image image)
        {
            this.image = image;
        }

        public void SetThumbnailObject(GameObject gameObj)
        {
            var image = gameObj.GetComponent<Image>();
            // An Image wins over a RawImage on the same object; with neither, only a warning is
            // logged and the targets stay as they were.
            if (image)
            {
                this.SetThumbnailObject(image);
                return;
            }

            var rawImage = gameObj.GetComponent<RawImage>();
            if (rawImage)
            {
                this.SetThumbnailObject(rawImage);
                return;
            }

            Debug.LogWarning("we can't match the type for the thumbnail??");
        }

        public void SetTextureImage(Texture texture)
        {
            // The "as" cast leaves the slot null for any texture that is not a Texture2D.
            if (IsBigThumbnail)
            {
                texture2dLargeThumbnail = texture as Texture2D;
            } else
            {
                texture2d = texture as Texture2D;
            }

            var tex = IsBigThumbnail ?
                texture2dLargeThumbnail : texture2d;

            this.SetTexture(tex);
        }

        public void SetTextureUnknown()
        {
            // Placeholder textures come from the inspector and are never destroyed by this
            // component.
            var unknownTex = IsBigThumbnail ?
                unknownLarge : unknownStandard;

            this.SetTexture(unknownTex);
        }

        private void SetTexture(Texture2D _tex)
        {
            // The sprite covers the whole texture with a centred pivot at 100 pixels per unit, and
            // every assigned target receives it.
            var rect = new Rect(0, 0, _tex.width, _tex.height);
            var sprite = Sprite.Create(_tex, rect, new Vector2(0.5f, 0.5f), 100f);

            

            if (this.spriteRenderer != null) {
                this.spriteRenderer.sprite = sprite;
            }

            if(rawImage != null)
            {
                this.rawImage.texture = _tex;
            }

            if(this.image != null)
            {
                this.image.sprite = sprite;
            }
        }

        public void SetThumbnailSpriteObject(SpriteRenderer spriteRenderer)
        {
            this.spriteRenderer = spriteRenderer;
        }

        public void GrabImageFor(string gameIdThumbnail, int version, bool isBigThumbnail = false 
            , int localeId = (int)Locale.LocaleText.en_US, Text titleObject = null)
        {
            // downloadIndicator is used without a check, so it must be assigned before any call.
            this.downloadIndicator.SetActive(true);

            isCompleted = false;
            // Example: id "3800", zh_CN and large gives filename "3800_CN_L"; any locale other
            // than zh_CN adds nothing to the key.
            var key = "";
            switch((Locale.LocaleText)localeId) {
                case Locale.LocaleText.en_US:
                    key += "";
                    break;
                case Locale.LocaleText.zh_CN:
                    key += "_CN";
                    break;
            }

            
            if(isBigThumbnail)
            {
                key += "_L";
            }

            var filename = gameIdThumbnail + key;
            this.isBigThumbnail = isBigThumbnail;

            // On a new filename the placeholder is shown and both held textures are destroyed, so
            // the in-memory check in LoadOrDownload misses and the new image is loaded from disk
            // or server.
            if (assignedFilename != filename)
            {
                this.assignedFilename = filename;
                SetTextureUnknown();
                DestroyImmediate(texture2d, false);
                DestroyImmediate(texture2dLargeThumbnail, false);
            }

            var url = GetThumbnailUrl(filename);

            // Stopping earlier coroutines keeps a slower previous request from setting its texture
            // after this one.
            StopAllCoroutines();
            // Only the exact filename "999" (English, standard size) skips loading and reports
            // completion at once.
            if(filename != "999")
            {
                StartCoroutine(LoadOrDownload(url, version, gameIdThumbnail, isBigThumbnail, titleObject));
            }
            else
            {
                this.downloadIndicator.SetActive(false);
                isCompleted = true;
            }
            
        }

        public string GetThumbnailUrl(string gameId)
        {
            // Example: filename "3800_CN_L" gives the server URL followed by
            // "/thumbnails/3800_CN_L.png".
            return Shell.Data.Configuration.Instance.GetServerUrl(Shell.Data.Environment.UNASSIGNED)
                            + "/thumbnails/" + gameId + ".png";
        }

        private void SetDisplaySource(string text)
        {
            if(isDisplayedSource)
            {
                textObject.text = "Source: " + text;

            }
        }

        /// <summary>
        /// The first parameter receives the full URL from GetThumbnailUrl; the local cache path
        /// reuses its last segment.
        /// </summary>
        IEnumerator LoadOrDownload(string filename, int version, string gameId, bool isBigThumbnail
            , Text titleObject)
        {
            if (titleObject)
                titleObject.transform.parent.gameObject.SetActive(true);

            // extract the file name only
            int index = filename.LastIndexOf("/");

            if (showLog) Debug.Log("filename last index: " + index);

            // The text after the last '/' is kept, so ".../thumbnails/3800_CN_L.png" becomes
            // "3800_CN_L.png"; with no '/', index is -1 and the whole string is kept.
            var onlyFileName = filename.Substring(filename.LastIndexOf("/") + 1,
                filename.Length - index - 1);

            var fullPathFileName = Application.persistentDataPath
                + "/thumbnails/" + onlyFileName;

            if (showLog) Debug.Log("fullPathFileName:" + fullPathFileName + "|");
            if (showLog) Debug.Log("Exist?" + File.Exists(fullPathFileName));

            
            // The folder is created before any download so File.WriteAllBytes below has a
            // directory to write into.
            bool isExists = Directory.Exists(Application.persistentDataPath
                + "/thumbnails");

            if (showLog) Debug.Log("Folder exists?" + isExists);

            // Didn't exists, create it.
            if (!isExists)
            {
                Directory.CreateDirectory(Application.persistentDataPath
                    + "/thumbnails");
                if (showLog) Debug.Log("created necessary directory");
            }

            // A texture held in memory is reused without checking the version or the disk.
            if ((texture2dLargeThumbnail != null && isBigThumbnail)
                || (texture2d != null && !isBigThumbnail))
            {
                SetTextureImage(isBigThumbnail ? texture2dLargeThumbnail : texture2d);
                if (titleObject)
                    titleObject.transform.parent.gameObject.SetActive(false);
            } else
            {

                // File and directory exist...
                if (File.Exists(fullPathFileName)
                    && VerifyVersion(gameId, version, isBigThumbnail)) {


                    if (showLog) Debug.Log("load file from cache");

                    UnityWebRequest tempWww = UnityWebRequestTexture.GetTexture("file://" + fullPathFileName);

                    yield return tempWww.SendWebRequest();

                    if (tempWww.error != null)
                    {
                        Debug.LogError(tempWww.error);
                        this.SetDisplaySource("error");
                        // A failed read shows the placeholder and keeps the title visible, but the
                        // file and the saved version stay, so the next request tries this file
                        // again.
                        this.SetTextureUnknown();
                        if (titleObject)
                            titleObject.transform.parent.gameObject.SetActive(true);
                    } else
                    {

                        Texture2D textureFile = ((DownloadHandlerTexture)tempWww.downloadHandler).texture;

                        if (showLog) Debug.Log("loaded from speedy local cache.");

                        this.SetTextureImage(textureFile);
                        this.SetDisplaySource("cache");

                        if (titleObject)
                            titleObject.transform.parent.gameObject.SetActive(false);
                    }

                    // Each request is disposed on both its success and its error path once its
                    // texture has been taken.
                    tempWww.Dispose();

                }
                else
                {
                    if (showLog) Debug.Log("To download the file:" + filename);
                    UnityWebRequest tempWww = UnityWebRequestTexture.GetTexture(filename);

                    yield return tempWww.SendWebRequest();

                    if (showLog) Debug.Log("Download Completed");

                    if (tempWww.error != null)
                    {
                        Debug.LogWarning("Problem Getting Thumbnail:" + filename + " Error: " + tempWww.error);
                        this.SetDisplaySource("error");
                        this.SetTextureUnknown();
                        if (titleObject)
                            titleObject.transform.parent.gameObject.SetActive(true);
                    }else
                    {

                        if (titleObject)
                            titleObject.transform.parent.gameObject.SetActive(false);

                        Texture2D textureFile = ((DownloadHandlerTexture)tempWww.downloadHandler).texture;

                        // store the bytes files to hard drive.
                        File.WriteAllBytes(fullPathFileName, tempWww.downloadHandler.data);

                        // Save the current version of the thumbnail id. 
                        PlayerPrefs.SetInt(GetThumbKey(gameId, isBigThumbnail), version);

                        // always set the downloaded texture.
                        this.SetTextureImage(textureFile);
                        this.SetDisplaySource("internet");
                    }

                    tempWww.Dispose();
                }
            }

            // These run on every path that reaches the end; a coroutine stopped by a newer
            // GrabImageFor never gets here, and the newer one sets them.
            downloadIndicator.SetActive(false);
            isCompleted = true;
        }

        private string GetThumbKey(string gameId, bool isBigThumbnail)
        {
            // Locale ids 0, 1 and 2 map to "", "_CN" and ""; anything from 3 up falls back to id
            // 0. Example: id "3800", locale 1, large gives "thumbnail_3800_CN_L".
            var localeKeys = new string[] { "", "_CN", "" };
            var localeId = LanguageManager.CurrentLocaleId;
            if (localeId >= localeKeys.Length)
            {
                localeId = 0;
            }
            return KEY_THUMBNAIL + gameId + localeKeys[localeId] + (isBigThumbnail ? "_L" : "");
        }

        private bool VerifyVersion(string gameId, int version, bool isBigThumbnail)
        {

            // A key that was never saved reads as -1, so it matches no requested version other
            // than -1.
            bool equalVersion = version == PlayerPrefs
                            .GetInt(GetThumbKey(gameId, isBigThumbnail), -1);

            if (!equalVersion)
            {
                if (showLog) Debug.Log("version not match");
            }

            return equalVersion;
                  
        }

        public bool IsCompleted()
        {
            return isCompleted;
        }

        // Memory release
        void OnDestroy()
        {
            // Frees the textures this component created for the thumbnails it loaded.
            Destroy(texture2d);
            Destroy(texture2dLargeThumbnail);
        }

    }
}
