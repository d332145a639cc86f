/*
 * The props around the robot in the garage scene: the garage prop shown on the garage screen, the
 * mothership prop shown otherwise, and the robot shop's. It registers itself with the
 * GarageController and the RobotShopPresenter on Start, and holds the name and bay (or price) of
 * the robot shown.
 */
using Svelto.IoC;
using UnityEngine;

internal sealed class GaragePropActivator : MonoBehaviour
{
    public GameObject garageProp;
    public GameObject mothershipProp;
    public GameObject robotShopProp;

    internal string robotName;
    internal uint bayOrPrice;

    [Inject]
    internal GarageController Garage { private get; set; }

    [Inject]
    internal RobotShopPresenter RobotShop { private get; set; }

    void Start()
    {
        Garage.SetPropActivator(this);
        RobotShop.SetPropActivator(this);
    }

    public void SwitchToGarageProp()
    {
        Switch(garageProp);
    }

    public void OnLeaveGarageScreen()
    {
        Switch(mothershipProp);
    }

    public void SwitchToRobotShopProp()
    {
        Switch(robotShopProp);
    }

    public void OnLeaveRobotShopScreen()
    {
        Switch(mothershipProp);
    }

    public void SetGarageNameAndBay(string garageName, uint bay)
    {
        robotName = garageName;
        bayOrPrice = bay;
    }

    public void SetRobotName(string name, uint cost)
    {
        robotName = name;
        bayOrPrice = cost;
    }

    void Switch(GameObject shown)
    {
        foreach (GameObject prop in new GameObject[] { garageProp, mothershipProp, robotShopProp })
        {
            if (prop != null)
                prop.SetActive(prop == shown);
        }
    }
}
