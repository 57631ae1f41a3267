/*
 * Serializable record of per-skill fragment decompose and exchange settings, with no behavior.
 */
using System;

[Serializable]
public class PELVELIASkillExchangeConfig
{
	public int id ;        //  技能id，碎片的也是技能id，不是碎片id
	public int decomposeable ;        //是否可以分解为碎片
	public int decomposecount ;        //分解获得碎片的数量
	public int exchangeable ;        // 是否可以用碎片兑换
	public int exchangecount ;        //兑换所需要的碎片的数量
}
