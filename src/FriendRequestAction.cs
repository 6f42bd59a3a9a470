/// <summary>
/// What a friend requests query asked for.
/// </summary>
public enum FriendRequestAction
{
	GetNew,
	GetAll
}
