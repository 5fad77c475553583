// Stand-in for the phone's native network plug-in (NetworkNative): app version, device id and the purchase session.
using System;
using System.IO;
using UnityEngine;

public static class NetworkNative
{
    private const int VersionCode = 1;
    private static string s_Host;
    private static string s_SidToken;

    public static int getNativeVersionCode()
    {
        return VersionCode;
    }

    // Made once and kept in a file, like the phone's own device id.
    public static string getUniqueDeviceId()
    {
        string path = Path.Combine(Application.persistentDataPath, "device_id");
        string id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        if (id.Length == 0)
        {
            id = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, id);
        }
        return id;
    }

    // The native purchase side talks to the game server.
    public static void setHost()
    {
        s_Host = "localhost:8110";
        Debug.Log("NetworkNative.setHost " + s_Host);
    }

    public static void setSidToken(string token)
    {
        s_SidToken = token;
        Debug.Log("NetworkNative.setSidToken " + token);
    }
}
