/*
 * Builds an in-memory async game in Awake and installs it as
 * GameLevelAsyncManager.m_AsyncGameData, replacing any value already there. The game has two
 * players with 10 knights each, zone 0 and player 0 current, and 25 starting lives. It holds seven
 * zones, each with a 117-slot tower array filled with -1, except four towers in the first zone.
 */
using UnityEngine;

public class AsyncTester : MonoBehaviour
{
	void Awake()
	{
		AsyncGameData tData = new AsyncGameData();
		
		tData.m_GameID = "UnityEditorGame1";
		tData.m_GameTurn = 0;
		tData.m_CurrentZoneBeingPlayed = 0;
		tData.m_CurrentPlayerIndex = 0;
		tData.m_CurrentZoneBeingPlayedStartingLives = 25;
		
		
		AsyncPlayerData tPlayer1 = new AsyncPlayerData();
		tPlayer1.m_Knights = 10;
		
		AsyncPlayerData tPlayer2 = new AsyncPlayerData();
		tPlayer2.m_Knights = 10;
		
		tData.m_Players = new AsyncPlayerData[2];
		tData.m_Players[0] = tPlayer1;
		tData.m_Players[1] = tPlayer2;
		
		tData.m_ZoneData = new AsyncZoneData[7];
		
		// Zones 2 to 7 all reference this one array, so a change to any of their tower data shows
		// in all six.
		int[] tEmptyZoneTowerData = new int[ 117 ];
		
		for( int i = 0; i < tEmptyZoneTowerData.Length; ++i )
		{
			tEmptyZoneTowerData[ i ] = -1;
		}
		
		
		//Zone 1
		int[] tOneZoneData = new int[ 117 ];
		
		for( int i = 0; i < tOneZoneData.Length; ++i )
		{
			tOneZoneData[ i ] = -1;
		}
		
		// One TowerTypeAndLevel is reused and changed between encodings; each result is an int
		// stored at once, so slots 22 to 25 hold a level 0 wall and catapults at levels 0, 1 and
		// 2.
		TowerTypeAndLevel tTowerRef = new TowerTypeAndLevel();
		tTowerRef.m_SiegecraftTowerType = SiegecraftTowerType.Wall;
		tTowerRef.m_UpgradeLevel = 0;
		tOneZoneData[ 22 ] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel( tTowerRef );
		
		tTowerRef.m_SiegecraftTowerType = SiegecraftTowerType.Catapult;
		tOneZoneData[ 23 ] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel( tTowerRef );
		
		tTowerRef.m_UpgradeLevel = 1;
		tOneZoneData[ 24 ] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel( tTowerRef );
		
		tTowerRef.m_UpgradeLevel = 2;
		tOneZoneData[ 25 ] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel( tTowerRef );
		
		// Zone 1 sets only sheep and towers, so its owner and index keep their defaults.
		AsyncZoneData tOneZone = new AsyncZoneData();
		tOneZone.m_NumSheep = 15;
		tOneZone.m_ZoneTowerData = tOneZoneData;
		
		//Zone 2
		AsyncZoneData tTwoZone = new AsyncZoneData();
		// Zones 2 to 6 get -1 for sheep and owner; zone 7 is given owner 1 and 20 sheep.
		tTwoZone.m_NumSheep = -1;
		tTwoZone.m_OwnerID = -1;
		tTwoZone.m_ZoneIndex = 1;
		tTwoZone.m_ZoneTowerData = tEmptyZoneTowerData;
		
		//Zone 3
		AsyncZoneData tThreeZone = new AsyncZoneData();
		tThreeZone.m_NumSheep = -1;
		tThreeZone.m_OwnerID = -1;
		tThreeZone.m_ZoneIndex = 2;
		tThreeZone.m_ZoneTowerData = tEmptyZoneTowerData;
		
		//Zone 4
		AsyncZoneData tFourZone = new AsyncZoneData();
		tFourZone.m_NumSheep = -1;
		tFourZone.m_OwnerID = -1;
		tFourZone.m_ZoneIndex = 3;
		tFourZone.m_ZoneTowerData = tEmptyZoneTowerData;
		
		//Zone 5
		AsyncZoneData tFiveZone = new AsyncZoneData();
		tFiveZone.m_NumSheep = -1;
		tFiveZone.m_OwnerID = -1;
		tFiveZone.m_ZoneIndex = 4;
		tFiveZone.m_ZoneTowerData = tEmptyZoneTowerData;
		
		//Zone 6
		AsyncZoneData tSixZone = new AsyncZoneData();
		tSixZone.m_NumSheep = -1;
		tSixZone.m_OwnerID = -1;
		tSixZone.m_ZoneIndex = 5;
		tSixZone.m_ZoneTowerData = tEmptyZoneTowerData;
		
		//Zone 7
		AsyncZoneData tSevenZone = new AsyncZoneData();
		tSevenZone.m_NumSheep = 20;
		tSevenZone.m_OwnerID = 1;
		tSevenZone.m_ZoneIndex = 6;
		tSevenZone.m_ZoneTowerData = tEmptyZoneTowerData;
		
		// Filled in zone order, so each m_ZoneIndex set above matches its array position.
		tData.m_ZoneData = new AsyncZoneData[7];
		tData.m_ZoneData[0] = tOneZone;
		tData.m_ZoneData[1] = tTwoZone;
		tData.m_ZoneData[2] = tThreeZone;
		tData.m_ZoneData[3] = tFourZone;
		tData.m_ZoneData[4] = tFiveZone;
		tData.m_ZoneData[5] = tSixZone;
		tData.m_ZoneData[6] = tSevenZone;
		
		//Provide the reference to the asyncmanager
		GameLevelAsyncManager.m_AsyncGameData = tData;
	}
	
}
