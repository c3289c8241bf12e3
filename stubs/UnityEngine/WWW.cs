// Stand-in for the engine's WWW: only its URL escaping (spaces become '+', other reserved characters
// %XX).
using System.Net;

namespace UnityEngine
{
	public partial class WWW
	{
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
