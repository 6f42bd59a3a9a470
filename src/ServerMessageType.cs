/// <summary>
/// Server message kinds for user, friend, game and leaderboard calls; ServerRequestData stores one.
/// </summary>
public enum ServerMessageType
{
	UserCreate,
	UserLogin,
	UserUpdate,
	UserGetProfile,
	FriendSearch,
	FriendAdd,
	FriendRequests,
	FriendApprove,
	FriendUpdate,
	GameSubmit,
	GameUpdate,
	GameList,
	LeaderboardSubmit,
	LeaderboardList
}
