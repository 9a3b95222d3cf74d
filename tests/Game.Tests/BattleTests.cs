using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
        // Logs its argument, then yields twice, so it keeps running for two more frames.
        IEnumerator Short(int channel, object[] args)
        {
            log.Add("short " + args[0]);
            yield return null;
            yield return null;
        }
        // Never finishes. Each frame it logs every signal and first argument that states.A hands
        // out for its channel, then yields.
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

        // Right after these two calls only "short a" is logged. "poll" appears only after three
        // frames, once Short's two yields are spent.
        states.B(1, "a");
        states.B(2, "b");
        Assert.Equal(new[] { "short a" }, log);
        for (int i = 0; i < 3; i++) EngineLoop.RunFrame();
        Assert.Equal(new[] { "short a", "poll" }, log);

        // While Poll runs, this call appears as "signal 1 c" after a single frame.
        states.B(1, "c");
        EngineLoop.RunFrame();
        Assert.Equal("signal 1 c", log[2]);

        // The expected log ends with "die" and then "short d", with no "signal 1 d". So after the
        // call on channel 6, channel 1's value reaches a fresh Short rather than Poll.
        states.B(6);
        states.B(1, "d");
        for (int i = 0; i < 3; i++) EngineLoop.RunFrame();
        Assert.Equal(new[] { "short a", "poll", "signal 1 c", "die", "short d" }, log);
    }

    [Fact]
    public void PveLevelEndsWithTheStrongerSideWinning()
    {
        EngineLoop.Reset();
        var main = new GameObject("Main").AddComponent<InitManager>();
        EngineLoop.RunFrame();
        main.afterUpdate(false, false);
        for (int i = 0; i < 10; i++) EngineLoop.RunFrame();
        // Units differ only in name and hp; every other stat is the same for all of them.
        WarriorData Unit(string name, long hp)
        {
            var w = new WarriorData();
            w.warriorName = name;
            w.fightData.hp = hp;
            w.fightData.reqHit = 100;
            w.fightData.reqNoCrit = 850;
            w.ayl = 0.5f;
            w.ayn = 3f;
            w.ayo = 30f;
            w.ayp = 1.5f;
            return w;
        }
        var info = new LevelInfo();
        info.mode = (int)LevelBehaviour.Mode.PVE;
        info.randomSeed = 7;
        info.map.roadLength = 10;
        // Two 5000 hp units face two of 300 hp each, 600 hp in all, which is the figure the final
        // damage check relies on.
        info.playerWarrior.Add(Unit("guanyu", 5000));
        info.playerWarrior.Add(Unit("guanyu", 5000));
        info.enemyWarrior.Add(Unit("wujiang_sunjian", 300));
        info.enemyWarrior.Add(Unit("wujiang_sunjian", 300));

        var assets = new List<string>();
        // Every model's assets are gathered and cached before the level starts, waiting at most
        // 100 frames for the callback to set cached.
        foreach (var w in info.playerWarrior.Concat(info.enemyWarrior)) ModelWrapper.PrepareResOfModel(w.warriorName, assets, false);
        bool cached = false;
        ObjectCache.instance.CacheAssets(false, "battle", null, () => cached = true, assets.ToArray());
        for (int i = 0; i < 100 && !cached; i++) EngineLoop.RunFrame();

        BattleEndInfo end = null;
        MsgCenterT<int>.instance.Subscribe((int)MessageType.EVENT_BATTLE_END, o => end = (BattleEndInfo)o);
        var level = LevelBehaviour.instance;
        level.StartSeqLevel(info, true);
        level.DoStartBattle();
        // The loop stops after at most 3600 frames; if the fight runs longer, end stays null and
        // the first assertion fails.
        for (int i = 0; i < 30 * 120 && end == null; i++) EngineLoop.RunFrame();

        Assert.NotNull(end);
        Assert.True(end.isWin);
        Assert.Equal(2, end.alivePlayerCnt);
        Assert.All(end.enemyInfo, e => Assert.False(e.alive));
        // At least one unit that level.C returns for that camp must be below its 5000 starting
        // health, so the enemies dealt some damage.
        Assert.Contains(level.C(Soldier.CampType.A), s => s.Health < 5000);
        // Killing both enemies removes 300 + 300 = 600 hp, so the players' totalDam must add up to
        // at least that.
        Assert.True(end.playerInfo.Sum(p => p.totalDam) >= 600);
    }

    // The recruit pool's generals (Liu Bei's sword, Guan Yu's and Sun Jian's blade, Zhang Fei's spear, Sun Shangxiang's
    // bow) meet in a tower floor's fight: whatever the engine's random draws, one side falls and the fight ends.
    [Fact]
    public void FightsOfTheRecruitedGeneralsEndWhateverTheRandomDraws()
    {
        EngineLoop.Reset();
        var main = new GameObject("Main").AddComponent<InitManager>();
        EngineLoop.RunFrame();
        main.afterUpdate(false, false);
        for (int i = 0; i < 10; i++) EngineLoop.RunFrame();
        WarriorData General(string name, long hp)
        {
            var w = new WarriorData { warriorName = name, isWujiang = true, ayl = 0.5f, ayn = 3f, ayo = 30f, ayp = 1.5f };
            w.fightData.hp = hp;
            w.fightData.reqHit = 100;
            w.fightData.reqNoCrit = 850;
            return w;
        }
        BattleEndInfo end = null;
        MsgCenterT<int>.instance.Subscribe((int)MessageType.EVENT_BATTLE_END, o => end = (BattleEndInfo)o);
        // Any BATTLE_RELOADLVLSWITCH message is answered at once by calling the Action at index 1
        // of its object array.
        MsgCenterT<int>.instance.Subscribe((int)MessageType.BATTLE_RELOADLVLSWITCH, o => ((System.Action)((object[])o)[1])());

        // For seeds 0 to 4, each seed sets both the level's randomSeed and Random.seed, so the
        // level's draws and the engine's draws change together.
        for (int seed = 0; seed < 5; seed++)
        {
            var info = new LevelInfo { mode = (int)LevelBehaviour.Mode.PVP_TONGTIAN, randomSeed = seed };
            info.map.roadLength = 10;
            info.playerWarrior.Add(General("wujiang_liubei", 1500));
            info.playerWarrior.Add(General("wujiang_guanyu", 1500));
            foreach (var name in new[] { "wujiang_zhangfei", "wujiang_sunjian", "wujiang_sunshangxiang" })
                info.enemyWarrior.Add(General(name, 300));
            // Cleared before each fight so the previous fight's result cannot end this loop, which
            // is capped at 1800 frames.
            end = null;
            Random.seed = seed;
            LevelBehaviour.instance.StartSeqLevel(info, true);
            for (int i = 0; i < 30 * 60 && end == null; i++) EngineLoop.RunFrame();

            Assert.True(end != null, "the fight of seed " + seed + " did not end");
        }
        // Checked after all five fights: no exception may have been counted by the loop.
        Assert.Equal(0, EngineLoop.exceptionCount);
    }
}
