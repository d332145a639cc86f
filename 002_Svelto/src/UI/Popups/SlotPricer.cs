/*
 * The price of a new garage slot as the garage view shows it; the container injects the pricer
 * when it is built.
 */
using Svelto.IoC;

namespace UI.Popups
{
    internal sealed class SlotPricer
    {
        GarageView _view;
        uint _price;

        public SlotPricer(GarageView view, IContainer container)
        {
            _view = view;
            container.Inject(this);
        }

        public void UpdatePrice(uint price)
        {
            _price = price;
            _view.SetNewGarageSlotPrice(price);
        }
    }
}
