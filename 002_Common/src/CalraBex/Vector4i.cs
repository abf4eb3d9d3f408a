namespace CalraBex
{
    /// <summary>
    /// Four ints; blittable, so it fits the value unions of DataTableEx.
    /// </summary>
    public struct Vector4i
    {
        public int x;
        public int y;
        public int z;
        public int w;

        public static readonly Vector4i zero = new Vector4i();

        public Vector4i(int x, int y, int z, int w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
