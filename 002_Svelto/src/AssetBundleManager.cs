/*
 * Builds Svelto serial task collections that load content bundles from the folder one level above
 * Application.dataPath. The collections are only built here and load nothing until the caller runs
 * them. SetupAssetToLoad queues the startup bundles in a fixed order, and most groups are read
 * from XML manifests that list bundle names. SetupLevelToLoad queues a level's bundles and then
 * the scene load. The single shared instance keeps sets of names already loaded, so later calls
 * skip them, and every failure goes to the caller's onFailed.
 */
using System;
using System.Collections.Generic;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;
using Serialization;

public sealed class AssetBundleManager
{
    static readonly AssetBundleManager   _sharedInstance = new AssetBundleManager();

    public static AssetBundleManager Instance
    {
        get { return _sharedInstance; }
    }

    /// <summary>
    /// The collection runs serially, so bundles load in this order: vanilla cubes, guides, external
    /// cubes, materials, garage, then multiplayer.
    /// </summary>
    public SerialTaskCollection SetupAssetToLoad(Action<ServiceBehaviour> onFailed)
    {
        SerialTaskCollection serialTaskCollection = new SerialTaskCollection();

        SetupWarmingVanillaCubesBundleAsset(ref serialTaskCollection, onFailed);
        SetupGuidesBundleAsset(ref serialTaskCollection, onFailed);
        SetupExternalCubesBundlesAsset(ref serialTaskCollection, onFailed);
        SetupMaterialsBundleAsset(ref serialTaskCollection, onFailed);
        SetupGarageBundleAsset(ref serialTaskCollection, onFailed);
        SetupMultiplayerBundleAsset(ref serialTaskCollection, onFailed);

        return serialTaskCollection;
    }

    void SetupWarmingVanillaCubesBundleAsset(ref SerialTaskCollection serialTaskCollection, Action<ServiceBehaviour> onFailed)
    {
        // Cuts Application.dataPath at its last '/' to keep its parent folder. The AssetName
        // constant is appended with no separator added.
        string bundlesPath = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'));

        // This load and the external cubes load below pass no success callback, so nothing records
        // them and every call queues them again.
        var task = _serviceFactory.Create<IRequestAnswer, string>(
                            bundlesPath + AssetName.VANILLA_CUBES_BUNDLE)
                            .SetAnswer(new ServiceAnswer<AssetBundle>(onFailed)) as ITask;

        serialTaskCollection.Add(task);
    }

    void SetupExternalCubesBundlesAsset(ref SerialTaskCollection serialTaskCollection, Action<ServiceBehaviour> onFailed)
    {
        string bundlesPath = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'));

        var task = _serviceFactory.Create<IRequestAnswer, string>(
                            bundlesPath + AssetName.EXTERNAL_CUBES_BUNDLE)
                            .SetAnswer(new ServiceAnswer<AssetBundle>(onFailed)) as ITask;

        serialTaskCollection.Add(task);
    }

    void SetupGuidesBundleAsset(ref SerialTaskCollection serialTaskCollection, Action<ServiceBehaviour> onFailed)
    {
        SetupBundleAssetToLoad(serialTaskCollection, AssetName.GUIDE_BUNDLE, onFailed);
    }

    void SetupGarageBundleAsset(ref SerialTaskCollection serialTaskCollection, Action<ServiceBehaviour> onFailed)
    {
        SetupBundleAssetToLoad(serialTaskCollection, AssetName.GARAGE_BUNDLE, onFailed);
    }

    void SetupMaterialsBundleAsset(ref SerialTaskCollection serialTaskCollection, Action<ServiceBehaviour> onFailed)
    {
        SetupBundleAssetToLoad(serialTaskCollection, AssetName.MATERIALS_BUNDLE, onFailed);
    }

    void SetupMultiplayerBundleAsset(ref SerialTaskCollection serialTaskCollection, Action<ServiceBehaviour> onFailed)
    {
        SetupBundleAssetToLoad(serialTaskCollection, AssetName.MULTIPLAYER_BUNDLE, onFailed);
    }

    /// <summary>
    /// Reads the manifest at bundlesPath/assetNameBundle as an uncompressed XML list of AssetData.
    /// It queues one load per listed name, with the path bundlesPath/name plus BUNDLE_EXTENSION.
    /// </summary>
    void SetupBundleAssetToLoad(SerialTaskCollection serialTaskCollection, string assetNameBundle, Action<ServiceBehaviour> onFailed)
    {
        string bundlesPath = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'));

        List<AssetData> internalCubesBundlesList = Utilities.ReadObjectFromFile<List<AssetData>>(bundlesPath + "/" + assetNameBundle, SerializationType.XML, CompressionType.None);

        for (int i = 0; i < internalCubesBundlesList.Count; i++)
        {
            // Declared inside the loop so each success lambda captures its own name instead of the
            // last one.
            string assetName = internalCubesBundlesList[i].assetName;

            Action<AssetBundle> onSuccess = (a) =>
            {
                // A name is recorded only after its load succeeds, so a failed bundle is queued
                // again on the next call.
                _assetBundlesLoaded.Add(assetName);
            };

            // This is checked while building, not when the task runs, so two collections built
            // before either runs can both queue the same bundle.
            if (!_assetBundlesLoaded.Contains(assetName))
            {
                serialTaskCollection.Add(_serviceFactory.Create<IRequestAnswer, string>(
                                    bundlesPath + "/" + assetName + AssetName.BUNDLE_EXTENSION)
                                    .SetAnswer(
                                        new ServiceAnswer<AssetBundle>(onSuccess, onFailed)) as ITask);
            }
        }
    }

    public SerialTaskCollection SetupLevelToLoad(string name, Action<ServiceBehaviour> onFailed, Action onPrefabsLoaded, bool loadExternalBundles)
    {
        SerialTaskCollection serialTaskCollection = new SerialTaskCollection();

        ITask task;

        Action<AssetBundle> onSuccess = (a) =>
        {
            _levelAssetBundlesLoaded.Add(name);
        };

        // A level whose bundle loaded before gets only the scene load, and its external bundles
        // are not queued again either.
        if (!_levelAssetBundlesLoaded.Contains(name))
        {
            string bundlesPath = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'));

            // External bundles come from the manifest named name plus EXTERNAL_BUNDLE and are
            // queued ahead of the level bundle, so they load first.
            if (loadExternalBundles)
                SetupBundleAssetToLoad(serialTaskCollection, name + AssetName.EXTERNAL_BUNDLE, onFailed);

            task = _serviceFactory.Create<IRequestAnswer, string>(
                bundlesPath + "/" + name + AssetName.BUNDLE_EXTENSION)
                .SetAnswer(new ServiceAnswer<AssetBundle>(onSuccess, onFailed)) as ITask;

            serialTaskCollection.Add(task);

            // onPrefabsLoaded runs when the level bundle task completes, and the scene load is
            // queued after that task.
            if (onPrefabsLoaded != null)
                task.OnComplete((a) => onPrefabsLoaded());

            serialTaskCollection.Add(new LoadLevelTask(name));
        }
        else
            serialTaskCollection.Add(new LoadLevelTask(name));

        return serialTaskCollection;
    }

    /// <summary>
    /// Private so that Instance stays the only object, which means its name sets last for the whole
    /// application.
    /// </summary>
    private AssetBundleManager()
    {
        _levelAssetBundlesLoaded = new HashSet<string>();
        _assetBundlesLoaded = new HashSet<string>();
        _serviceFactory = new RelationRegistry();
    }

    /// <summary>
    /// Names of levels whose bundle finished loading.
    /// </summary>
    HashSet<string> _levelAssetBundlesLoaded;
    /// <summary>
    /// Manifest-listed bundle names that finished loading, shared across every manifest.
    /// </summary>
    HashSet<string> _assetBundlesLoaded;
    IServiceRequestFactory _serviceFactory;
}
