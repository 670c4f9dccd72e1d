/*
 * Integer ids for MonsterHouse objects, extending Core.ID, all between 2001 and 2101 with gaps.
 * IOWM takes WASHING_MACHINE (2006) from here, while the Airport2 objects use their own ids in the
 * 3000s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PretendPlay.MonsterHouse
{
	public class MonsterHouse_ID : Core.ID
	{
		public const int 
		EMPTY = 2001,
		FOOD = 2002,
		PLATE = 2003,
		HOLDING_ROD = 2004,
		TOWEL = 2005,
		WASHING_MACHINE = 2006,
		SIMPLE_CHAIR = 2007,
		GRAMOPHONE = 2008,
		CLOTHS_HOLDER = 2009,
		TISSUE_PAPER = 2010,
		MYSTERY_BOX = 2011,
		MYSTERY_KEY = 2012,
        SOAP = 2014,
        GIFT=2015,
        MUSIC_INSTRUMENT=2016,
        GRAMOPHONE_CD = 2018,
        CD_HOLDER=2019,
        GIFT_BOX = 2020,
        OBJECT_SPAWNER=2051,
        COOKING_POT=2052,
        BIG_JAR=2053,
        LADLE=2054,
        LADLE_STAND=2055,
        SPATULA=2056,
        ICECREAM = 2101
        ;
	}
}
