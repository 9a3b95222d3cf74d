//战将属性
public struct WuJiangAttribute
{
	//等级
	public int level;
	
	//经验
	public int exp;
	
	//战斗力
	public int fight;
	
	//生命
	public int life;
	
	//伤害
	public int hurt;
	
	//正常防御
	public int normalDefense;
	
	//法术防御
	public int magicDefense;
	
	//命中
	public int hit;
	
	//闪避
	public int dodge;
	
	//暴击
	public int crit;
}
