/*
 * The message a cube depot cart button sends up its signal chain: which cube type, how many to add
 * to the cart, and in which currency.
 */
internal sealed class AddCartButtonData
{
    public CubeTypeID cubeType;
    public int numberToAdd;
    public CurrencyType currencyType;

    public AddCartButtonData(CubeTypeID cubeType, int numberToAdd, CurrencyType currencyType)
    {
        this.cubeType = cubeType;
        this.numberToAdd = numberToAdd;
        this.currencyType = currencyType;
    }
}
