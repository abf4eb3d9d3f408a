namespace WarningField
{
    /// <summary>
    /// The outline a WarningField draws. Parameters: circles [radius]; rectangle [width, length];
    /// sector [angle in degrees, radius].
    /// </summary>
    public enum WarningFieldShape
    {
        CircleFrame,
        CenterCircleFrame,
        SectorFrame,
        RectangleFrame,
    }
}
