/*
 * Fashion slots Wing, Clothes, Weapon and Mount, numbered 0 to 3.
 */
namespace PelnoTra
{
    public enum FashionType
    {
        Wing = 0,
        Clothes = 1,
        Weapon = 2,
        Mount = 3
    }
}
