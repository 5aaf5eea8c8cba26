/*
 * Singleton component that holds the login state: 0 logged in, 1 logging in, 2 not logged in,
 * starting at 2. Instance creates a "UserInstance" GameObject when none is recorded yet.
 */
using UnityEngine;

public class UserInstance: MonoBehaviour {

	private static UserInstance instance;
	public static int LOGINING = 1;
	public static int NOTLOGIN = 2;
	public static int HASLOGINED = 0;

	public int loginState = NOTLOGIN;

	private UserInfo mCurrentUserInfo;


	public UserInstance()
	{
		instance = this;
	}
	public static UserInstance Instance
	{
		get
		{
			if (instance == null) 
			{
				instance = new GameObject("UserInstance").AddComponent<UserInstance>();
			}
			return instance;
		}
	}
}
