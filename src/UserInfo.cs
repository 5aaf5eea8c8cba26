/*
 * Holds a user's profile fields. newInstance fills them from JSON with Newtonsoft.Json and returns
 * null when the input is null or empty, or when deserialization throws, after logging the
 * exception message. Tostring lists every field under a "MemberInfo" label.
 */
using UnityEngine;

public class UserInfo
{
	public long userid;
	public string token;
	public int viplevel;
	public string account;
	public string name;
	public string nickname;
	public string mail;
	public string occupation;
	public string address;
	public string location;
	public string headposter;
	public string age;
	public string gender;
	public string mobile;
	
	private static long serialVersionUID = 1L;
	
	public static UserInfo newInstance(string json) 
	{
		if (json == null || json.Length == 0)
		{
			return null;
		}

		UserInfo memberInfo = null;

		try
		{
			// Newtonsoft matches JSON keys to these public fields by name. Unknown keys are
			// ignored, and absent keys leave the default values.
			memberInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<UserInfo>(json);
		} catch(System.Exception e) 
		{
			BoxLog.debug (e.Message);
		}

		return memberInfo;
	}

	/// <summary>
	/// Spelled Tostring, so it does not override object.ToString and must be called explicitly.
	/// </summary>
	public string Tostring()
	{
		return "MemberInfo [userid=" + userid
			+ ", token=" + token
				+ ", viplevel=" + viplevel
					+ ", account=" + account
						+ ", name=" + name
							+ ", nickname=" + nickname
								+ ", mail=" + mail
									+ ", occupation=" + occupation
										+ ", address=" + address
											+ ", location=" + location
												+ ", headposter=" + headposter
													+ ", age=" + age
														+ ", gender=" + gender
															+ ", mobile=" + mobile
																+ "]";
	}
}
