using UnityEngine;

public class ObjectName 
{
	/// <summary>
	/// Members take implicit values from 0 in declaration order. Inserting or reordering members
	/// renumbers every member after them, in each enum here.
	/// </summary>
	public enum Tag
	{
		Benefit,
		Obstacles,
		Negatives, //负面道具
		SpecialTerrain, //特殊地形
		Player,
		Portal, //传送门
		Others,
	}

	public enum Benefit 			//收益
	{
		Coin,			//金币
		GoldCoin,		//黄金
		SilverCoin,		//白银
		CopperCoin,		//青铜
		FlyGoldCoin,	//飞行黄金
		FlyCopperCoin,	//飞行青铜
		FlySilverCoin,	//飞行白银
		FlyMagicBook,  //飞行魔法书
		Amethyste,	//紫水晶
		SkillPoint,	//技能点
		Potion,			//回血药剂
		Star,			//星星
		Speed,			//跳跃
		Ruby,			//刷新剂
		Gem,			//宝石
		Foot1,			//布鞋
		Foot2,			//皮鞋
		Emerald,		//翡翠
		Fly,			//后跟翅膀
		Wing,			//天使翅膀
		Pet,			//跟随宠物
		HP_Square,		//体力增加
		ImmuneBall,		//免疫球
		SpiritBall,		//精神球
		ZoomIn,			//镜头缩放
	}

	public enum Negatives		//负影响
	{
		ReduceHP,		//减血
		SlowDown,		//停顿
		Stun2,			//眩晕
		Rhinoceros,		//犀牛
		Monster,		//怪物
		Bullet,			//辐射弹
		Transparent,	//透明
	}

	public enum SpecialTerrain	//特殊地形
	{
		Elasticity,		//滑板
		Up,				//上升
		Fountain,		//喷泉
		Mushroom,		//蘑菇
		Seal,			//封印
		Fire,			//烈焰
		Weak,			//虚弱
		PowerGrid,		//电网
		Broken,			//空洞
		Forward,		//移速增加
		Crystal,		//跨度变长, 跳跃可以直接多次跳过. 为了和冰洞区分开才取名水晶
		Speed,			//时间快进条底部
		Down,			//下落
		Sink,			//淤泥
		Desert,			//沙漠
	}
	
	/// <summary>
	/// Character members are lowercase identifiers, unlike the other enums, and are kept exactly as
	/// spelled.
	/// </summary>
	public enum Character
	{
		meinan,
		mihua,
		mihuazhu,
		liminkao,
		tianruhua,
		tianruyu,
		tianrutian,
		skygirl_blue,
		skygirl_yellow,
		skygirl_pink,
		alice,
		maid,
		nezha,
		zombie,
		rabbit,
	}

	
}
