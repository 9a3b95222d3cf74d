/// <summary>
/// Maps a box slot and its status to an icon name in the "boxreward" table, using the slot index as
/// the row key. Status 0 reads cannotreceive, 1 reads canreceive, and any other value reads
/// received.
/// </summary>
public sealed class BoxRewardTbl
{
	public const string tblName = "boxreward";
	
	public const string cannotreceive = "cannotreceive";
	public const string canreceive = "canreceive";
	public const string received = "received";
	
	/// <summary>
	/// 根据宝箱状态和宝箱位置，读取表得到对应的宝箱图标名称
	/// </summary>
	/// <param name='index'>
	/// 宝箱位置索引
	/// </param>
	/// <param name='status'>
	/// 宝箱的状态： 0：不可领取 1：可领取且未领取 2：已领取
	/// </param>
	public static string getCanNotReceiveIcon(int index, int status) {
		if(status==0){
			return ResTableFullNameWrapper.GetItem (tblName, index.ToString (), cannotreceive);
		}else if(status==1){
			return ResTableFullNameWrapper.GetItem (tblName, index.ToString (), canreceive);
		}else{
			return ResTableFullNameWrapper.GetItem (tblName, index.ToString (), received);
		}
	}
	
}
