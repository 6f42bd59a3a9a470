// Stand-in for the public MiniJSON script (MiniJSONKyle.Json), written from its one call: Serialize hands
// on to System.Text.Json.
using System.Text.Json;

namespace MiniJSONKyle
{
	public static class Json
	{
		public static string Serialize(object a_Value)
		{
			return JsonSerializer.Serialize(a_Value);
		}
	}
}
