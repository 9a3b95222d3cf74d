/*
 * Names the prefab and the item component that the list base uses for each sign reward.
 */
using System;

public sealed class SignRewardScrollList : ListBase<SignReward>
{
    protected override string PrefabName { get { return "ui_item_signReward"; } }
    protected override Type ItemType { get { return typeof(SignRewardProp); } }
}
