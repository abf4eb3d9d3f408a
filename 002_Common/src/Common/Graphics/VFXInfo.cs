/*
 * Lets an effect's level of detail be read and set as an int.
 */
namespace Common.Graphics
{
    public interface VFXInfo
    {
        int GetLOD();

        void SetLOD(int lod);
    }
}
