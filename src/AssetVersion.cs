using UnityEngine;

/// <summary>
/// Pairs an asset name and version with an optional loaded bundle.
/// </summary>
public class AssetVersion{
	public string		name;
	public float		version;
	public AssetBundle	assetBundle;


	public AssetVersion(string name,float version,AssetBundle assetBundle = null){
		this.name = name;
		this.version = version;
		this.assetBundle = assetBundle;
	}
}
