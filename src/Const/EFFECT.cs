using UnityEngine;

namespace Const
{
	/// <summary>
	/// Positions in AResManager's effect list (Prefabs/Effect and the text effects). The OBJ_ names
	/// are the entries CreateEffectObject treats on their own.
	/// </summary>
	public enum EFFECT
	{
		eMINE_SPARK			= 0,
		OBJ_ARROW			= 1,	// Mine_tapecut; 2 and 3 are the damage and exp texts
		eATK_MONSTER		= 4,	// 5 to 7: the player's attack effects by weapon type
		eLevelup			= 8,
		EF_REWARD_G			= 9,
		EF_REWARD_OIL		= 10,
		OBJ_REWARD			= 11,	// itemget
		eUpgradeSuc			= 12,
		eUpgradeFail		= 13,
		OBJ_FIRST_CHAPTER	= 14,	// userlevelup
		eHeroPlacement		= 15,
		eFire				= 16,
		OBJ_BOSS_FOOTPIECE	= 17,	// explosion 1
		eEarthquake			= 18,
		eLightning			= 19,
		OBJ_ANOINT			= 20,	// faint
		OBJ_TOUCH			= 21,
		OBJ_HERO_FINISH		= 22,	// levelup (full)
		OBJ_ELF				= 23,	// touch_effect
		OBJ_HERO_PLACEMENT	= eHeroPlacement,
	};
}
