/// <summary>
/// Empty placeholder type with only a parameterless constructor and no data.
/// </summary>
public class ShopItem
{
    public ShopItem()
    {
    }
}
