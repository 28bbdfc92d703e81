/*
 * Runs the game without a player: it logs every scene load, loads Launch, gives a fresh
 * LaunchManager one product id per kind across its three store fields, then steps frames until
 * HomePage is active or the cap is hit, and prints the entered module, listener volume and active
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does Unity's part for the first scene (Launch) and runs it until the HomePage scene loads.
static class Program
{
    static void Main()
    {
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name);
        SceneManager.LoadScene("Launch");

        LaunchManager launch = new GameObject("LaunchManager").AddComponent<LaunchManager>();
        // Each chained assignment gives all three store fields of one kind the same id.
        launch.ios_full_version = launch.gp_full_version = launch.amazon_full_version = "full_version";
        launch.ios_all_content = launch.gp_all_content = launch.amazon_all_content = "all_content";
        launch.ios_all_level = launch.gp_all_level = launch.amazon_all_level = "all_level";
        launch.ios_no_ads = launch.gp_no_ads = launch.amazon_no_ads = "no_ads";
        launch.ios_all_babies = launch.gp_all_babies = launch.amazon_all_babies = "all_caracter";

        // The loop is capped at 1800 frames and stops as soon as HomePage is active; the prints
        // below run in either case.
        for (int i = 0; i < 60 * 30 && SceneManager.GetActiveScene().name != "HomePage"; i++)
        {
            Host.Frame();
        }
        Console.WriteLine("Module entered: " + ModuleManager.Instance.currentModule);
        Console.WriteLine("AudioListener.volume: " + AudioListener.volume);
        Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
    }
}
