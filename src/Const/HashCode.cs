/*
 * Precomputes integer keys for prefab kinds by hashing fixed strings with string.GetHashCode at
 * class initialization, the same hashing IHashTable.Add applies to string names, so these codes
 * match entries added by name.
 */
using UnityEngine;
using Const;

namespace  Const
{
	public class HashCode
	{
		//Prefab HashCode
		public static int eHASH_WORKER = ("worker").GetHashCode();
		public static int eHASH_HERO = ("hero").GetHashCode();
		public static int eHASH_MONSTER = ("monster").GetHashCode();
		public static int eHASH_QUEST = ("quest").GetHashCode();
		public static int eHASH_TAPE = ("tape").GetHashCode();
		public static int eHASH_RUINS = ("ruins").GetHashCode();
		public static int eHASH_ITEM_BOX = ("item_box").GetHashCode();
		public static int eHASH_RES_BUNDLE = ("res_bundle").GetHashCode();
		public static int eHASH_TOUCH = ("touch").GetHashCode();
	}
}
