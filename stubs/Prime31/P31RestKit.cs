// Stand-in for the Prime31 REST kit's namespace (P31RestKit), which the dialogue manager imports; nothing
// in it is called.
namespace P31RestKit
{
	public static class P31Rest
	{
	}
}
