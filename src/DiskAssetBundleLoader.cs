/*
 * Shows three ways of loading AssetBundles from disk when the component starts. The first loads a
 * single bundle by file path. The second uses the manifest bundle to load a bundle's dependencies
 * before the bundle itself. The third instantiates every asset in a bundle that holds several
 * objects. A side coroutine later unloads the first bundle with its assets and loads it again, and
 * on destroy all bundles are released while their instances stay.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class DiskAssetBundleLoader : MonoBehaviour
{
    private string bundleDirectory = @"E:\GameDemo\AssetBundleDemo\AssetBundles\StandaloneWindows\";

    private IEnumerator Start()
    {
        //第一种
        AssetBundle resbundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(bundleDirectory + "cc"));
        GameObject cube = resbundle.LoadAsset<GameObject>("cube");
        Instantiate(cube);
        //在预设体上加一个协程来卸载AB
        StartCoroutine(CheckResourceUnloadStatus(resbundle, cube));
        //第二种 携带依赖项
        AssetBundleManifest assetBundleManifest = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "StandaloneWindows")).LoadAsset<AssetBundleManifest>("AssetBundleManifest");//依赖描述文件加载进来
        //获取所有拥有的依赖的名字
        string[] allDependencies = assetBundleManifest.GetAllDependencies("capsule");
        // Each dependency bundle is loaded before the capsule bundle so that the assets it refers
        // to can be resolved when it loads.
        foreach (string dependency in allDependencies)
        {
            //加载依赖的Assetbundle包
            AssetBundle ab = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, dependency));
            Debug.Log("depencies of capsule: " + dependency + ", ");
        }
        AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "capsule"));
        if (bundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            yield break;
        }
        GameObject pAsset = bundle.LoadAsset<GameObject>("capsule");
        Instantiate(pAsset);
        //第三种 多个物体的打包
        AssetBundle manybundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "plane.abc"));
        // Every asset is cast to GameObject before instantiation, so a non-GameObject asset in
        // this bundle would throw.
        Object[] allgo = manybundle.LoadAllAssets();
        foreach (var item in allgo)
        {
            Instantiate((GameObject)item);
        }
        yield return new WaitForSeconds(0.5f);
        Debug.Log("-- end Start --");
    }
    IEnumerator CheckResourceUnloadStatus(AssetBundle bundle, GameObject cube)
    {
        yield return new WaitForSeconds(2);
        // Passing true also unloads the assets taken from the bundle, and releasing the bundle
        // lets the same file be loaded again below.
        bundle.Unload(true);
        Destroy(cube);
        bundle = AssetBundle.LoadFromFile(Path.Combine(bundleDirectory + "cc"));
        // Only the first asset of the reloaded bundle is instantiated, at position (1, 1, 1).
        Instantiate(bundle.LoadAllAssets()[0], new Vector3(1, 1, 1), Quaternion.identity);//创建另一个模型
    }
    void Update()
    {

    }

    /// <summary>
    /// Releases the bundles loaded above (their instances stay), so the scene can load them again.
    /// </summary>
    void OnDestroy()
    {
        AssetBundle.UnloadAllAssetBundles(false);
    }
}
