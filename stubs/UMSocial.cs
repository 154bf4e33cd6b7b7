// Stand-in for the UMSocial share service. It records each DirectShare request and answers its
// callback with a failure code: no share service is reachable here.
using System.Collections.Generic;

public enum Platform { WEIXIN_CIRCLE, SINA, FACEBOOK, TWITTER }

public static class UMSocial
{
    public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);
    public delegate void AuthDelegate(Platform platform, int stCode, Dictionary<string, string> message);

    public static List<(Platform platform, string text, string imagePath, string title, string targetUrl)> shares =
        new List<(Platform, string, string, string, string)>();

    public static void DirectShare(Platform platform, string text, string imagePath, string title, string targetUrl, ShareDelegate callback)
    {
        shares.Add((platform, text, imagePath, title, targetUrl));
        if (callback != null) callback(platform, 503, "share service unreachable");
    }
}
