/// <summary>
/// Currency kinds SC, HC and SellSC, numbered implicitly from 0 to 2.
/// </summary>
public enum CurrencyType
{
    SC,
    HC,
    SellSC
}
