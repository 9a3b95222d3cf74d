/*
 * Records each attack in a battle and packs the list into a compact byte stream for a check on the
 * server. Validation is the scene singleton: Init resets the shared ValidationData and stamps the
 * start time, and AddAttack then appends one item per hit, holding its absolute time since that
 * start. ValidationData.ToPB first runs ScanHasSameAttackID, which turns absolute times into
 * per-unit gaps and flags further hits of one attack. Only then does it have each item append its
 * bytes. The order matters because ToBytes reads the HasPre flag and the gap that the scan writes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One attack record; FromLastTime holds the absolute time since battle start until
/// ValidationData's scan replaces it with a gap.
/// </summary>
public sealed class ValidationItem
{
	private Soldier.CampType campType;
	private AttackType atkType;
	private bool hasPre;
	private int attackID;
	private float fromLastTime;
	
	private int redID;
	private int blackID;
	
	public ValidationItem ()
	{
	}
	
	public Soldier.CampType CampType
	{
		get
		{
			return this.campType;
		}
		set
		{
			this.campType = value;
		}
	}
	
	public AttackType AtkType
	{
		get
		{
			return this.atkType;
		}
		set
		{
			this.atkType = value;
		}
	}
	
	public int AttackID
	{
		get
		{
			return this.attackID;
		}
		set
		{
			this.attackID = value;
		}
	}
	
	public bool HasPre
	{
		get
		{
			return this.hasPre;
		}
		set
		{
			this.hasPre = value;
		}
	}

    // 神兽最大255秒，士兵最长25秒
	public float FromLastTime
	{
		get
		{
			return this.fromLastTime;
		}
        // ToBytes caps the Skill byte at 255; zero or
        // negative gaps are stored as 0.
        set
        {
            if (value <= 0f)
            {
                this.fromLastTime = 0f;
            }
            else
            {
                this.fromLastTime = value;
            }
        }
	}

	public int RedID
	{
		get
		{
			return this.redID;
		}
		set
		{
			this.redID = value;
		}
	}
	
	public int BlackID
	{
		get
		{
			return this.blackID;
		}
		set
		{
			this.blackID = value;
		}
	}
	
	/// <summary>
	/// Appends two or three bytes. The first packs CampType into bit 7, AtkType from bit 5, the
	/// 0x10 flag for HasPre and the low four bits of RedID. A time byte follows only when HasPre is
	/// false, and the last byte is BlackID.
	/// </summary>
	public void ToBytes(List<byte> bytes)
    {
        byte bit7 = 0, bit0 = 0;
        if (this.hasPre)
        {
            bit7 = 16;
        }
        bit0 = (byte)(((int)this.campType << 7) | ((int)this.atkType << 5) | (this.redID & 0x0f));
        bytes.Add((byte)(bit7 | bit0));
        if (!this.hasPre)
        {
            if (this.atkType == AttackType.Skill)
            {
                // Skill gaps are stored in whole seconds and capped at 255.
                int timeStamps = Mathf.RoundToInt(this.fromLastTime);
                if (timeStamps > 255)
                {
                    timeStamps = 255;
                }
                bytes.Add((byte)timeStamps);
            }
            else
            {
                // Non-skill gaps are stored in tenths of a second: a 2.54 s gap gives
                // RoundToInt(25.4) = 25, and any gap above 25.5 s is capped to 255.
                int timeStampl = Mathf.RoundToInt(this.fromLastTime * 10f);
                if (timeStampl > 255)
                {
                    timeStampl = 255;
                }
                bytes.Add((byte)timeStampl);
            }
        }

        // The cast keeps only the low eight bits, so IDs above 255 wrap.
        bytes.Add((byte)this.blackID);
	}

    public override string ToString()
    {
        System.Text.StringBuilder t_sb = new System.Text.StringBuilder();
        this.ToString(t_sb);
        return t_sb.ToString();
    }

    /// <summary>
    /// Writes comma-separated fields and leaves out the time for HasPre items, matching the byte
    /// layout of ToBytes.
    /// </summary>
    public void ToString(System.Text.StringBuilder builder)
    {
        builder.Append(this.campType);
        builder.Append(',');
        builder.Append(this.atkType);
        builder.Append(',');
        builder.Append(this.hasPre);
        if (!this.hasPre)
        {
            builder.Append(',');
            builder.Append(this.fromLastTime);
        }
        builder.Append(',');
        builder.Append(this.redID);
        builder.Append(',');
        builder.Append(this.blackID);
    }
}

/// <summary>
/// Holds the battle identifiers, the ordered attack list and the per-unit bookkeeping that
/// ScanHasSameAttackID reads and updates.
/// </summary>
public sealed class ValidationData
{
	private float startTime;
	private string battledID;
    private string passID;
    private string difficulty;
    private List<ValidationItem> validations;
	
	/// <summary>
	/// Keyed by CampType * 1000 plus the acting unit's ID: attacks holds the last attack ID seen
	/// per unit, attackTime and skillTime hold the time of its last attack or skill, and enemies
	/// holds the enemy IDs already registered.
	/// </summary>
	private Dictionary<int, int> attacks;
	private Dictionary<int, float> attackTime;
	private Dictionary<int, float> skillTime;
	private Dictionary<int, bool> enemies;
	
	public ValidationData ()
	{
		this.validations = new List<ValidationItem>();
		this.attacks = new Dictionary<int, int>();
		this.attackTime = new Dictionary<int, float>();
		this.skillTime = new Dictionary<int, float>();
		this.enemies = new Dictionary<int, bool>();
	}
	
	public float StartTime
	{
		get
		{
			return this.startTime;
		}
		set
		{
			this.startTime = value;
		}
	}

    public string BattledID
    {
        get
        {
            return this.battledID;
        }
        set
        {
            this.battledID = value;
        }
    }

    public string PassID
    {
        get
        {
            return this.passID;
        }
        set
        {
            this.passID = value;
        }
    }

    public string Difficulty
    {
        get
        {
            return this.difficulty;
        }
        set
        {
            this.difficulty = value;
        }
    }

    /// <summary>
    /// Returns a new array on each call, so changes to the array don't reach the stored list; the
    /// items themselves are shared.
    /// </summary>
    public ValidationItem[] Validations
    {
        get
        {
            return this.validations.ToArray();
        }
    }
	
	public void AddValidationItem(ValidationItem item)
	{
		this.validations.Add(item);
	}
	
	/// <summary>
	/// Registers an enemy the first time it appears and seeds both time tables under key enemyID +
	/// 1000 with its appearance time. A later first attack stored under that key then gets a gap
	/// measured from that moment instead of from battle start. Repeated IDs are ignored.
	/// </summary>
	public void AddEnemy(int enemyID)
	{
		if (!this.enemies.ContainsKey(enemyID))
		{
			this.enemies.Add(enemyID, true);
			enemyID += 1000;
			float liveTime = (Time.time - this.startTime);
			this.attackTime.Add(enemyID, liveTime);
			this.skillTime.Add(enemyID, liveTime);
		}
	}

    /// <summary>
    /// Empties the list and all tables; Validation.Init calls this before each battle, so scan
    /// state from one battle does not carry into the next.
    /// </summary>
    public void Clear()
    {
        this.validations.Clear();
        this.attacks.Clear();
        this.attackTime.Clear();
        this.skillTime.Clear();
        this.enemies.Clear();
    }
	
	/// <summary>
	/// Walks the items in insertion order. When a unit's recorded attack ID equals the item's
	/// AttackID, the item is a further hit of the same attack: HasPre is set and its gap is zeroed.
	/// Otherwise the new ID is recorded, and the item's absolute time becomes the gap to that
	/// unit's previous attack of the same kind. Example: a red unit attacks with ID 4 at 3.0 s and
	/// with ID 7 at 5.5 s; the second item's FromLastTime becomes 2.5 and the table keeps 5.5. A
	/// unit's first item keeps its absolute time.
	/// </summary>
	private void ScanHasSameAttackID()
	{
		int index = 0;
		
		int count = this.validations.Count;
		ValidationItem item = null;
		int id = 0;
		
		while (index < count)
		{
			item = this.validations[index];
			
			// Red items are keyed by RedID and all others by BlackID, so the key names the unit on
			// the acting side.
			id = item.CampType == Soldier.CampType.Red ? item.RedID : item.BlackID;
			id = (int)item.CampType * 1000 + id;
			
			if (this.attacks.ContainsKey(id) && this.attacks[id] == item.AttackID)
			{
				item.HasPre = true;
				item.FromLastTime = 0;
			}
			else
			{
				if(this.attacks.ContainsKey(id))
				{
					this.attacks[id] = item.AttackID;
				}
				else
				{
					this.attacks.Add(id, item.AttackID);
				}
				
				item.HasPre = false;
				// Before the scan, FromLastTime still holds the absolute time written by
				// Validation.AddAttack.
				float liveTime = item.FromLastTime;

                if (item.AtkType == AttackType.Attack)
				{
					if (this.attackTime.ContainsKey(id))
					{
						item.FromLastTime = liveTime - this.attackTime[id];
						this.attackTime[id] = liveTime;
					}
					else
					{
						this.attackTime.Add(id, liveTime);
					}
				}
				else
				{
					// Every type other than Attack, Skill included, shares the skillTime table.
					if (this.skillTime.ContainsKey(id))
					{
						item.FromLastTime = liveTime - this.skillTime[id];
						this.skillTime[id] = liveTime;
					}
					else
					{
						this.skillTime.Add(id, liveTime);
					}
				}
			}
			
			index++;
		}
	}

    /// <summary>
    /// The scan has to run first: it rewrites HasPre and FromLastTime on the stored items, and
    /// ToBytes then encodes those values.
    /// </summary>
    public ValidationPB ToPB()
    {
        this.ScanHasSameAttackID();
        List<byte> t_list = new List<byte>();
        for (int i = 0; i < this.validations.Count; i++)
        {
            this.validations[i].ToBytes(t_list);
        }
        ValidationPB pb = new ValidationPB();
        pb.battledID = this.battledID;
        pb.passID = this.passID;
        pb.difficulty = this.difficulty;
        pb.bytes = t_list.ToArray();
        return pb;
    }

    public override string ToString()
    {
        System.Text.StringBuilder t_sb = new System.Text.StringBuilder();
        this.ToString(t_sb);
        return t_sb.ToString();
    }

    public void ToString(System.Text.StringBuilder builder)
    {
        int count = this.validations.Count;
        for (int i = 0; i < count; i++)
        {
            this.validations[i].ToString(builder);
            if (i < count - 1)
            {
                builder.Append('\n');
            }
        }
    }
}

/// <summary>
/// Scene-wide singleton that owns one ValidationData and refills it for each battle.
/// </summary>
public sealed class Validation : SingletonBehaviour<Validation> 
{
    private ValidationData data = new ValidationData();

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Must run before AddAttack, because AddAttack measures every time from StartTime.
    /// </summary>
    public void Init(string battleID, string passID, string difficulty)
    {
        data.Clear();
        data.StartTime = Time.time;
        data.BattledID = battleID;
        data.PassID = passID;
        data.Difficulty = difficulty;
    }
    
    /// <summary>
    /// Passes blackID to AddEnemy before storing the item, so the enemy's appearance time is seeded
    /// before any scan. Calls that share atkID are treated as hits of one attack.
    /// </summary>
    public void AddAttack(Soldier.CampType campType, AttackType atkType, int atkID, int redID, int blackID)
    {
        data.AddEnemy(blackID);
		ValidationItem item = new ValidationItem ();
		item.CampType = campType;
		item.AtkType = atkType;
		item.FromLastTime = (Time.time - data.StartTime);
		item.AttackID = atkID;
		item.RedID = redID;
		item.BlackID = blackID;
		data.AddValidationItem(item);
    }

    /// <summary>
    /// Test driver. Over 20 rounds it picks a random camp and attack type and adds either 1 to 10
    /// hits from one red unit or 1 to 4 hits on one black unit, all sharing the round's atkId. It
    /// then logs the text form and sends the packed data with the "validation" request.
    /// </summary>
    IEnumerator AddData()
    {
        Init("1", "3", "1");
        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.3f));
            Soldier.CampType campType = (Soldier.CampType)UnityEngine.Random.Range(0, 2);
            AttackType atkType = (AttackType)UnityEngine.Random.Range(0, 2);
            int atkId = i;

            int atkCount = 0;
            if (campType == Soldier.CampType.Red)
            {
                int redId = UnityEngine.Random.Range(0, 4);
                atkCount = UnityEngine.Random.Range(1, 11);
                for (int j = 0; j < atkCount; j++)
                {
                    int blackId = UnityEngine.Random.Range(0, 20);
                    // Waiting one frame before each hit gives every hit a later Time.time than the
                    // hit before it.
                    yield return null;
                    this.AddAttack(campType, atkType, atkId, redId, blackId);
                }
            }
            else
            {
                int blackId = UnityEngine.Random.Range(0, 20);
                atkCount = UnityEngine.Random.Range(1, 5);
                for (int j = 0; j < atkCount; j++)
                {
                    int redId = UnityEngine.Random.Range(0, 4);
                    yield return null;
                    this.AddAttack(campType, atkType, atkId, redId, blackId);
                }
            }
        }
        ValidationPB pb = this.data.ToPB();
        Debug.Log(this.data.ToString());
        SingletonBehaviour<HttpBehaviour>.instance.Request<ValidationPB, ServerAccept>
            ("validation", pb, (error, resp) => { }, true, true, true, true, false, false);
    }

    public void Test()
    {
        StartCoroutine(AddData());
    }
}
