/*
 * Pet kinds; UnDefine is -1, so the default value 0 is SystemPet.
 */
namespace PelnoTra
{
    public enum PetType
    {
        UnDefine = -1,
        SystemPet = 0,
        SkillPet = 1
    }
}
