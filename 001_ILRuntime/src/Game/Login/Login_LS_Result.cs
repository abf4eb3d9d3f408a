/*
 * Login results: 0 is success, and no member is valued 5 to 8.
 */
namespace Game.Login
{
    public enum Login_LS_Result
    {
        Succeeded = 0,
        Failed = 1,
        AccountDenied = 2,
        DeviceDenied = 3,
        ServerMaintain = 4,
        DbErr = 9
    }
}
