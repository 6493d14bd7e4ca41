/*
 * Reads an article image folder tree from a GitLab repository through its REST API: the group
 * folder names, the file paths in one folder, and one file's content. Each call opens its own
 * HttpClient, sends the token in the PRIVATE-TOKEN header, and returns an empty list or empty
 * string when the response is not a success. The project, base address and token come from
 * environment variables, with fallbacks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace BelteLor.Connectors
{
    class Gitlab
    {
		private readonly string _token = Environment.GetEnvironmentVariable("GITLAB_TOKEN") ?? "YOUR_GITLAB_TOKEN"; //e.g., glpat-AbcdEfGhIjKlMnOpQr
		string ProjectID = Environment.GetEnvironmentVariable("GITLAB_PROJECT") ?? "YOUR_PROJECT_ID";

		/// <summary>
		/// This is rebuilt on each use, so a change to GITLAB_URL is seen by the next request; it
		/// ends in /repository/ so callers can append the tree or files endpoints.
		/// </summary>
		string baseURL => (Environment.GetEnvironmentVariable("GITLAB_URL") ?? "https://gitlab.com/api/v4") + "/projects/"+ ProjectID+ "/repository/";
		

		public async Task<List<string>> Get_Groups()
		{
			List<string> groups = new List<string>();
			// Only the first page of at most 100 entries is read, and each entry's name, whether
			// file or folder, becomes a group.
			string groupsURL = baseURL + "tree?path=assets/images/articles/&per_page=100";
			using (HttpClient client = new HttpClient())
			{
				client.DefaultRequestHeaders.Add("PRIVATE-TOKEN", _token);
				HttpResponseMessage response = await client.GetAsync(groupsURL);
				if (response.IsSuccessStatusCode)
				{
					string responseContent = await response.Content.ReadAsStringAsync();
					dynamic group = JsonConvert.DeserializeObject(responseContent);
					foreach (dynamic fileInfo in group)
					{
						JObject jObject = (JObject)fileInfo;

							groups.Add(jObject.GetValue("name").ToString());
					}
				}
			}
			return groups;
		}
		public async Task<List<string>> Get_SpecialArticleImagePaths(string filePath = "assets/images/articles/_specials/")
		{
			List<string> paths = new List<string>();
			// Slashes are sent as %2F, and each entry's full repository path is returned rather
			// than just its name.
			string pathURL = baseURL + "tree?path=" +filePath.Replace("/", "%2F") + "&per_page=100";
			using (HttpClient client = new HttpClient())
			{
				client.DefaultRequestHeaders.Add("PRIVATE-TOKEN", _token);
				HttpResponseMessage response = await client.GetAsync(pathURL);
				if (response.IsSuccessStatusCode)
				{
					string responseContent = await response.Content.ReadAsStringAsync();
					dynamic special = JsonConvert.DeserializeObject(responseContent);
					foreach (dynamic fileInfo in special)
					{
						JObject jObject = (JObject)fileInfo;

							paths.Add(jObject.GetValue("path").ToString());
					}
				}
			}
			return paths;
		}

		public async Task<string> Get_Image(string filePath = "assets/images/articles/_specials/noImage.png")
		{
			string fileContent = "";
			
			string pathURL = baseURL + "files/" + filePath.Replace("/", "%2F") + "?ref=master";
			using (HttpClient client = new HttpClient())
			{
				client.DefaultRequestHeaders.Add("PRIVATE-TOKEN", _token);
				HttpResponseMessage response = await client.GetAsync(pathURL);
				if (response.IsSuccessStatusCode)
				{
					string responseContent = await response.Content.ReadAsStringAsync();
					dynamic special = JsonConvert.DeserializeObject(responseContent);
					// Walks the top-level JSON properties and keeps the content value, which the
					// files endpoint returns base64 encoded, as Converter.Base64ToImage expects.
					foreach (dynamic fileInfo in special)
					{
						JProperty jProperty = (JProperty)fileInfo;

						if(jProperty.Path == "content")
						{
							fileContent = jProperty.Value.ToString();
						}
					}
				}
			}
			return fileContent;
		}
	}
}
