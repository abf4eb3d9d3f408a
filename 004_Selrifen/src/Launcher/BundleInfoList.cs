/*
 * Loads a JSON object with parallel id and md5 arrays into a lookup from bundle id to its MD5
 * string. Load wraps _Load so that parse errors are logged and reported as false. Unknown ids
 * yield an empty md5, which the bool conversion on Info treats as absent.
 */
using System;
using System.Collections.Generic;

namespace Launcher
{
    public class BundleInfoList
    {
        public struct Info
        {
            public string md5;
            /// <summary>
            /// Lets callers write if (list.Get(id)) to test for presence; it is true only for a
            /// non-empty md5.
            /// </summary>
            public static implicit operator bool (Info exists)
            {
                return !string.IsNullOrEmpty(exists.md5);
            }
        }
        Dictionary<string, Info> _info = new Dictionary<string, Info>();

        public Info Get(string id)
        {
            Info info;
            if (_info.TryGetValue(id, out info))
            {
                return info;
            }
            // Unknown ids return an Info whose md5 is empty, so it converts to false.
            return new Info { md5 = string.Empty};

        }

        public string GetInAppBundleMd5(string id)
        {
            Info info;
            if (_info.TryGetValue(id, out info))
            {
                return info.md5;
            }
            return string.Empty;
        }

        public bool Load(string source)
        {
            try
            {
                return _Load(source);
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }

            return false;
        }
        bool _Load(string source)
        {
            // Cleared before the source is validated, so a rejected source leaves the list empty.
            _info.Clear();
            var root = JSONObject.Create(source);
            if (root.IsObject)
            {
                JSONObject ids = root.GetField("id");
                JSONObject md5s = root.GetField("md5");

                if (ids != null && ids.IsArray && md5s != null && md5s.IsArray)
                {
                    var lenId = ids.Count;
                    var lenMd5 = md5s.Count;
                    // Mismatched lengths reject the whole source; for example, 3 ids and 2 md5s
                    // load nothing and return false.
                    if (lenId == lenMd5)
                    {
                        for (int i = 0; i < lenId; ++i)
                        {
                            var idtype = ids[i];
                            var md5type = md5s[i];
                            Info info = new Info { md5 = string.Intern(md5type.str) };
                            // A repeated id keeps the md5 of its last occurrence.
                            _info[idtype.str] = info;
                        }

                       return true;
                    }
                }
            }

            return false;
        }
    }
}
