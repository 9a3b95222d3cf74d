/*
 * Row for one packet log entry: Awake takes two labels by container index, and DoBindValue writes
 * the entry's nickname and gold amount.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class legionpacketlogItem : ListItemBase<LegionPacketLog>
{
	private UILabel nickName;
    private UILabel count;
    
	void Awake()
	{
       List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        nickName = labels[0];
        count = labels[1];
	}
	
	protected override void DoBindValue(LegionPacketLog val)
	{
		nickName.text = val.nickName;
        count.text = val.gold.ToString();
		
	}

   
}
