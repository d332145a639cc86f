/*
 * Builds game objects from prefabs and hands every MonoBehaviour of the copy (inactive ones too) to
 * the context, as UnityContext does for the scene. A prefab is given, or named: a name registered
 * with AddPrefab builds that prefab under the parent registered with it, any other name the
 * prefab Resources.Load finds.
 */
namespace Svelto.Context {
    using System.Collections.Generic;
    using UnityEngine;

    public class GameObjectFactory {
        public GameObjectFactory(IUnityContext context) {
            _context = context;
        }

        public void AddPrefab(GameObject prefab, string name, GameObject parent) {
            _prefabs[name] = new KeyValuePair<GameObject, GameObject>(prefab, parent);
        }

        public GameObject Build(string name) {
            KeyValuePair<GameObject, GameObject> prefab;
            if (!_prefabs.TryGetValue(name, out prefab))
                return Build(Resources.Load(name) as GameObject);

            GameObject built = Object.Instantiate(prefab.Key) as GameObject;
            if (prefab.Value != null)
                built.transform.parent = prefab.Value.transform;
            return Added(built);
        }

        public GameObject Build(GameObject prefab) {
            return Added(Object.Instantiate(prefab) as GameObject);
        }

        GameObject Added(GameObject built) {
            foreach (MonoBehaviour behaviour in built.GetComponentsInChildren<MonoBehaviour>(true))
                _context.OnMonobehaviourAdded(behaviour);
            return built;
        }

        readonly IUnityContext _context;
        readonly Dictionary<string, KeyValuePair<GameObject, GameObject>> _prefabs = new Dictionary<string, KeyValuePair<GameObject, GameObject>>();
    }
}
