/*
 * The minimap on the HUD: its texture, the local player's and the other players' markers (ally
 * or enemy, shown or not, pinged when spotted) and the two team bases. When the scene starts it
 * hands the minimap's controller itself and the scene's map: the world the map covers (the bounds
 * of its ground), the player's and the enemy's base and the map texture, which it then shows. It
 * shows once the battle's first GUI is gone.
 */
using System.Collections.Generic;
using Svelto.IoC;
using UnityEngine;

internal sealed class MinimapView : MonoBehaviour
{
    internal sealed class Marker
    {
        public bool isAlly;
        public bool isSpecial;
        public bool enabled = true;
        public Vector2 position;
        public Quaternion rotation;
    }

    internal readonly Dictionary<int, Marker> _players = new Dictionary<int, Marker>();
    Texture _texture;
    internal bool _mainPlayerRegistered;
    Vector2 _mainPlayerPosition;
    Quaternion _mainPlayerRotation;
    Quaternion _cameraRotation;
    internal Vector2 _myBasePosition;
    internal Vector2 _enemyBasePosition;
    int _lastPingedPlayer = -1;

    public Collider world;
    public Vector3 myBase;
    public Vector3 enemyBase;
    public Texture mapTexture;

    [Inject]
    internal MinimapController Controller { private get; set; }

    void Start()
    {
        Controller.SetMinimapView(this);
        Controller.SetWorldBounds(world.bounds.min, world.bounds.max);
        Controller.SetBasePosition(myBase, true);
        Controller.SetBasePosition(enemyBase, false);
        Controller.SetMapTexture(mapTexture);
        Controller.ApplyMapTexture();
    }

    public void SetTexture(Texture texture)
    {
        _texture = texture;
    }

    public void RegisterMainPlayer()
    {
        _mainPlayerRegistered = true;
    }

    public void UnregisterMainPlayer()
    {
        _mainPlayerRegistered = false;
    }

    public void RegisterPlayer(int playerId, bool isAlly, bool isSpecial)
    {
        Marker marker = new Marker();
        marker.isAlly = isAlly;
        marker.isSpecial = isSpecial;
        _players[playerId] = marker;
    }

    public void UnregisterPlayer(int playerId)
    {
        _players.Remove(playerId);
    }

    public void Enable(int playerId, bool enabled)
    {
        if (_players.ContainsKey(playerId))
            _players[playerId].enabled = enabled;
    }

    public void PingSpottedPlayer(int playerId)
    {
        _lastPingedPlayer = playerId;
    }

    public void SetBasePosition(Vector2 position, bool myBase)
    {
        if (myBase)
            _myBasePosition = position;
        else
            _enemyBasePosition = position;
    }

    public void UpdatePlayerSprite(Vector2 position, Quaternion rotation, Quaternion cameraRotation)
    {
        _mainPlayerPosition = position;
        _mainPlayerRotation = rotation;
        _cameraRotation = cameraRotation;
    }

    public void UpdateSprite(int playerId, Vector2 position, Quaternion rotation)
    {
        if (!_players.ContainsKey(playerId))
            return;
        _players[playerId].position = position;
        _players[playerId].rotation = rotation;
    }

    public void OnInitialGuiDisabled()
    {
        gameObject.SetActive(true);
    }
}
