// Plain stand-in for the native ad plugin's module tracker: keeps and prints the module entered; no interstitial is shown.
using System;

public class ModuleManager
{
    static ModuleManager instance;
    public static ModuleManager Instance => instance ??= new ModuleManager();
    internal static void ResetInstance() => instance = null;

    public string currentModule { get; private set; }

    public void EnterModule(string id, bool showInterstitial = false)
    {
        currentModule = id;
        Console.WriteLine("EnterModule " + id);
    }
}
