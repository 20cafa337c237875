// Stand-in for SimpleJSON: the game names JSONObject only in the signature of a method nothing calls.
namespace SimpleJSON
{
	public class JSONObject
	{
	}
}
