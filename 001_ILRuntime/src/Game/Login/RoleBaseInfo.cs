/*
 * Plain field container for one role's attributes; m_name starts as an empty string, not null.
 */
namespace Game.Login
{
    public class RoleBaseInfo
    {
        public string m_name = string.Empty;
        public ulong  m_roleID;
        public int    m_level;
        public sbyte  m_camp;
        public sbyte  m_career;
        public sbyte  m_gender;
        public ushort m_mapID;
        public bool   m_canRename;
    }
}
