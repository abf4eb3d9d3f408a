/*
 * Exposes the class's seven file helpers (file and directory checks, delete, size, directory
 * creation, byte reads and rename) as delegates in one array, built on the first call and returned
 * unchanged afterwards.
 */
namespace IxriNix.NativeCore
{
    using System;


    public static partial class IOUtil
    {
        static object[] _API = null;
        public static object[] GetInterfaces()
        {
            if (_API == null)
            {
                _API = new object[]
                {
                    new System.Func<string,bool>(_IsFile),
                    new System.Func<string,bool>(_DeleteFile),
                    new System.Func<string,int>(_GetFileSize),
                    new System.Func<string,bool>(_IsDirectory),
                    new System.Func<string,bool>(_MakeDirectories),
                    new System.Func<string,byte[],int,int,int>(_ReadFileBytes),
                    new System.Func<string,string,bool>(_RenameFile),
                };
            }
            return _API;
        }
    }
}
