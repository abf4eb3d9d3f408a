namespace UnityEngine
{
    /// <summary>
    /// Shared yield instructions, so that coroutines which wait in a loop allocate none.
    /// </summary>
    public static class CoroInstructions
    {
        public static readonly WaitForSeconds WaitForSeconds_1 = new WaitForSeconds(1f);
        public static readonly WaitForEndOfFrame WaitForEndOfFrame_ = new WaitForEndOfFrame();
    }
}
