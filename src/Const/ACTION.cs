/*
 * Lists the game's action kinds as one enum, grouped by blank lines, with each member numbered by
 * its position.
 */
using UnityEngine;

namespace Const
{
    /// <summary>
    /// Internal by default; with no explicit values, members count up from 0 in declaration order,
    /// so eCUT_TAPE is 0 and eRANK_COUNTRIES is 28, and inserting or reordering a member renumbers
    /// every later one.
    /// </summary>
    enum ACTION
    {
        eCUT_TAPE,
        eADD_RESOURCE, 
        eADD_CASH,
        eLEVEL_UP_RUINS, 
        eLEVEL_UP_FLOOR,        
        eREWARD_FLOOR_BATTLE, 
        eSUMMON_MONSTER,        
        
        eUNIT_TRAIN_ADD, 
        eUNIT_TRAIN_SUB,
        eUNIT_TO_FLOOR, 
        eGET_NEED_CASH_COUNT, 
        eUSE_CASH_TO_TRAIN,
        eUSE_CASH_TO_BUILD,
        eUSE_CASH_TO_RECOVER,
        
        eCOLLECT_RESOURCE,
        eUPGRADE_ITEM, 

        eUSE_CASH_TO_ITEM_UPGRADE, 
        eUSE_CASH_TO_COLLECT_RES,
		eUSE_CASH_TO_SUMMON_BOSS,
        eREWARD_ACHIVEMENT,
        eGET_HERO_POSITON,
        eTOUCH_DAMAGE,
        eBUY_EQUIP_ITEM,
        
        eEXPEDITION_START,
        eEXPEDITION_REWARD,
        eEXPEDITION_INIT,
        
        eRANK_WORLD_USERS,
        eRANK_COUNTRY_USERS,
        eRANK_COUNTRIES,
    };    
}
