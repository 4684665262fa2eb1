// テストの土台: エンジンの状態は一つなので並行に走らせず、毎回空のシーンと専用の保存フォルダから始める
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test makes a new game with Start and drives it with the same text commands the host program
/// takes, keeping every reported line in output.
/// </summary>
public abstract class GameTest
{
    protected Commands game;
    protected readonly List<string> output = new List<string>();

    protected void Start(string scene, bool phone = false, SystemLanguage language = SystemLanguage.Japanese)
    {
        // A fresh temp folder on each Start (a Guid without hyphens), so the saves and settings of
        // one test never reach another.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.platform = phone ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Application.systemLanguage = language;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        game = new Commands(scene);
        output.AddRange(game.Report());
    }

    /// <summary>開始プログラムと同じコマンドを順に打つ</summary>
    protected List<string> Run(params string[] lines)
    {
        // One command may report several lines; all of them are added to output and also returned,
        // so asserts can look at a single command.
        List<string> said = lines.SelectMany(game.Run).ToList();
        output.AddRange(said);
        return said;
    }

    protected static GameObject Find(string name) => Commands.Find(name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Get<Text>(name).text;
    protected static int Flag(string name) => FlagManager.Instance.flags[name];
    /// <summary>
    /// Matches any line that contains the text anywhere, from Start on.
    /// </summary>
    protected bool Logged(string line) => output.Any(o => o.Contains(line));
}
