using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Smoke : Play
{
    readonly ITestOutputHelper o;
    public Smoke(ITestOutputHelper o) { this.o = o; }

    [Theory, InlineData("LevelEntry(Clone)"), InlineData("LevelEntry(Clone)#2")]
    public void RaceTime(string X)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        Boot(serve: true);
        o.WriteLine("menu at " + Time.realtimeSinceStartup + " wall " + sw.ElapsedMilliseconds);
        if (X.EndsWith("2")) Save.SaveResult("Level_1", 30); Click("LevelSelectBtn"); Until(() => Find("LevelEntry(Clone)") != null); Wait(1); Click(X);
        Until(() => Shown("Go!"), 30);
        o.WriteLine("race at " + Time.realtimeSinceStartup + " " + string.Join("|", Texts()));
        Sail();
        o.WriteLine("done at " + Time.realtimeSinceStartup + " wall " + sw.ElapsedMilliseconds + " " + string.Join("|", Texts()));
        Wait(6);
        o.WriteLine(string.Join("|", Texts()));
        o.WriteLine(string.Join("\n", Logs.Where(l => !l.StartsWith("Log"))));
    }
}
