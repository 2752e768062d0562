/// <summary>
/// Five background choices, numbered from VIP at 0 through Friends at 4.
/// </summary>
public enum DressingRoomBkg
{
    VIP,

    StarShop,

    Lover,

    Discount,

    Friends

}
