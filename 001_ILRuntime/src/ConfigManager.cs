/*
 * Loads configuration files on demand and keeps them in static fields. The global file is read
 * lazily on first access to global, while GetConfig reads a group file fresh on each call and
 * stores it by GroupId. Reload swaps in a new global file only when it loads, and Destroy or
 * Reload(true) drop the stored state.
 */
using System.Collections.Generic;
using System;
using Object = System.Object;
using Common;

public class ConfigManager
{
    public enum GroupId
    {
        Group0 = 0,
    }

    private static string globalConfigPath
    {
        get { return ProjectPath.globalConfigPath; }
    }
    /// <summary>
    /// Indexed by the integer value of GroupId; GetConfig rejects any id at or beyond this array's
    /// length.
    /// </summary>
    private static string[] m_groupPath = new[]
    {
        "",
    };

    public static ConfigFile global
    {
        get 
        {
            // A failed load is logged, but the new ConfigFile is still kept and returned, so later
            // accesses do not load again.
            if (m_globalConfigFile == null)
            {
                m_globalConfigFile = new ConfigFile();
                if (!m_globalConfigFile.Load(globalConfigPath))
                {
                    LogFile.Instance.LogError("Load config file \"{0}\" failed!", globalConfigPath);
                }
            }
            return m_globalConfigFile;
        }
    }

    public static void Create()
    {
        var nconfig = global;
    }

    public static void Destroy()
    {
        m_globalConfigFile = null;
        m_configGroup = null;
    }

    public static ConfigFile GetConfig(GroupId id)
    {
        if ((int)id >= m_groupPath.Length)
        {
            LogFile.Instance.LogError("Invalid config group id:{0}", id);
            return null;
        }

        ConfigFile configFile = new ConfigFile();
        if (configFile.Load(m_groupPath[(int)id]))
        {
            if(m_configGroup == null)
            {
                m_configGroup = new List<ConfigFile>();
            }

            // Pads the list with nulls so index id exists; with Count 0 and id 2, three nulls are
            // added and then slot 2 is set.
            if(m_configGroup.Count <= (int)id)
            {
                for(var i = m_configGroup.Count;i<=(int)id;i++)
                {
                    m_configGroup.Add(null);
                }
            }

            m_configGroup[(int)id] = configFile;
            return configFile;
        }

        return null;
    }

    public static void Reload(bool all = false)
    {
        ConfigFile file = new ConfigFile();
        if(!file.Load(globalConfigPath))
        {
            LogFile.Instance.LogException(new Exception("Load global config failed"));
        }
        else
        {
            // If the new file fails to load, the previously loaded global config stays in use.
            m_globalConfigFile = file;
        }

        if(all)
        {
            m_configGroup = null;
        }
    }

    private static ConfigFile m_globalConfigFile = null;

    private static List<ConfigFile> m_configGroup = null;
}
