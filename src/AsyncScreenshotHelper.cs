/*
 * Keeps a copy of the player panels for screenshots. A single scene instance registers itself in
 * Awake and is reached through static methods that do nothing when no instance exists.
 * UpdatePlayerData copies text, positions and active states from the live panels held by
 * AsyncReferenceHelper into this object's own panels, matched by index. The camera methods switch
 * m_ScreenshotCamera on or off.
 */
using UnityEngine;

public class AsyncScreenshotHelper : MonoBehaviour
{
	// Data
	private static AsyncScreenshotHelper m_Instance=null;
	public PlayerWrapper[] m_ScreenshotPlayerData; //these parents are set off
	public GameObject m_ScreenshotCamera;
	
	/// <summary>
	/// The most recent Awake wins; a second instance replaces the first as the target of the static
	/// methods.
	/// </summary>
	void Awake()
	{
		m_Instance = this;
	}
	
	//This needs to copy all of the data across from the live screens..
	//Just giving it a reference here won't be enough as the reference will have been obliterated in the teardown
	//We have a set number of scores panels - in this array...
	void _UpdatePlayerData()
	{
		// Only indices present in both arrays are copied; extra screenshot panels keep whatever
		// they showed before.
		if( m_ScreenshotPlayerData != null )
		{
			for( int i = 0; i < m_ScreenshotPlayerData.Length; ++i )
			{
				PlayerWrapper tDestinationPlayerData = m_ScreenshotPlayerData[ i ];
				
				if( AsyncReferenceHelper.m_Instance != null && 
					AsyncReferenceHelper.m_Instance.m_PlayerData != null &&
					AsyncReferenceHelper.m_Instance.m_PlayerData.Length > i
					)
				{
					PlayerWrapper tSourcePlayerData = AsyncReferenceHelper.m_Instance.m_PlayerData[ i ];
					CopyPlayerWrapperDetails( tSourcePlayerData, tDestinationPlayerData );
				}
			}
						
		}
	}
	
	
	void CopyPlayerWrapperDetails( PlayerWrapper a_SourceWrapper, PlayerWrapper a_DestinationWrapper )
	{
		if( a_SourceWrapper != null && a_DestinationWrapper != null )
		{
			//Turn on / off the right current player image
			bool tIsCurrentPlayer = a_SourceWrapper.m_CurrentPlayersTurnGameObjects[ 0 ].activeInHierarchy;
			
			// Only the first source arrow is read, through activeInHierarchy, so a source under an
			// inactive parent counts as not the current player; every non-null destination arrow
			// is set to match.
			foreach( GameObject tCurrentPlayerArrow in a_DestinationWrapper.m_CurrentPlayersTurnGameObjects )
			{
				if( tCurrentPlayerArrow != null )
				{
					tCurrentPlayerArrow.SetActive( tIsCurrentPlayer );
				}
			}
			
			
			// Copies local positions and then active states for the simple and detailed views; the
			// source's activeInHierarchy becomes the destination's own active flag.
			a_DestinationWrapper.m_SimpleViewParent.transform.localPosition = a_SourceWrapper.m_SimpleViewParent.transform.localPosition;
			a_DestinationWrapper.m_DetailedViewParent.transform.localPosition = a_SourceWrapper.m_DetailedViewParent.transform.localPosition;
			
			a_DestinationWrapper.m_SimpleViewParent.SetActive( a_SourceWrapper.m_SimpleViewParent.activeInHierarchy );
			a_DestinationWrapper.m_DetailedViewParent.SetActive( a_SourceWrapper.m_DetailedViewParent.activeInHierarchy );
			
			a_DestinationWrapper.m_SimplePlayerNameLabel.text = a_SourceWrapper.m_SimplePlayerNameLabel.text;
			a_DestinationWrapper.m_SimplePlayerRankLabel.text = a_SourceWrapper.m_SimplePlayerRankLabel.text;
		
			a_DestinationWrapper.m_DetailedPlayerNameLabel.text = a_SourceWrapper.m_DetailedPlayerNameLabel.text;
			a_DestinationWrapper.m_DetailedPlayerKnightsLabel.text = a_SourceWrapper.m_DetailedPlayerKnightsLabel.text;
			a_DestinationWrapper.m_DetailedPlayerCatapultsLabel.text = a_SourceWrapper.m_DetailedPlayerCatapultsLabel.text;
			a_DestinationWrapper.m_DetailedPlayerEyeInTheSkyLabel.text = a_SourceWrapper.m_DetailedPlayerEyeInTheSkyLabel.text;
			a_DestinationWrapper.m_DetailedPlayerScoreLabel.text = a_SourceWrapper.m_DetailedPlayerScoreLabel.text;
			a_DestinationWrapper.m_DetailedPlayerRankLabel.text = a_SourceWrapper.m_DetailedPlayerRankLabel.text;
			a_DestinationWrapper.m_DetailedPlayerGCRankingLabel.text = a_SourceWrapper.m_DetailedPlayerGCRankingLabel.text;
		
		}
	}
	
	public static void UpdatePlayerData()
	{
		if( m_Instance != null )
		{
			m_Instance._UpdatePlayerData();
		}
	}
	
	
	public static void EnableScreenshotCamera()
	{
		if( m_Instance != null && m_Instance.m_ScreenshotCamera != null )
		{
			m_Instance.m_ScreenshotCamera.SetActive( true );
		}
	}
	
	public static void DisableScreenshotCamera()
	{
		if( m_Instance != null && m_Instance.m_ScreenshotCamera != null )
		{
			m_Instance.m_ScreenshotCamera.SetActive( false );
		}
	}
}
