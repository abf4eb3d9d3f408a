/*
 * Steps of the login flow from Start to Finished; Count is 13, one past Finished.
 */
namespace Game.Login
{
    public enum LoginActionId
    {
        None = 0,
        Start = 1,
        Login = 2,
        Idle = 3,
        ReqServerList = 4,
        SelectServer = 5,
        ConnectToGS = 6,
        EnterGame = 7,
        CreateRole = 8,
        SelectRole = 9,
        EnterWorld = 10,
        Retry = 11,
        Finished = 12,
        Count = 13
    }
}
