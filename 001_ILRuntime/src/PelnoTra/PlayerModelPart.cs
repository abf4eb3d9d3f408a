/*
 * Model parts with no explicit values, so Body is 0, Weapon 1 and Offhand 2.
 */
namespace PelnoTra
{
    public enum PlayerModelPart
    {
        Body,
        Weapon,
        Offhand
    }
}
