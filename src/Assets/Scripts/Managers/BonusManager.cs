/*
 * Bonuses that arrive before Initialize are queued and replayed in order when it runs. After that,
 * each bonus is delivered at once. Delivery only plays a chip sound and does not read the bonus.
 */
using System.Collections.Generic;

public class BonusManager : Singleton<BonusManager>
{
    private readonly Queue<BonusInfo> _pendingBonuses = new Queue<BonusInfo>();
    private bool _initialized;

    public void Initialize()
    {
        _initialized = true;
        while (_pendingBonuses.Count > 0)
        {
            Deliver(_pendingBonuses.Dequeue());
        }
    }

    public void HandleBonus(BonusInfo bonus)
    {
        if (_initialized)
        {
            Deliver(bonus);
        }
        else
        {
            _pendingBonuses.Enqueue(bonus);
        }
    }

    private void Deliver(BonusInfo bonus)
    {
        Singleton<SoundManager>.Instance.PlaySound(SoundName.chip_splash_2);
    }
}
