namespace PelroTo
{
    /// <summary>
    /// The owner of an EntitySkin: it names the resource of each equipment and hears equipment
    /// changes.
    /// </summary>
    public interface IEntitySkinPlugin
    {
        void OnEquipChanged(EntitySkin.EquipInfoData e);
        void OnEquipVisualChanged(EntitySkin.EquipInfoData e);
        void OnEquipVisualChangeJustDone();
        string GetEquipResourcePath(EntitySkin.EquipInfoData e);
    }
}
