namespace Selrifen.Update.Singleton
{
    /// <summary>
    /// A plain singleton of the update module: the first Instance access builds T.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
