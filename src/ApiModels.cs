using System;
using System.Collections.Generic;

/// <summary>
/// Asset bundle name and version returned by the server.
/// </summary>
[Serializable]
public class AssetBundleModel : BaseModel<AssetBundleModel>
{
    public string name;
    
    public float version;
}

/// <summary>
/// List of asset names returned by the server.
/// </summary>
[Serializable]
public class AssetsModel : BaseModel<UserMyModel>
{
    public List<string> assets;
}
