/*
 * Fetches a JSON array of game servers from Url and flattens it into rows of strings, reads image,
 * map and mode details for one server from another JSON endpoint, and posts a server address as
 * form data to get its player list as a GameInfo. The three methods share no state; only
 * GetServerAsync uses the Url property, and the others take their endpoint as an argument. Player
 * and GameInfo are plain containers whose lowercase property names match the JSON keys that
 * Json.NET fills.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace 刷服器.NetWork
{
    class Server_DataCrawler
    {
        public string Url { get; set; }
        public async Task<List<List<string>>> GetServerAsync()
        {
			
            // An empty Url returns null instead of a list, while a null Url is not caught here and
            // goes on to HttpWebRequest.Create.
            if (Url=="")
            {
                return null;
            }
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(this.Url);
            var response = (HttpWebResponse)await request.GetResponseAsync();
			List<List<string>> serverList = new List<List<string>>();
            using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
            {
                var json = await reader.ReadToEndAsync();
				JArray jarr = (JArray)JsonConvert.DeserializeObject(json);
                // The loop stops before the last element because that element holds totals, not a
                // server; with 5 elements, indices 0 to 3 become rows and element 4 supplies the
                // totals. An empty array makes jarr.Last null, so the totals lookup throws.
                for (int i=0;i< jarr.Count - 1;i++)
                {
					serverList.Add(new List<string>());
					// serverList[i] is the row just added, since rows are appended in step with i.
					serverList[i].Add(jarr[i]["hostname"].ToString());
					serverList[i].Add(jarr[i]["mode"].ToString());
					serverList[i].Add(jarr[i]["players"].ToString());
					serverList[i].Add(jarr[i]["address"].ToString());

					// Each server row starts with name, mode, players "n/m" and address "ip:port",
					// then one entry per plugin name, so rows differ in length.
					for (int a=0;a<jarr[i]["plugins"].Count();a++)
                    {
						serverList[i].Add(jarr[i]["plugins"][a]["name"].ToString());
                    }
				}

				// The final inner list holds only the players total and the capacity total, after
				// all server rows; callers must treat it apart from them.
				serverList.Add(new List<string>());
				serverList[serverList.Count - 1].Add(jarr.Last["total_players"].ToString());
				serverList[serverList.Count - 1].Add(jarr.Last["total_capacity"].ToString());
			}

			return serverList;
        }

		public async Task<string[]> GetImgUrl(string url)
		{
			using (HttpClient client = new HttpClient())
			{
				string json = await client.GetStringAsync(url);
				JObject reply=JObject.Parse(json);

				// Only the first entry of query.pages is read, so pages must be a JSON array.
				JToken jToken = reply["query"]["pages"][0];
				string g_image_url = (string)jToken["g_image_url"];
				string map = (string)jToken["map"];
				string mode = (string)jToken["mode"];

				// Callers read these by position: image URL, then map, then mode.
				string[] strings = { g_image_url, map, mode };
				return strings;
			}
		}

		public async Task<GameInfo> PostRequest(string url,string ipport)
        {
			using (HttpClient client = new HttpClient())
			{
				client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; .NET4.0C; .NET4.0E; rv:11.0) like Gecko");
				MultipartFormDataContent form = new MultipartFormDataContent();

				// The steam64 field is the same on every call; only addr changes with ipport.
				form.Add(new StringContent("5532312342134236"), "steam64");
				form.Add(new StringContent(ipport), "addr");

				var postResponseMessage=await client.PostAsync(url, form);

				

				if (postResponseMessage.IsSuccessStatusCode)
				{
					string json=await postResponseMessage.Content.ReadAsStringAsync();
					return JsonConvert.DeserializeObject<GameInfo>(json);
				}
			}
			// A non-success status gives null, while a failed connection throws from PostAsync
			// instead.
			return null;
		}


		public class Player
		{
			public string adr { get; set; }
			public string time { get; set; }
			public string ping { get; set; }
			public string loss { get; set; }
			public string state { get; set; }
			public string steamid { get; set; }
			public string steam64 { get; set; }
			public string name { get; set; }
			public string score { get; set; }
		}

		/// <summary>
		/// Json.NET leaves a property null when its key is missing from the reply.
		/// </summary>
		public class GameInfo
		{
			public List<Player> players { get; set; }
			public string difficulty { get; set; }
			public string mode { get; set; }
			public string tick { get; set; }
		}
	}
}
