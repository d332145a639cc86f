/*
 * Told when a holder's charged action starts and, every tick of its last second, that it is
 * about to finish (with the holder's first rail gun).
 */
internal interface IActionDispatcher
{
    void StartAction(int holderKey);
    void FinishAction(int holderKey, IRailgun railgun);
}
