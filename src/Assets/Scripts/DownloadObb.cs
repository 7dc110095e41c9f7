using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The expansion files (OBB) of the worlds: one class under four names (DownloadObb0..3).
[System.Serializable]
public class DownloadObb0 : MonoBehaviour {

	[System.NonSerialized]
	public static bool AutoDouwnLoad = false;

	// the bundles loaded, by file
	[System.NonSerialized]
	public static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	public static IEnumerator OnLoadAssetBundle(string path) {
		WWW www = new WWW("file://" + System.IO.Path.GetFullPath(path));
		yield return www;
		if (www.error != null)
			Debug.Log("OBB load error: " + www.error);
		else
			bundles[path] = www.assetBundle;
	}
}

[System.Serializable]
public class DownloadObb1 : DownloadObb0 {
}

[System.Serializable]
public class DownloadObb2 : DownloadObb0 {
}

[System.Serializable]
public class DownloadObb3 : DownloadObb0 {
}
