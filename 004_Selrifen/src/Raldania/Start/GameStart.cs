/*
 * Holds startup state as a lazily created singleton: privacy consent kept in PlayerPrefs, one
 * shared full-screen UITexture used for logo, health notice and loading backgrounds, and settings
 * read from a local version XML. LoadAndParseLocalXML fetches that XML and hands its text to
 * AnalysisLocalXml, which fills the version, channel, download and CDN fields and the ChanelDifine
 * statics. Those getters hold their defaults until that parse has run. ParseXmlNode and ParseNodes
 * walk slash-separated tag paths below the document root.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using Anima2D;
using BaseMono.Xml;
using Ixbera.Plugins.WebRequest;

namespace Raldania.Start
{
    public class GameStart
    {
        /// <summary>
        /// PlayerPrefs key whose stored int marks consent: any value above 0 counts as agreed, and
        /// a missing key reads as 0.
        /// </summary>
        const string AgreeKey = "AgreeKey";
        public bool AgreePrivacy = false;

        private bool m_disableVoiceSDK = false;
        public bool DisableVoiceSDK
        {
            get
            {
                return false;
            }
            set
            {
                m_disableVoiceSDK = value;
            }
        }


        UITexture m_UiTexture_BG;
        GameObject m_uiTexBgGo;
        private string _inAppClientVersion = "";
        private string _inAppResouceVersion = "";

        private bool _downloaderMark; //是否适用downloader

        public bool DownloaderMark
        {
            get
            {
                return _downloaderMark;
            }
        }

        public string InAppClientVersion
        {
            get
            {
                return _inAppClientVersion;
            }
        }

        public string InAppResouceVersion
        {
            get
            {
                return _inAppResouceVersion;
            }
        }

        private string _chanelName = "";

        private bool _enableDownload;

        public bool EnableDownload
        {
            get
            {
                return _enableDownload;
            }
        }

        private string[] _remoteXmlBackupCdn=null;
        private string[] _assetsBackUpCdn=null;

        public string[] RemoteXmlBackupCdn
        {
            get
            {
                return _remoteXmlBackupCdn;
            }
        }

        public string[] AssetsBackUpCdn
        {
            get
            {
                return _assetsBackUpCdn;
            }
        }

        public string ChanelName
        {
            get
            {
                return _chanelName;
            }
        }

        private static GameStart _instance = null;
        public static GameStart Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameStart();
                }
                return _instance;
            }
        }

        public bool CheckPrivacy()
        {
            int nState = PlayerPrefs.GetInt(AgreeKey, 0);
            if(nState>0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only agreement is handled: passing false changes neither PlayerPrefs, AgreePrivacy nor
        /// the platform, so saved consent is not withdrawn here.
        /// </summary>
        public void SetAgreePrivacy(bool agree)
        {
            if(agree)
            {
                PlayerPrefs.SetInt(AgreeKey, 1);
                // Save writes the preference out right away instead of waiting for the application
                // to quit.
                PlayerPrefs.Save();
                AgreePrivacy = true;
                PlatformInterface.UserAgreementPrivate(true);
            }
        }

        /// <summary>
        /// Creates the shared UIBg object and its UITexture on the first call to any Load method;
        /// LoadHealthy and LoadGameLaunchBg reuse that same texture, so each call replaces the
        /// previous image.
        /// </summary>
        public UITexture LoadGameLogo()
        {
            Texture tex = Resources.Load<Texture>("Default/Texture/logo");
            if (m_uiTexBgGo == null)
            {
                m_uiTexBgGo = new GameObject("UIBg");
                m_UiTexture_BG = m_uiTexBgGo.AddComponent<UITexture>();
            }
            if (m_UiTexture_BG != null)
            {
                // Sized 10 pixels wider and 6 taller than the screen, the same extra 6 that
                // SetUIRoot adds to manualHeight.
                m_UiTexture_BG.width = Screen.width + 10;
                m_UiTexture_BG.height = Screen.height + 6;
                m_UiTexture_BG.mainTexture = tex;
                m_UiTexture_BG.color = new Color(1f, 1f, 1f, 1.0f);
            }
            return m_UiTexture_BG;
        }
        
        /// <summary>
        /// Same as LoadGameLogo but with the health notice texture.
        /// </summary>
        public UITexture LoadHealthy()
        {
            Texture tex = Resources.Load<Texture>("Default/Texture/healthy");
            if (m_uiTexBgGo == null)
            {
                m_uiTexBgGo = new GameObject("UIBg");
                m_UiTexture_BG = m_uiTexBgGo.AddComponent<UITexture>();
            }
            if (m_UiTexture_BG != null)
            {
                m_UiTexture_BG.width = Screen.width + 10;
                m_UiTexture_BG.height = Screen.height + 6;
                m_UiTexture_BG.mainTexture = tex;
                m_UiTexture_BG.color = new Color(1f, 1f, 1f, 1.0f);
            }
            return m_UiTexture_BG;
        }
        
        public void LoadGameLaunchBg()
        {
            Texture tex;

            tex = Resources.Load<Texture>("Default/Texture/defaultLoading");

            if (m_uiTexBgGo == null)
            {
                m_uiTexBgGo = new GameObject("UIBg");
                m_UiTexture_BG = m_uiTexBgGo.AddComponent<UITexture>();
            }
            if (m_UiTexture_BG != null)
            {
                m_UiTexture_BG.mainTexture = tex;
                m_UiTexture_BG.width = Screen.width + 10;
                m_UiTexture_BG.height = Screen.height + 6;
                m_UiTexture_BG.color = new Color(1f, 1f, 1f, 1.0f);
            }
        }

        public void SetUIRoot(UIRoot uiroot)
        {
            if(uiroot != null)
            {
                uiroot.scalingStyle =  UIRoot.Scaling.ConstrainedOnMobiles;
                uiroot.fitHeight = false;
                uiroot.fitWidth = true;
                uiroot.manualWidth = Screen.width;
                uiroot.manualHeight = Screen.height + 6;
            }
        }

        /// <summary>
        /// Destroys the texture component before its GameObject and clears both fields, so a later
        /// Load call builds a new UIBg.
        /// </summary>
        public void DestoryBG()
        {
            if (m_UiTexture_BG != null)
            {
                m_UiTexture_BG.mainTexture = null;
                GameObject.DestroyImmediate(m_UiTexture_BG);
                m_UiTexture_BG = null;
            }
            if (m_uiTexBgGo != null)
            {
                GameObject.DestroyImmediate(m_uiTexBgGo);
                m_uiTexBgGo = null;
            }
        }

        /// <summary>
        /// Makes sure the default resources are up: the first access creates DefaultResources,
        /// which preloads them.
        /// </summary>
        public void InitDefRes()
        {
            CalraBex.MonoSingleton<Launcher.DefaultResources>.Create();
        }

        /// <summary>
        /// The fields are set inside the download callback, so read them only after it has run with
        /// non-empty text; empty text is logged and leaves every field as it was.
        /// </summary>
        public IEnumerator LoadAndParseLocalXML()
        {
            // A copy in persistentDataPath takes precedence over the one shipped in
            // streamingAssets.
            string filePath = Application.persistentDataPath + "/LocalVersion.xml";
            if (!File.Exists(filePath))
            {
                filePath = Application.streamingAssetsPath + "/LocalVersion.xml";
            }
            
            yield return WebRequestKit.DownloadText(filePath, (xmlContent) =>
            {
                if (!string.IsNullOrEmpty(xmlContent))
                {
                    this.AnalysisLocalXml(xmlContent);
                }
                else
                {
                    Debug.LogError("download local xml url is error!");
                }				
            }, 1, null);
        }

        

        /// <summary>
        /// Missing nodes come back as empty strings: for the three numeric ids Int32.Parse then
        /// throws FormatException and stops the parse part-way, while the string fields simply
        /// become empty.
        /// </summary>
        private void AnalysisLocalXml(string xmlContent)
        {
            SecurityParser sp = MonoXmlUtils.LoadXmlFromContent(xmlContent);
            if (null == sp || null == sp.ToXml())
            {
                Debug.LogError("parse local xml is null !");
                return;
            }

            SecurityElement document = sp.ToXml();
            this._inAppClientVersion = ParseXmlNode(document, "local_info/local_app_version");
            this._inAppResouceVersion = ParseXmlNode(document, "local_info/local_patch_res_version");
            // The ids are cast to their enums with no range check and stored as ChanelDifine
            // statics before PCPlatform.Init runs.
            ChanelDifine.CurChanelType = (ChanelType)Int32.Parse(ParseXmlNode(document, "local_info/chanelId"));
            ChanelDifine.CurPlatformType = (PlatformType)Int32.Parse(ParseXmlNode(document, "local_info/platformId"));
            ChanelDifine.GameId = Int32.Parse(ParseXmlNode(document, "local_info/gameId"));
            PlatformInterface.PCPlatform.Init();
            this._chanelName = ParseXmlNode(document, "local_info/chanelName");
           

            // Only the exact lowercase text true enables the flag; True, 1 or an empty node leave
            // it false.
            this._enableDownload = ParseXmlNode(document, "local_info/enableDownload").Equals("true") ? true : false;

            string downloader = ParseXmlNode(document, "local_info/downloader");
            this._downloaderMark = downloader.Equals("true") ? true : false;

            // Comma-separated list split without trimming, so spaces after commas stay in the
            // entries; an empty node leaves the array null.
            string remoteXmlBackupCdn = ParseXmlNode(document, "local_info/remoteXmlBackupCdn");
            if (!string.IsNullOrEmpty(remoteXmlBackupCdn))
            {
                this._remoteXmlBackupCdn = remoteXmlBackupCdn.Split(',');
            }

            string assetsBackUpCdn = ParseXmlNode(document, "local_info/assetsBackUpCdn");
            if (!string.IsNullOrEmpty(assetsBackUpCdn))
            {
                this._assetsBackUpCdn = assetsBackUpCdn.Split(',');
            }
        }

        /// <summary>
        /// The first path segment is skipped because dom is taken to be that element already.
        /// Example: local_info/chanelId does one SearchForChildByTag for chanelId under dom; any
        /// missing step returns an empty string.
        /// </summary>
        private string ParseXmlNode(SecurityElement dom, string domPath)
        {
            if (null == dom || string.IsNullOrEmpty(domPath)) return string.Empty;

            SecurityElement currentDom = dom;
            String[] paths = domPath.Split('/');
            for (Int32 i = 1; currentDom != null && i < paths.Length; ++i)
            {
                string name = paths[i];
                currentDom = currentDom.SearchForChildByTag(name);
            }

            if (currentDom == null) return string.Empty;
            return currentDom.Text;
        }

        /// <summary>
        /// Walks every segment but the last to a single child as ParseXmlNode does, then collects
        /// all direct children of the reached element whose tag equals the last segment, e.g.
        /// root/items/item returns each item under items. Returns null, never an empty array, when
        /// nothing matches, a step is missing or the path has one segment.
        /// </summary>
        public SecurityElement[] ParseNodes(SecurityElement dom, string domPath)
        {
            if (null == dom || string.IsNullOrEmpty(domPath)) return null;

            SecurityElement currentDom = dom;
            List<SecurityElement> nodes = null;
            String[] paths = domPath.Split('/');
            for (Int32 i = 1; currentDom != null && i < paths.Length; ++i)
            {
                string name = paths[i];
                if (i + 1 < paths.Length)
                {
                    currentDom = currentDom.SearchForChildByTag(name);
                    continue;
                }

                if (currentDom == null || currentDom.Children == null) break;
                foreach (SecurityElement node in currentDom.Children)
                {
                    if (node == null || node.Tag != name) continue;
                    if (nodes == null) nodes = new List<SecurityElement>();
                    nodes.Add(node);
                }
                break;
            }

            if (nodes == null) return null;
            return nodes.ToArray();
        }



        /// <summary>
        /// Returns the file's MD5 as 32 lowercase hex characters after reading the whole file into
        /// memory; a missing file, or any exception, which is logged, gives an empty string.
        /// </summary>
        private string MD5File(string filePath)
        {
            if (!File.Exists(filePath)) return "";

            try
            {
                MD5CryptoServiceProvider md5CryProvider = new MD5CryptoServiceProvider();
                byte[] result = md5CryProvider.ComputeHash(File.ReadAllBytes(filePath));
                StringBuilder sBuilder = new StringBuilder();

                for (int i = 0; i < result.Length; i++)
                {
                    sBuilder.Append(result[i].ToString("x2"));  //转换16进制
                }

                return sBuilder.ToString();
            }
            catch (Exception e)
            {
                LogFile.Instance.Log("calc md5 fail : " + e.Message + "\n" + e.StackTrace);
            }
            return "";
        }
    }
}
