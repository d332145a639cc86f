/// <summary>
/// Real-money currencies with explicit values from 0 to 5, so reordering the members keeps each
/// stored value.
/// </summary>
public enum RealMoneyCurrency
{
    USD = 0,
    GBP = 1,
    EUR = 2,
    RUB = 3,
    YEN = 4,
    PLN = 5
}
