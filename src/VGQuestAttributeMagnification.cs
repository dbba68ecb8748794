using UnityEngine;

/// <summary>
/// Type-affinity lookups. The first index is the attacker's attribute and the second the
/// defender's. Both must be 0 to 4, or the array access throws.
/// </summary>
public static class VGQuestAttributeMagnification
{
	
	/// <summary>
	/// Multipliers AttributeCalc returns: weak gives 2. Both somewhat and none give 1.
	/// </summary>
	public const int goodMagnification = 2;
	public const int badMagnification = 1;

	public enum Affinity : int
	{
		weak = 3, 		//弱点
		none = 2,	    //なし
		somewhat = 1,   //やや有利
	}

	/// <summary>
	/// Cells hold Affinity codes, not multipliers. For example, [0,2] = 3 means attribute 0 hits
	/// attribute 2's weak point. 0 beats 2, 2 beats 1 and 1 beats 0; 3 and 4 are weak to each
	/// other.
	/// </summary>
	static int[,] attributeMagnification = new int[,] {	
		{ 2, 1, 3, 2, 2 },
		{ 3, 2, 1, 2, 2 },
		{ 1, 3, 2, 2, 2 },
		{ 2, 2, 2, 2, 3 },
		{ 2, 2, 2, 3, 2 }
	};

	#region 属性倍率を計算する
	/// <summary>
	/// 属性倍率を計算する
	/// </summary>
	/// <returns>The calc.</returns>
	/// <param name="attackType">攻撃側の属性</param>
	/// <param name="defenseType">防衛側の属性</param>
	public static int AttributeCalc(int attackType, int defenseType)
	{
		// The default of 1 also covers Affinity.none (2), e.g. AttributeCalc(0,2) = 2 while
		// AttributeCalc(0,1) = AttributeCalc(0,0) = 1.
		int result = 1;

		switch(attributeMagnification[attackType, defenseType]){
			case((int)Affinity.somewhat):
				result = VGQuestAttributeMagnification.badMagnification;
				break;
			case((int)Affinity.weak):
				result = VGQuestAttributeMagnification.goodMagnification;
				break;
		}
		return result;
	}
	/// <summary>
	/// Casts straight to int, so Def.Enum.Attribute values must match the table indices 0 to 4.
	/// </summary>
	public static int AttributeCalc(Def.Enum.Attribute attackType, Def.Enum.Attribute defenseType)
	{
		return AttributeCalc((int)attackType, (int)defenseType);
	}
	/// <summary>
	/// Is attack弱点?
	/// </summary>
	/// <param name="attackType"></param>
	/// <param name="defenseType"></param>
	/// <returns></returns>
	public static bool IsWeak(Def.Enum.Attribute attackType, Def.Enum.Attribute defenseType)
	{
		return attributeMagnification[(int)attackType, (int)defenseType] == (int)Affinity.weak;
	}
	public static bool IsWeak(int attackType, int defenseType)
	{
		return attributeMagnification[attackType, defenseType] == (int)Affinity.weak;
	}

	/// <summary>
	/// Gets the affinity.
	/// </summary>
	/// <returns>The affinity.</returns>
	/// <param name="attackType">Attack type.</param>
	/// <param name="defenseType">Defense type.</param>
	public static Affinity GetAffinity(Def.Enum.Attribute attackType, Def.Enum.Attribute defenseType)
	{
		return (Affinity)attributeMagnification[(int)attackType, (int)defenseType];
	}
	public static Affinity GetAffinity(int attackType, int defenseType)
	{
		return (Affinity)attributeMagnification[attackType, defenseType];
	}
	/// <summary>
	/// Magnification the specified attackType and defenseType.
	/// </summary>
	/// <param name="attackType">Attack type.</param>
	/// <param name="defenseType">Defense type.</param>
	public static int Magnification(int attackType, int defenseType)
	{
		// Returns the raw Affinity code, not the multiplier: Magnification(0,2) is 3, while
		// AttributeCalc(0,2) is 2.
		return attributeMagnification[attackType, defenseType];
	}
	#endregion
}
