/*
 * Provides an install-scoped identifier kept in a text file under the Unity persistent data path.
 * The static constructor runs Init, which loads the first line of an existing file or generates
 * and saves a new ID. If Init throws, a fresh ID is generated but not saved. If the result is
 * still null or empty, the file is deleted and Init runs once more, writing a new ID.
 */
using IxriNix.NativeCore;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SolriTra.Framework
{
    public class SoftID
    {
        #region Soft ID

        private const string KDeviceSoftIDFile = "soft-id-v2.data";
        private static string s_softID = "";
        public static string id
        {
            get { return s_softID; }
        }

        /// <summary>
        /// Hashes the ASCII bytes of the input and returns the 16 digest bytes as 32 lowercase hex
        /// characters. Non-ASCII characters are encoded as '?' first.
        /// </summary>
        public static string ToMD5(string inputString)
        {
            using (MD5 md5Hash = new MD5CryptoServiceProvider())
            {
                var stringBuilder = new StringBuilder();
                var data = md5Hash.ComputeHash(Encoding.ASCII.GetBytes(inputString));
                for (int i = 0; i < data.Length; i++)
                    stringBuilder.AppendFormat("{0:x2}", data[i]);
                return stringBuilder.ToString();
            }
        }

        private static void GenerateID(out string id)
        {
            // Sixteen timestamp digits followed by a suffix from 100 to 998, since Next excludes
            // its upper bound, give a 19-character ID.
            string prefix = DateTime.Now.ToString("yyyyMMddHHmmssff");
            uint suffix = (uint)(new System.Random(DateTime.Now.Millisecond).Next(100, 999));
            id = string.Format("{0}{1}", prefix, suffix);
            LogFile.Instance.Log("generated soft id = {0}", id);
        }

        private static string writeablePath
        {
            get { return UnityEngine.Application.persistentDataPath; }
        }

        private static void SaveID(ref string softid, ref string path)
        {
            if (!Directory.Exists(writeablePath))
                Directory.CreateDirectory(writeablePath);

            // FileMode.Create truncates any existing file before the ID line is written.
            var writer = File.Open(path, FileMode.Create, FileAccess.ReadWrite);
            if(null!=writer)
            {
                var stream = new StreamWriter(writer);
                stream.WriteLine(softid);
                stream.Close();
                writer.Close();
            }
            else
            {
                LogFile.Instance.LogError("Create file failed: " + path);
            }
        }

        private static void LoadID(out string softid, ref string path)
        {
            var old_data = File.Open(path, FileMode.Open, FileAccess.Read);
            if(null!=old_data)
            {
                var stream = new StreamReader(old_data);
                // ReadLine returns null for an empty file, which the static constructor treats as
                // a failed init.
                softid = stream.ReadLine();
                LogFile.Instance.Log("Read soft id from exist file, id = {0}", softid);
                stream.Close();
                old_data.Close();
            }
            else
            {
                softid = "";
                LogFile.Instance.LogError("Open file failed: " + path);
            }
        }

        public static void Init()
        {
            string id = "";
            string filePath = writeablePath + "/" + KDeviceSoftIDFile;
            try
            {
                if (!File.Exists(filePath))
                {
                    GenerateID(out id);
                    SaveID(ref id, ref filePath);
                }
                else
                {
                    LoadID(out id, ref filePath);
                }
            }
            catch(Exception e)
            {
                // This fallback ID is only kept in memory, so a later run reads or generates its
                // own.
                LogFile.Instance.LogException(e);
                GenerateID(out id);
            }
            finally
            {
                LogFile.Instance.Log("SoftID = " + id);
                s_softID = id;
            }
        }

        static SoftID()
        {
            Init();
            // Covers an existing file whose first line is empty. Deleting it makes the second Init
            // take the generate-and-save path.
            if(string.IsNullOrEmpty(s_softID))
            {
                string filePath = writeablePath + "/" + KDeviceSoftIDFile;

                LogFile.Instance.LogError("Init failed, try again, id = {0}", s_softID);
                if (File.Exists(filePath))
                    File.Delete(filePath);

                Init();
            }
        }
        #endregion
    }
}
