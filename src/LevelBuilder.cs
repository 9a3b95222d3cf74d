/*
 * Describes a level for protobuf serialization: a LevelInfo holds a MapInfo, player and enemy
 * WarriorData lists and FlockData troops, and PBLevelInfo wraps one LevelInfo with a candidate
 * pool. FlockData keeps its soldiers as a packed int list in which a value above 10000 opens a
 * repeated block closed by 10000. GetReadWarrior expands those blocks, ForEachReadWarrior walks
 * the expanded list as header-plus-members groups, and GetNum counts through that walk.
 * WarriorDataDict builds name lookups over loaded WarriorData. The remaining classes carry
 * end-of-battle results and a value-equality scene key.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;
using Pathfinding.Serialization.JsonFx;
using LocalUtils;
using System;

/// <summary>
/// The ProtoMember numbers are each field's identity in serialized data, so renumbering one stops
/// maps saved earlier from reading back into the same member.
/// </summary>
[ProtoContract]
public sealed class MapInfo
{
    public const int TIME_DAY = 0;
    public const int TIME_NIGHT = 1;
    [ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoMember(2, IsRequired = true)]
    public int roadWidth;
    [ProtoMember(3, IsRequired = true)]
    public int roadLength;
    [ProtoMember(4, IsRequired = true)]
    public float originYOffset;
    [ProtoMember(5, IsRequired = true)]
    public string camTheme;

    public MapInfo()
    {
    }
}
/// <summary>
/// The basic data of the whole troop.
/// </summary>
[ProtoContract]
public sealed class FlockData
{
    /// <summary>
    /// EMPTY_HEXFORMATION1 closes a repeated block, and a value above it opens one with its count
    /// in the remainder, so 10003 repeats its block 3 times; SpecialWarrior is the modulus that
    /// cuts a header to its last two digits, and HEX_DIVISOR equals the 10 written out in
    /// HexTrySover.
    /// </summary>
    public const int EMPTY_HEXFORMATION1 = 10000;
    public const int SpecialWarrior = 100;
    public const int MIN_ROW = 2;
    public const int MAX_ROW = 3;
    public const int HEX_DIVISOR = 10;
    public const int FORMATION_NONE = 0;
    public const int FORMATION_HEX = 1;
    public const int FORMATION_LINEAR = 2;
    public const int FORMATION_CUSTOM = 3;

    //头文件
    [ProtoMember(1, IsRequired = true)]
    public float interval;
    [ProtoMember(2, IsRequired = true)]
    public float referenceMove;
    [ProtoMember(3, IsRequired = true)]
    public float runInterval;
    [ProtoMember(4, IsRequired = true)]
    public float referenceRunMove;

    //二进制对应位置表
    [ProtoMember(5, IsRequired = true)]
    public int reinforcementInterval;
    /// <summary>
    /// Packed stream of group headers and member entries, optionally wrapped in repeat blocks; when
    /// walked, only the non-negative members count as soldiers.
    /// </summary>
    [ProtoMember(6, IsRequired = true)]
    public List<int> warrior;
    [ProtoMember(7, IsRequired = true)]
    public int specId = 0;//特殊npc或者关卡ID


    //这个阵型和这个队伍的士兵n无关，唯一的例外情况是n没有搜索到，弃用
    [ProtoMember(8, IsRequired = true)]
    public int hexId = 8;
    [ProtoMember(9, IsRequired = true)]
    public int linearId = 6;

    [ProtoMember(10, IsRequired = true)]
    public float width;//宽度的设置不用参数，这个由武将num确定

    public FlockData()
    {
        warrior = new List<int>();
    }

    //去掉其中的hexIndex信息
    public  void DopeHexWarrior()
    {
        // Rewrites each entry strictly between 100 and 10000 as the negated remainder by 100,
        // because unary minus binds before %: 8356 becomes -56 and 200 becomes 0. Markers above
        // 10000, the 10000 terminator and values up to 100 are left unchanged.
        for (int i = warrior.Count - 1; i >= 0; i--)
        {
            if (SpecialWarrior  <  warrior[i] && warrior[i] < EMPTY_HEXFORMATION1)
            {
                warrior[i] = -warrior[i] % SpecialWarrior;
            }
        }
    }

    public static void HexTrySover(int id, out int tryi, out int n)
    {
        // Splits the negated id with truncating division: id -53 gives tryi 5 and n 3, while a
        // positive id such as 53 gives -5 and -3.
        tryi = -id / 10;
        n = -id % 10;
    }

    public List<int> GetReadWarrior()
    {
        // The capacity is only a starting size, and the list grows past it when blocks repeat more
        // often.
        List<int> ret = new List<int>(warrior.Count*2);//多个一倍的空间应该足够

        int i = 0;
        while(i<warrior.Count)
        {
            //检测到了hexID
            if(warrior[i] > EMPTY_HEXFORMATION1 )
            {
                // A marker that is the last element has no body, so the method logs and returns
                // what it has built so far.
                if (i + 1 > warrior.Count - 1)
                {
                    UnityEngine.Debug.LogError("wrong loop in flockData");
                    break;
                }
                int start = i + 1;
                int end = start;
                // If no 10000 terminator follows, end stops at Count and the block runs to the end
                // of the list.
                for(; end<warrior.Count; end++)
                {
                    //检测到了一个hexEnd
                    if (warrior[end] == EMPTY_HEXFORMATION1)
                        break;
                }
                //end是hex格式定义结束标志符，所以有效人数=end-start
                int reNum = warrior[i] % 10000;
                // Example: [10002, 5, 7, 10000, 9] gives reNum 2 and yields [5, 7, 5, 7, 9]; a
                // marker of 20000 gives reNum 0 and drops its block.
                for(int j = 0; j<reNum; j++)
                {
                    ret.AddRange(warrior.GetRange(start, end - start));
                }
                // Moving past end also skips the terminator, so it never reaches the result.
                i = end + 1; //重置i
            }
            else
            {
                // Anything not above 10000, including a stray 10000, is copied unchanged.
                ret.Add(warrior[i]);
                i++;
            }
        }

        return ret;
    }

    public void ForEachReadWarrior(Action<int> pfuc)
    {
        if (warrior.Count == 0)
            return;
        List<int> ret = GetReadWarrior();
        int i = 0;
        while(i<ret.Count)
        {
            int readNum = 0;
            // Turns the header into a non-positive indicator so that HexTrySover yields the member
            // count: header 53 gives -53 and n 3, 8356 gives -56 and n 6, and a header already
            // negated by DopeHexWarrior, such as -53, also gives 3. A header ending in 0 gives n 0
            // and consumes only itself.
            int indicator = (ret[i] >= 0 ? -(ret[i] % SpecialWarrior) : ret[i]);
            int tryi, n;
            HexTrySover(indicator, out tryi, out n);
            // The n entries after the header must exist, because a count larger than what remains
            // indexes past the end of ret and throws; negative members are skipped and never reach
            // pfuc.
            readNum = n;
            //遍历这次6边形
            for (int j = 0; j < readNum; j++)
            {
                //每次的warrior
                if (ret[i + 1 + j] >= 0)
                    pfuc(ret[i + 1 + j]);
            }
            // Jumps over the header and its members to the next header; for example, [3, 11, -1,
            // 12] calls pfuc with 11 and 12 and ends with i at 4.
            i = i + readNum + 1; //重置i
        }
    }

    public int GetNum
    {
        get
        {
            int num = 0;
            // Counts only the non-negative members that are visited, so [3, 11, -1, 12] gives 2
            // and an empty list gives 0; every read expands and walks the whole list again.
            ForEachReadWarrior((index) => num = num + 1);
            return num;
        }
    }

}

[ProtoContract]
public sealed class LevelInfo
{
    [ProtoMember(1, IsRequired = true)]
    public MapInfo map;
    [ProtoMember(2, IsRequired = true)]
    public List<WarriorData> playerWarrior;
    [ProtoMember(3, IsRequired = true)]
    public List<WarriorData> enemyWarrior;
    [ProtoMember(4, IsRequired = true)]
    public List<FlockData> playerFlockData;
    [ProtoMember(5, IsRequired = true)]
    public List<FlockData> enemyFlockData;
    [ProtoMember(6, IsRequired = true)]
    public int randomSeed;
    [ProtoMember(7, IsRequired = true)]
    public int mode;
    [ProtoMember(8, IsRequired = true)]
    public int specId;
    /// <summary>
    /// Has no ProtoMember tag, so it is not serialized, and the constructor leaves it null.
    /// </summary>
    public List<SkillData> oriSkill;

    /// <summary>
    /// Every serialized member starts non-null, so a fresh level can be filled in without null
    /// checks.
    /// </summary>
    public LevelInfo()
    {
        map = new MapInfo();
        playerWarrior = new List<WarriorData>();
        enemyWarrior = new List<WarriorData>();
        playerFlockData = new List<FlockData>();
        enemyFlockData = new List<FlockData>();
    }
}

[ProtoContract]
public sealed class PBLevelInfo
{
    //原始阵容
    [ProtoMember(1, IsRequired = true)]
    public LevelInfo firstLevelInfo;
    [ProtoMember(2, IsRequired = true)]
    public List<WarriorData> playerCandi; //武将后备池

    public PBLevelInfo()
    {
        firstLevelInfo = new LevelInfo();
        playerCandi = new List<WarriorData>();
    }

    public PBLevelInfo(LevelInfo info)
    {
        // Keeps the caller's instance itself, so later changes to info show through
        // firstLevelInfo.
        firstLevelInfo = info;
        playerCandi = new List<WarriorData>();
    }

}


[ProtoContract]
public sealed class WarriorDataDict
{

    [ProtoMember(1, IsRequired = true)]
    public List<WarriorData> allWarriorDatas;

    /// <summary>
    /// Not serialized, so it stays empty after loading until UpdateWarriorDict rebuilds it from
    /// allWarriorDatas.
    /// </summary>
    public Dictionary<string, int> warriorToIndex;

    public WarriorDataDict()
    {
        allWarriorDatas = new List<WarriorData>();
        warriorToIndex = new Dictionary<string, int>();
    }

    public void UpdateWarriorDict()
    {
        // Clearing first lets the method run repeatedly. Add throws on a duplicate or null
        // warriorName, so names must be unique, and each value is the entry's position in
        // allWarriorDatas.
        warriorToIndex.Clear();
        for(int i = 0; i<allWarriorDatas.Count; i++)
        {
            warriorToIndex.Add(allWarriorDatas[i].warriorName, i);
        }
    }

    public static Dictionary<string, WarriorData> GetWarriorDict()
    {
        WarriorDataDict d = GlobalDelegate.loadWarriorDataDict("allWarrior", true);
        Dictionary<string, WarriorData> dic = new Dictionary<string, WarriorData>();
        
        // A failed load yields an empty dictionary rather than null; the values are the loaded
        // WarriorData objects themselves, and a duplicate name makes Add throw.
        if (d != null)
        {
            for (int i = 0; i < d.allWarriorDatas.Count; i++)
            {
                dic.Add(d.allWarriorDatas[i].warriorName, d.allWarriorDatas[i]);
            }
        }

        return dic;
    }
}

public sealed class EnemyInfoOnBattleEnd
{
    public string name;
    public long bloodLoss;
    public int bloodLossThisRound;
    public int flockId;
    public int rowId;
    public int colId;
    public float lq;
    public float totalDam;
    public int star;
    public int breakLevel;
    public bool alive;
    public bool isWujiang;
}

public sealed class PlayerInfoOnBattleEnd
{
    public string name;
    public int bloodLoss;
    public int killCnt;
    public bool alive;
    public float lq;
    public float totalDam;
    public int star;
    public int breakLevel;
}

public sealed class BattleEndInfo
{
    public string url;
    public bool isWin;
    /// <summary>
    /// Typed as object, so readers must cast it to the type that was stored.
    /// </summary>
    public object info; //战斗结束时当格武将的基本信息
    public List<EnemyInfoOnBattleEnd> enemyInfo;
    public int nowEnemyFlockId;
    public List<PlayerInfoOnBattleEnd> playerInfo;
    public int alivePlayerCnt;
}

internal sealed class SceneIndex
{
    public string mapName;
    public int specId;

    public SceneIndex(string mapName, int specId)
    {
        this.mapName = mapName;
        this.specId = specId;
    }

    public override bool Equals(object obj)
    {
        SceneIndex other = obj as SceneIndex;
        if (other != null)
        {
            // Both fields must match exactly; a null argument or one that is not a SceneIndex is
            // never equal.
            return mapName == other.mapName && specId == other.specId;
        }
        return false;
    }

    public override int GetHashCode()
    {
        // Hashes the joined text, so equal keys always hash alike; distinct keys can still share a
        // hash, since ("a1", 2) and ("a", 12) both become "a12", and Equals tells them apart.
        return (mapName + specId).GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("[SceneIndex] : mapName {0} specId {1}", mapName, specId);
    }
}
