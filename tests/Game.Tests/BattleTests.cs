using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void StateCoroutinesRunOneAtATimeQueuedOrAtOnce()
    {
        EngineLoop.Reset();
        var log = new List<string>();
        var states = new GameObject("unit").AddComponent<CoroutineBehaviour>();
        IEnumerator Short(int channel, object[] args)
        {
            log.Add("short " + args[0]);
            yield return null;
            yield return null;
        }
        IEnumerator Poll(int channel, object[] args)
        {
            log.Add("poll");
            while (true)
            {
                int signal;
                object[] signalArgs;
                while (states.A(channel, out signal, out signalArgs))
                    log.Add("signal " + signal + " " + signalArgs[0]);
                yield return null;
            }
        }
        IEnumerator Die(int channel, object[] args)
        {
            log.Add("die");
            yield break;
        }
        states.A(1, Short, true);
        states.A(2, Poll, true);
        states.A(6, Die, false);

        states.B(1, "a");
        states.B(2, "b");
        Assert.Equal(new[] { "short a" }, log);
        for (int i = 0; i < 3; i++) EngineLoop.RunFrame();
        Assert.Equal(new[] { "short a", "poll" }, log);

        states.B(1, "c");
        EngineLoop.RunFrame();
        Assert.Equal("signal 1 c", log[2]);

        states.B(6);
        states.B(1, "d");
        for (int i = 0; i < 3; i++) EngineLoop.RunFrame();
        Assert.Equal(new[] { "short a", "poll", "signal 1 c", "die", "short d" }, log);
    }
}
