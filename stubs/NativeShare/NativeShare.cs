// Stand-in for the NativeShare plugin (device share sheet): the share is logged with its values and whether the file exists.
using System.IO;
using UnityEngine;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject)
    {
        string file = string.IsNullOrEmpty(filePath) ? "none" : filePath + (File.Exists(filePath) ? " (" + new FileInfo(filePath).Length + " bytes)" : " (missing)");
        Debug.Log("[NativeShare] Share text \"" + body + "\" file " + file + " url " + url + " subject \"" + subject + "\"");
    }
}
