/*
 * Declares enums that give fixed integer values to named positions in several tables and to a list
 * of value kinds, plus a static class of integer table id constants. The file holds only
 * declarations, so every value here is fixed at compile time and shared by any code that refers to
 * it.
 */
using UnityEngine;
using Const;

namespace Const
{
    /// <summary>
    /// Values run from 0 through 32 with no gaps, and each is written out explicitly, so giving a
    /// new member a number already used would make two names equal.
    /// </summary>
    internal enum eValueType
    {
        eSET_RES_COUNT = 0,
        eRUIN_LEVEL_UP_COST = 1,
        eADD_RUINS_PIECES = 2,
        eRUINS_INFO = 3,
        eFLOOR_INFO = 4,
        eOUT_RES_PER_HOUR = 5,
        eINVEN_ITEM_COUNTS = 6,
        eUSER_DATA = 7,
        eSTORED_RES = 8,
        eDEPTH = 9,
        eUNIT_TRAIN_INFO = 10,
        eUNIT_TRAIN_RES = 11,
        eUNIT_TRAIN_TARGET = 12,
        eUNIT_INFO = 13,
        eUNIT_CREATED = 14,
        eUNIT_AI = 15,
        eUNIT_SKILL = 16,
        eUNIT_MONSTER_DIE = 17,
        eITEM_INFO = 18,
        eITEM_UPGRADE_RES = 19,
        eITEM_CASH_PRICE = 20,
        eACHIVEMENT_DATA = 21,
        eVIP_DATA = 22,
        eNEED_CASH_TO_EXCHANGE = 23,
        eEXCHANGE_CASH_TO_ITEMS = 24,
        eRANK_SCORE = 25,
        eEXPEDITION_INFO = 26,
        eEXPEDITION_TARGET = 27,
        eEXPEDITION_NEED_RES = 28,
        eEXPEDITION_SUC_RATE = 29,
        eEXPEDITION_RESULT = 30,
        eEXPEDITION_SCORE = 31,
        eNET_DATA = 32,
    };

    internal enum tblSPEECH
    {
        eS_KEY = 0,
        eI_UNIT_TYPE = 1,
        eI_SHOW_TYPE = 2,
        eI_LEVEL_LIMIT = 3,
    };

    internal enum tblFLOOR
    {
        /// <summary>
        /// Numbering jumps from 0 to 2, so no member here has the value 1; tblUNIT, tblACHIEVEMENT,
        /// tblITEM and tblRUINS skip 1 the same way.
        /// </summary>
        eS_KEY = 0,
        eI_RUINS_NUM = 2,
        eS_BOSS_UNIT_ID = 3,
        eI_OUTPUT_RES_NUM = 4,
        eWALL_TYPE = 5,
        eI_LADDER_TYPE = 6,
        eI_LADDER_POS = 7,
        eI_LAMP_TYPE = 8,
        eI_LAMP_COLOR = 9,
        eI_LAMP_POS0 = 10,
        eI_LAMP_POS1 = 11,
        eI_LAMP_POS2 = 12,
    };

    internal enum tblCOUNTRY_CODE
    {
        eS_ID = 0,
        eS_NAME = 1,
        eI_CODE = 2,
        eI_POPULATION = 3,
    };

    // 근본 유닛 테이블
    public enum tblUNIT
    {
        eS_KEY = 0,
        eI_UNIT_TYPE = 2,
        eI_HP_RAW = 3,
        eI_ATTACK_RAW = 4,
        eI_DEX_RAW = 5,
        eS_MODEL_ID = 6,
        eI_TRAIN_TIME = 7,
        /// <summary>
        /// Training cost is three pairs, each with a NUM member followed by its VALUE member one
        /// higher: slot k has NUM at 8 + 2k and VALUE at 9 + 2k, so slot 2 is 12 and 13.
        /// </summary>
        eI_TRAIN_RES_NUM0 = 8,
        eI_TRAIN_RES_VALUE0 = 9,
        eI_TRAIN_RES_NUM1 = 10,
        eI_TRAIN_RES_VALUE1 = 11,
        eI_TRAIN_RES_NUM2 = 12,
        eI_TRAIN_RES_VALUE2 = 13,
    }

    internal enum tblACHIEVEMENT
    {
        eS_KEY = 0,
        /// <summary>
        /// Three tiers run in parallel groups: tier n (1 to 3) has NEED at 1 + n, GEM at 4 + n, EXP
        /// at 7 + n and GOOGLE_ID at 10 + n, so tier 2 is 3, 6, 9 and 12.
        /// </summary>
        eI_NEED_VALUE1 = 2,
        eI_NEED_VALUE2 = 3,
        eI_NEED_VALUE3 = 4,
        eI_REWARD_GEM1 = 5,
        eI_REWARD_GEM2 = 6,
        eI_REWARD_GEM3 = 7,
        eI_REWARD_EXP1 = 8,
        eI_REWARD_EXP2 = 9,
        eI_REWARD_EXP3 = 10,
        eS_GOOGLE_ID1 = 11,
        eS_GOOGLE_ID2 = 12,
        eS_GOOGLE_ID3 = 13,
    };

    public enum tblITEM
    {
        eS_KEY = 0, // key
        eS_UNIT_KEY = 2, // 유닛 참조키
        eI_EUIP_SLOT = 3, // 장착 슬롯
        eI_HP = 4, // hp
        eI_ATTACK = 5,  // 공격력
    };

    internal enum tblEXPEDITION
    {
        eS_ID   = 0,
        eI_LEVEL		= 1,
        eS_MONSTER_ID = 2,
        eI_TARGET = 3,
        eI_INC_HP	= 4,
        eI_INC_ATK	= 5,
        eI_INC_LUCK	= 6,
        eI_INC_RECOVERLY = 7,
        eI_INC_TOUCH_DAMAGE    = 8 
    };

    public enum tblRUINS
    {
        eS_KEY = 0,
        eI_INDEX = 2,
        eI_LIMIT_DEPTH = 3,
        eS_MODEL = 4,
        eI_BUILD_RES_NUM = 5,
        eI_BUILD_RES_NEED = 6,
        eS_TRAIN_TARGET = 7,
        eI_MAX_UPGRADE_STEP = 8,
        /// <summary>
        /// Upgrade cost follows the same pair layout as tblUNIT: slot k has NUM at 9 + 2k and VALUE
        /// at 10 + 2k, so slot 1 is 11 and 12.
        /// </summary>
        eI_UPGRADE_RES_NUM0 = 9,
        eI_UPGRADE_RES_VALUE0 = 10,
        eI_UPGRADE_RES_NUM1 = 11,
        eI_UPGRADE_RES_VALUE1 = 12,
        eI_UPGRADE_RES_NUM2 = 13,
        eI_UPGRADE_RES_VALUE2 = 14,
        eI_FLOOR_LVUP_COST = 15,
        eI_FLOOR_PROD_COIN = 16,
        eI_OUPUT_MATERIAL = 17,
        eS_GEN_MONSTER1    = 18
    };

    /// <summary>
    /// Table ids: the position of each table in AResManager's load list.
    /// </summary>
    public static class CConst
    {
        /// <summary>
        /// The seven ids run from 0 to 6 with no gap.
        /// </summary>
        public const int eTABLE_BUILDING = 0;
        public const int eTABLE_UNDERGROUND = 1;
        public const int eTABLE_UNIT = 2;
        public const int eTABLE_ITEM = 3;
        public const int eTABLE_ACHIEVEMENT = 4;
        public const int eTABLE_SPEECH = 5;
        public const int eTABLE_MAP = 6;
    }
}
