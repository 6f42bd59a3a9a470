/// <summary>
/// The states a friend request or a friendship can be in.
/// </summary>
public enum FriendRequestStatus
{
	AcceptedRequest,
	PendingRequest,
	RejectedRequest,
	NewFriendRequest,
	BlockedFriend
}
