/// <summary>
/// Holds a user's profile as plain public fields with no behaviour of its own. It has a numeric
/// user id and VIP level, a token, and string fields for account, real name, nickname, mail,
/// occupation, address, location, avatar path, age, gender and mobile number. Age is kept as a
/// string, so any arithmetic on it needs parsing first.
/// </summary>
public class MemberInfo
{ 
        /// <summary>
        /// 用户ID
        /// </summary>
    public long userid;
        /// <summary>
        /// 获取Token
        /// </summary>
    public string token;
        /// <summary>
        /// 会员等级
        /// </summary>
    public int viplevel;
        /// <summary>
        /// 登录帐号
        /// </summary>
    public string account;
        /// <summary>
        /// 真实姓名
        /// </summary>
    public string name;
        /// <summary>
        /// 昵称
        /// </summary>
    public string nickname;
        /// <summary>
        /// 邮箱
        /// </summary>
    public string mail;
        /// <summary>
        /// 职业
        /// </summary>
    public string occupation;
        /// <summary>
        /// 地址
        /// </summary>
    public string address;
        /// <summary>
        /// 定位
        /// </summary>
    public string location;
        /// <summary>
        /// 头像路径
        /// </summary>
    public string headposter;
        /// <summary>
        /// 年龄
        /// </summary>
    public string age;
        /// <summary>
        /// 对应性别(男/女)
        /// </summary>
    public string gender;
        /// <summary>
        /// 手机号码
        /// </summary>
    public string mobile;
}
