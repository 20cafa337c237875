// Stand-in for SimpleJSON: a JSON object of named values that serialises itself with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONObject
	{
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		public object this[string key]
		{
			get { return fields[key]; }
			set { fields[key] = value; }
		}

		public override string ToString()
		{
			return JsonSerializer.Serialize(fields);
		}
	}
}
