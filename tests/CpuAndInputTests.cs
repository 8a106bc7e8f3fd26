using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CpuAndInputTests : Host
{
    [Fact]
    public void J22_BasicCpuChasesStrikesAndRecoversBackforthPaces()
    {
        Fighter[] f = CpuMatch("basic", "musicboy", "musicboy", "crab");
        Fighter cpu = f[2];
        f[0].transform.position = new Vector3(-11f, 1f, 0f);
        float x = cpu.transform.position.x;
        RunUntil(() => f[0].damage > 0f, 5f);
        System.Console.WriteLine("x " + x + " -> " + cpu.transform.position.x + " dmg " + f[0].damage);

        RunUntil(() => cpu.Grounded() && cpu.lockoutTimer <= 0f && !cpu.UsingAbility(), 5f);
        cpu.transform.position = new Vector3(15f, 1f, 0f);
        cpu.Rig().velocity = Vector2.zero;
        float t = 0;
        for (; t < 6f && !(cpu.Grounded() && Mathf.Abs(cpu.transform.position.x) < 12f); t += Engine.frameLength)
        {
            Engine.Frame();
        }
        System.Console.WriteLine("recovered after " + t + " at " + cpu.transform.position + " " + cpu.currentState);
    }
}
