/// <summary>
/// Plain data holder with no logic; callers set and read every public field directly.
/// </summary>
public class PhoneInfo
{
    public bool wifi;         //wifi状态
    public bool bluetooth;   //bluetooth状态
    public int battery;      //电池电量
    public string time;      //系统时间
    public bool charge;       //手机充电状态
}
