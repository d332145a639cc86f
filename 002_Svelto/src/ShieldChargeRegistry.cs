/*
 * The shield recharge controllers of each robot, by machine id: a controller registers once its
 * shield cube is known and unregisters when it is disposed. A hit on a robot's shield cube is
 * offered to that cube's shield, which absorbs what it holds.
 */
using System.Collections.Generic;

internal sealed class ShieldChargeRegistry
{
    readonly Dictionary<int, List<ShieldRechargeController>> _controllers = new Dictionary<int, List<ShieldRechargeController>>();

    public void RegisterShield(int machineId, ShieldRechargeController controller)
    {
        List<ShieldRechargeController> controllers;
        if (!_controllers.TryGetValue(machineId, out controllers))
        {
            controllers = new List<ShieldRechargeController>();
            _controllers.Add(machineId, controllers);
        }
        controllers.Add(controller);
    }

    public void UnregisterShield(int machineId, ShieldRechargeController controller)
    {
        List<ShieldRechargeController> controllers;
        if (_controllers.TryGetValue(machineId, out controllers))
            controllers.Remove(controller);
    }

    public void AbsorbHit(int machineId, Cube cube, CubeDamageSelector.DamageContext damage)
    {
        List<ShieldRechargeController> controllers;
        if (_controllers.TryGetValue(machineId, out controllers))
        {
            foreach (ShieldRechargeController controller in controllers.ToArray())
                if (controller.GetShieldStorage() == cube)
                    controller.ProcessRecharge(cube, damage);
        }
    }
}
