/*
 * Parses JSON replies with Json.NET. doParseCommonJson deserializes into any type, collecting each
 * error into a list and marking it handled so parsing continues, then logs the messages; it can
 * optionally add CmsJsonCreationConverter. doParseJson uses it to read the GeneralResponseClass
 * envelope and returns only the envelope's data field. One static lock serializes all parsing.
 */
using Newtonsoft.Json;

public class GeneralResponseClass<T>
 {
	public int rtn;
	/// <summary>
	/// When the envelope is serialized, these error and status fields are left out if they are
	/// null.
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string errMsg;
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string errorMessage;
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public string status;
	public T data;
}

public class JsonParseHelper
{
	private static readonly object lockHelper = new object();

	/// <summary>
	/// 最基础的通用解析方法
	/// </summary>
	/// <returns>The common json.</returns>
	/// <param name="content">Content.</param>
	/// <param name="isUsingConverter">If set to <c>true</c> is using converter.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T doParseCommonJson<T>(string content,bool isUsingConverter)
	{
		// The lock makes every parse, for any T, run one at a time across threads.
		lock (lockHelper) {
			System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
			T result = default(T);
			if(isUsingConverter)
			{
				JsonSerializerSettings jsSettings = new JsonSerializerSettings{
					Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args) {
						errors.Add(args.ErrorContext.Error.Message);
						// Marking the error handled makes Json.NET skip the failing member and
						// continue instead of throwing, so a partly malformed reply still produces
						// an object with the bad members left at their defaults.
						args.ErrorContext.Handled = true;
					},
				};
				// This converter is the only difference between the two branches.
				jsSettings.Converters.Add(new CmsJsonCreationConverter());
				result = JsonConvert.DeserializeObject<T>(content,jsSettings);
				if(errors.Count>0){
					foreach (string str in errors) {
						BoxLog.debug("The parser json error is : "+str);
					}
				}
			}else{
				result  = JsonConvert.DeserializeObject<T>(content,new JsonSerializerSettings{
					Error = delegate(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args) {
						errors.Add(args.ErrorContext.Error.Message);
						args.ErrorContext.Handled = true;
					},
				});
				if(errors.Count>0){
					foreach (string str in errors) {
						BoxLog.debug("The parser json error is : "+str);
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// 最基础的解析方法
	/// </summary>
	/// <returns>The json.</returns>
	/// <param name="content">Content.</param>
	/// <param name="isUsingConverter">If set to <c>true</c> is using converter.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T doParseJson<T>(string content,bool isUsingConverter)
	{
		GeneralResponseClass<T> responseObj = JsonParseHelper.doParseCommonJson<GeneralResponseClass<T>> (content,isUsingConverter);
		// A null envelope logs and returns default(T), which is null for classes and 0 for
		// numbers. Only data is returned; rtn and the error texts are not checked here.
		if (responseObj == null) {
			BoxLog.debug("Parse Json Error");
			return default(T);
		}
		
		return responseObj.data;
	}

	public static string toJSON(object jsonObject)
	{
		// Uses Json.NET default settings; attributes such as NullValueHandling on fields still
		// apply.
		return JsonConvert.SerializeObject(jsonObject);
	}
}
