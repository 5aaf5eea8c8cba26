using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// Before any test: the CMS stand-in on a free loopback port, with CMS_V1_BASEURL pointing at it,
/// and a fresh UNITY_DATA_ROOT, as the settings are read once when the classes load.
/// </summary>
static class Cms
{
    public static string BaseUrl;

    [ModuleInitializer]
    internal static void Start()
    {
        var app = CmsServer.Program.Start("http://127.0.0.1:0");
        BaseUrl = app.Urls.First().TrimEnd('/') + "/api/v1/";
        Environment.SetEnvironmentVariable("CMS_V1_BASEURL", BaseUrl);
        string root = Path.Combine(Path.GetTempPath(), "unity-data-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", root);
    }
}
