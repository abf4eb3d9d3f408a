namespace UnityEngine
{
    /// <summary>
    /// Material helpers written as calls (BlackBox, ISOMapTile).
    /// </summary>
    public static class MaterialEx
    {
        /// <summary>Sets the material's main texture (the _MainTex property).</summary>
        public static void SetMainTexture(this Material material, Texture texture)
        {
            material.mainTexture = texture;
        }
    }
}
