namespace Common
{
    /// <summary>
    /// The context that XPL functions run on. Only the function shape is used in this program:
    /// the script domain turns script delegates into XPLFunction (DelegatesBind); the statuses a
    /// function reports are not named anywhere in it.
    /// </summary>
    public class XPL
    {
        public enum Status
        {
        }

        public delegate Status XPLFunction(XPL ctx);
    }
}
