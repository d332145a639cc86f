/// <summary>
/// Pairs an unsigned amount with the Balance change it goes with.
/// </summary>
sealed class BalanceUpdate
{
    public uint Amount;
    public Balance Change;

    public BalanceUpdate(uint amount, Balance change)
    {
        Amount = amount;
        Change = change;
    }
}
