/*
 * Login state of the member as Androidispacher.getLoginState returns it: 0 is logged in (the
 * callers test for 0), LOGOUT is logged out.
 */
public enum MemberState
{
	LOGIN = 0,
	LOGOUT = 1
}
