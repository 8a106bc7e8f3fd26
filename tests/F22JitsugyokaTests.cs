using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class F22JitsugyokaTests : Host
{
    readonly ITestOutputHelper o;
    public F22JitsugyokaTests(ITestOutputHelper o) { this.o = o; }

    static Hit Live(string name)
    {
        return Object.FindObjectsOfType<Hit>().FirstOrDefault(h => h.name.StartsWith(name));
    }

    [Fact]
    public void J15_F22GunMissileBombAndThreeStageDashThatCrashes()
    {
        Fighter[] f = Match("f22", "crab");
        Fighter jet = f[0], crab = f[1];
        o.WriteLine("jet " + jet.transform.position + " right " + jet.Right() + " crab " + crab.transform.position);
        Input.Press("d");
        Input.Press("u");
        RunUntil(() => jet.Rig().velocity.x > 1f, 1f);
        for (int i = 0; i < 120; i++)
        {
            Engine.Frame();
            if (i == 40) { Input.Release("d"); Input.Press("w"); }
            if (i == 65) { Input.Release("w"); Input.Press("s"); }
            o.WriteLine(i + " jet " + jet.transform.position + " v " + jet.Rig().velocity + " " + jet.currentState + " crab " + crab.transform.position + " " + crab.damage + " " + Live("Crash"));
        }
    }
}
