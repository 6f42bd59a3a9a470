/// <summary>
/// Server friend request object.
/// Used when informing client of new friend request.
/// </summary>
public class JALVIBEXServerFriendRequest
{
	public string m_UserID;
	public string m_Message;			// e.g. referral code
	public FriendRequestStatus m_Status;
	
	/// <summary>
	/// Write-only: maps the server's one-letter codes A, P, R, N and B to statuses. Any other
	/// letter is logged and leaves m_Status as it was, so a reused object keeps its old status.
	/// </summary>
	public string StatusString
	{
		set
		{
			if (value == "A") m_Status = FriendRequestStatus.AcceptedRequest;
			else if (value == "P") m_Status = FriendRequestStatus.PendingRequest;
			else if (value == "R") m_Status = FriendRequestStatus.RejectedRequest;
			else if (value == "N") m_Status = FriendRequestStatus.NewFriendRequest;
			else if (value == "B") m_Status = FriendRequestStatus.BlockedFriend;
            else
                UnityEngine.Debug.Log("Unknown status string of [" + value + "] being used for server friend request!");
		}
	}
}

/// <summary>
/// Stores a gift in some form?
/// </summary>
public class JALVIBEXServerGift
{
	public string m_RecipientUserID;	// Quite Deprecated
	public string m_GiftID;				// The gift ID/GUID
	public string m_NativeID;			// The sender's Native ID?
	public string m_Message;
}

/// <summary>
/// Stores a server gift ID and accept boolean.
/// </summary>
public class JALVIBEXServerGiftResponse
{
	public string m_ServerGiftID;				// The Server RegmonPointID that the gift refers to
	public bool m_Accept = true;				// True or false
}


public class LeaderboardEntry
{
	public string m_UserID;
	public string m_ScreenName;
	public string m_Score;
	public int m_Rank;
	public JALVIBEXServerCommunication.LeaderboardId m_Leaderboard;	// e.g. different difficulties.
	public string m_TeamName;
	public string m_Segment1;
	public string m_Segment2;
	public string m_Segment3;
	
	// Helper methods
	
	public int ScoreInt
	{
		// Parses m_Score as a float and truncates toward zero, so "12.9" gives 12 and "-3.7" gives
		// -3. Text that does not parse gives -1, which cannot be told apart from a real score of
		// -1. Going through float also rounds large values; for example, "16777217" reads back as
		// 16777216.
		get
		{
			float l_ValueTest;
			if (float.TryParse(m_Score, out l_ValueTest))
			{
				return (int)l_ValueTest;
			}
			return -1;
		}
		set {m_Score = value.ToString();}
	}
	
	/// <summary>
	/// Uses the same -1 fallback as ScoreInt, without truncating.
	/// </summary>
	public float ScoreFloat
	{
		get
		{
			float l_ValueTest;
			if (float.TryParse(m_Score, out l_ValueTest))
			{
				return l_ValueTest;
			}
			return -1;
		}
		set {m_Score = value.ToString();}
	}
	
	/// <summary>
	/// Uses the same -1 fallback, parsing at double precision, so whole numbers above 16777216 keep
	/// their exact value.
	/// </summary>
	public double ScoreDouble
	{
		get
		{
			double l_ValueTest;
			if (double.TryParse(m_Score, out l_ValueTest))
			{
				return l_ValueTest;
			}
			return -1;
		}
		set {m_Score = value.ToString();}
	}
}

public class LeaderboardSubmit
{
	public JALVIBEXServerCommunication.LeaderboardId m_Leaderboard;
	public string m_Score;
	public string m_Segment1;
	public string m_Segment2;
	public string m_Segment3;
	
	/// <summary>
	/// The segments default to "*" when the caller leaves them out.
	/// </summary>
	public LeaderboardSubmit(JALVIBEXServerCommunication.LeaderboardId a_Leaderboard, string a_Score,
							string a_Segment1 = "*",
							string a_Segment2 = "*",
							string a_Segment3 = "*")
	{
		m_Leaderboard = a_Leaderboard;
		m_Score = a_Score;
		m_Segment1 = a_Segment1;
		m_Segment2 = a_Segment2;
		m_Segment3 = a_Segment3;
	}
	
	/// <summary>
	/// The int overload goes through the ScoreInt setter, so the score is stored as the number's
	/// text.
	/// </summary>
	public LeaderboardSubmit(JALVIBEXServerCommunication.LeaderboardId a_Leaderboard, int a_Score,
							string a_Segment1 = "*",
							string a_Segment2 = "*",
							string a_Segment3 = "*")
	{
		m_Leaderboard = a_Leaderboard;
		ScoreInt = a_Score;
		m_Segment1 = a_Segment1;
		m_Segment2 = a_Segment2;
		m_Segment3 = a_Segment3;
	}
	
	// Helper methods
	
	public int ScoreInt
	{
		get
		{
			float l_ValueTest;
			if (float.TryParse(m_Score, out l_ValueTest))
			{
				return (int)l_ValueTest;
			}
			return -1;
		}
		set {m_Score = value.ToString();}
	}
	
	public float ScoreFloat
	{
		get
		{
			float l_ValueTest;
			if (float.TryParse(m_Score, out l_ValueTest))
			{
				return l_ValueTest;
			}
			return -1;
		}
		set {m_Score = value.ToString();}
	}
	
	public double ScoreDouble
	{
		get
		{
			double l_ValueTest;
			if (double.TryParse(m_Score, out l_ValueTest))
			{
				return l_ValueTest;
			}
			return -1;
		}
		set {m_Score = value.ToString();}
	}
	
	/// <summary>
	/// Parses only whole numbers, so "12.5" gives -1 here but 12 from ScoreInt.
	/// </summary>
	public long ScoreLong
	{
		get
		{
			long l_ValueTest;
			if (long.TryParse(m_Score, out l_ValueTest))
			{
				return l_ValueTest;
			}
			return -1;
		}
		set {m_Score = value.ToString();}
	}
}
