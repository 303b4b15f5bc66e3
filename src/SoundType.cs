/// <summary>
/// Indexes into an inventory item's sound list (DraggableInventoryItemObject._audio): 0 drop,
/// 1 refused, 2 click, 3 status, 4 hover.
/// </summary>
public static class SoundType
{
    public const int click = 2;
    public const int status = 3;
}
