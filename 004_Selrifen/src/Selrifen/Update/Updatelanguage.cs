/*
 * Loads the updater's localized strings from an XML file into a static name-to-text table and
 * answers lookups from it. LoadUpdateLanguage is a coroutine that first tries a copy under the
 * persistent data folder. If there is none, it fetches the bundled copy from streaming assets
 * through a web request. It then reads the name and value attributes of every root/language node.
 * LoadLanguageCofigFinished is set once loading ends, whether or not parsing succeeded, so callers
 * can wait on it before calling GetStringByName.
 */
using BaseMono.Xml;
using Ixbera.Plugins.WebRequest;
using Raldania.Start;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Text;
using UnityEngine;
using System.IO;

namespace Selrifen.Update
{
    public class Updatelanguage
    {
        /// <summary>
        /// Static and never cleared, so entries persist across calls, and the first value loaded
        /// for a name is the one kept.
        /// </summary>
        static Dictionary<string, string> LanguageString = new Dictionary<string, string>();
        public static bool LoadLanguageCofigFinished = false;

        private static string GetLocalizePath(string region)
        {
            // The language part is always zh. For region "China" this gives
            // "/StreamingAssets/Localize/China/zh/SelrifenUpdate/UpdateLanguage.xml".
            return string.Format("/StreamingAssets/Localize/{0}/{1}/SelrifenUpdate/UpdateLanguage.xml", region, LocaleX.Language.zh.ToString());
        }

        public static IEnumerator LoadUpdateLanguage()
        {
            string path = GetLocalizePath(LocaleX.DistributionRegion.China.ToString());
            string langFilePath = Application.persistentDataPath + path;
            SecurityParser sp = null;
            bool downloadFinish = false;
            if (File.Exists(langFilePath))
            {
                sp = MonoXmlUtils.LoadXml(langFilePath);
            }
            else
            {
                // streamingAssetsPath already ends in the StreamingAssets folder, so that segment
                // is cut from path, giving streamingAssetsPath +
                // "/Localize/China/zh/SelrifenUpdate/UpdateLanguage.xml".
                langFilePath = Application.streamingAssetsPath + path.Replace("/StreamingAssets", "");
                // The callback fills sp. downloadFinish becomes true only when bytes arrived and
                // decoding did not throw, and this decides whether a null sp is logged as an error
                // below.
                yield return Common.Root.coro.RunCoroutine(WebRequestKit.DownloadBytes(langFilePath, (byte[] bytes) =>
                {
                    try
                    {
                        if (bytes != null)
                        {
                            string contents = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                            sp = MonoXmlUtils.LoadXmlFromContent(contents);
                            downloadFinish = true;
                            if (sp == null || sp.ToXml() == null)
                            {
                                LogFile.Instance.LogError("parse UpdateLanguage xml is null !");
                            }
                        }
                    }
                    catch
                    {
                        LogFile.Instance.LogError("parse UpdateLanguage xml is error!");
                    }
                }));
            }
            if (sp != null)
            {
                try
                {
                    SecurityElement xmlElement = sp.ToXml();
                    SecurityElement[] root_items = GameStart.Instance.ParseNodes(xmlElement, "root/language");
                    if (root_items != null)
                    {
                        for (int i = 0; i < root_items.Length; i++)
                        {
                            if (root_items[i] != null)
                            {
                                SecurityElement item = root_items[i];
                                string name = item.Attribute("name");
                                string value = item.Attribute("value");
                                string temp = "";
                                // A duplicate name keeps its first value. A null name makes
                                // TryGetValue throw, and the catch below ends the loop while
                                // keeping the entries already added.
                                if (!LanguageString.TryGetValue(name, out temp))
                                {
                                    LanguageString.Add(name, value);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    LogFile.Instance.Log("parse language xml error");
                }
            }
            else if(downloadFinish)
            {
                LogFile.Instance.LogError("UpdateLanguage SecurityParser is null !");
            }
            // Set on every path, including failures, so it marks the end of loading, not success.
            LoadLanguageCofigFinished = true;
            Debug.Log(string.Format("LoadLanguageCofigFinished = {0}", LoadLanguageCofigFinished));
            yield return null;
        }

        public static string GetStringByName(string name)
        {
            string value = "";
            // With an empty table the result is "". Otherwise a missing name leaves value null, so
            // callers can get either one.
            if (LanguageString != null && LanguageString.Count > 0)
            {
                LanguageString.TryGetValue(name, out value);
            }
            return value;
        }
    }
}
