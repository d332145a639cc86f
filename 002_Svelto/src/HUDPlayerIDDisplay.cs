/*
 * Keeps one HUD label widget per player id in step with BoardRewardRelay events. A reward event
 * builds a widget from the prefab under this object, a removed event destroys it, and a totals
 * event forwards damage to the matching widget. The id-keyed dictionary is the only state the
 * three handlers share. Listeners are added in Start and removed in OnDestroy, so no event reaches
 * a destroyed component.
 */
using UnityEngine;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.Context;

public sealed class HUDPlayerIDDisplay: MonoBehaviour {

    public GameObject playerIDHUDPrefab;
    private BoardRewardRelay _botIdentification;
    private GameObjectFactory _gameObjectFactory;

    [Inject]
    internal BoardRewardRelay PlayerIdNotifier {private get{return _botIdentification;} set{_botIdentification = value;}}
    [Inject]
    internal GameObjectFactory ObjectFactory {private get{return _gameObjectFactory;} set{_gameObjectFactory = value;}}

    /// <summary>
    /// Holds the ids that OnBotRecognized has seen and that have not yet been removed; damage for
    /// an id absent here is dropped.
    /// </summary>
    private Dictionary<int, HUDPlayerIDWidget> listOfPlayerWidgets = new Dictionary<int, HUDPlayerIDWidget>();

    void Start () 
    {
        PlayerIdNotifier.AddRewardListener(OnBotRecognized);
        PlayerIdNotifier.AddRemovedListener(OnBotUnrecognized);
        PlayerIdNotifier.AddTotalsListener(OnPlayerListingAddDamage);
    }

    void OnDestroy()
    {
        PlayerIdNotifier.RemoveRewardListener(OnBotRecognized);
        PlayerIdNotifier.RemoveRemovedListener(OnBotUnrecognized);
        PlayerIdNotifier.RemoveTotalsListener(OnPlayerListingAddDamage);
    }

    void OnPlayerListingAddDamage(int id, int amount, bool force)
    {
        if(listOfPlayerWidgets.ContainsKey(id))
        {
            HUDPlayerIDWidget pw = listOfPlayerWidgets[id];
            pw.AddDamage(amount, force);
        }
    }

    void OnBotRecognized(int id, int instanceNum, int vehicleType)
    {
        GameObject idwg = ObjectFactory.Build(playerIDHUDPrefab);
        // Parenting first and then resetting scale and position places the widget at this object's
        // origin at unit scale, whatever the prefab held.
        idwg.transform.parent = transform;
        idwg.transform.localScale = Vector3.one;
        idwg.transform.localPosition = Vector3.zero;
        idwg.name = StringDecoder.GetString(-62513116) + id.ToString();

        HUDPlayerIDWidget script = idwg.GetComponent<HUDPlayerIDWidget>();
        script.InitHUDPlayerIDWidget(id, instanceNum, vehicleType);
        // A second reward event for an id already present makes Dictionary.Add throw.
        listOfPlayerWidgets.Add(id, script);
    }

    void OnBotUnrecognized(int id)
    {
        if(listOfPlayerWidgets.ContainsKey(id))
        {
            Destroy(listOfPlayerWidgets[id].gameObject);
            listOfPlayerWidgets.Remove(id);
        }
    }
}
