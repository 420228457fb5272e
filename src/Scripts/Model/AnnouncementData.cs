/*
 * Turns a JSON payload into a list of announcement records. Each element of the "Announcement"
 * array becomes one AnnouncementData holding an id, a link, a button function type and parameter,
 * and per-locale arrays of image URLs, titles and descriptions. Records are filled only inside
 * CreateAnnouncement and are read afterwards through get-only properties.
 */
using System.Collections.Generic;
using SimpleJSON;
using ValbeTia.Utils;

namespace ValbeTia.Lobby.Model
{
    public class AnnouncementData
    {
        /// <summary>
        /// Per-locale arrays keep the JSON order, one entry per locale.
        /// </summary>
        private string[] imageURL;

        private string descriptionURL;

        private string[] description;

        private string[] title;

        private string id;

        private int btnFuncType;
        private string btnFuncParam;

        public const string KEY_ANNOUNCEMENT_ID = "Announcement";

        public static List<AnnouncementData> CreateAnnouncement(string node)
        {
            List<AnnouncementData> announcemnetItems = new List<AnnouncementData>();
            JSONNode parsedJson = JSON.Parse(node);

            // When the payload has no "Announcement" key the loop is skipped and an empty list is
            // returned rather than null.
            if (parsedJson[KEY_ANNOUNCEMENT_ID] != null)
            {
                int length = parsedJson[KEY_ANNOUNCEMENT_ID].Count;

                for (int i = 0; i < length; i++)
                {
                    AnnouncementData announcementItem = new AnnouncementData();

                    announcementItem.id = (string)parsedJson[KEY_ANNOUNCEMENT_ID][i]["Id"];
                    announcementItem.imageURL = ReadTitleLocaleArray(parsedJson[KEY_ANNOUNCEMENT_ID][i]["ImageUrl"].AsArray);
                    announcementItem.descriptionURL = (string)parsedJson[KEY_ANNOUNCEMENT_ID][i]["UrlLink"];
                    announcementItem.description = ReadTitleLocaleArray(parsedJson[KEY_ANNOUNCEMENT_ID][i]["Description"].AsArray);
                    announcementItem.title = ReadTitleLocaleArray(parsedJson[KEY_ANNOUNCEMENT_ID][i]["Title"].AsArray);
                    // BtnFunc is read with AsInt, so the button type arrives as a number and its
                    // meaning is left to the reader of GetBtnType.
                    announcementItem.btnFuncType = parsedJson[KEY_ANNOUNCEMENT_ID][i]["BtnFunc"].AsInt;
                    announcementItem.btnFuncParam = (string)parsedJson[KEY_ANNOUNCEMENT_ID][i]["BtnFuncParam"];

                    announcemnetItems.Add(announcementItem);
                }
            }

            return announcemnetItems;
        }

        private static string[] ReadTitleLocaleArray(JSONArray localeArray)
        {
            // Copies each JSON element into a string array of the same length and order, for
            // example ["Hi","Hello"] becomes a two-entry array.
            string[] tmpString = new string[localeArray.Count];
            for (int i = 0; i < localeArray.Count; i++)
                tmpString[i] = (string)localeArray[i];
            return tmpString;
        }

        public string[] GetImageURL
        {
            get { return imageURL; }
        }

        public string GetDescriptionURL
        {
            get { return descriptionURL; }
        }

        public string GetAnnouncementID
        {
            get { return id; }
        }

        public string[] GetTitle
        {
            get { return title; }
        }

        public string[] GetDescription
        {
            get { return description; }
        }

        public int GetBtnType
        {
            get { return btnFuncType; }
        }

        public string GetBtnParam
        {
            get { return btnFuncParam; }
        }
    }
}
