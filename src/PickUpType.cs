/// <summary>
/// The two kinds of pick-up; each value's name also names its template object.
/// </summary>
public enum PickUpType
{
    Coin,
    Health
}
