/*
 * Carries a world id and an x/z position, all three set through the constructor.
 */
namespace Game.Login {
    public class EnterWorldArgs {
        public EnterWorldArgs(int worldId, float x, float z) {
            this.worldId = worldId;
            this.x = x;
            this.z = z;
        }
        public int worldId;
        public float x;
        public float z;
    }
}
