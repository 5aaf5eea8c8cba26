/*
 * Shows phone status icons and the time from a JSON string that is deserialized into PhoneInfo.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;

public class SystemBar : MonoBehaviour {

	public GameObject wifi;
	public GameObject bluetooth;
	public Text time;
	public GameObject battery;
	public GameObject charge;

	public Sprite battery100;
	public Sprite battery80;
	public Sprite battery60;
	public Sprite battery40;
	public Sprite battery20;
	public Sprite battery0;

	void Start () {
		// On Android every widget stays hidden until onGetSystemInfo first runs.
		if(Application.platform == RuntimePlatform.Android){
			wifi.SetActive(false);
			bluetooth.SetActive(false);
			time.text = string.Empty;
			battery.SetActive(false);
			charge.SetActive(false);
		}
	}

	public void onGetSystemInfo(string infoStr){
		PhoneInfo mPhoneInfo = JsonConvert.DeserializeObject<PhoneInfo>(infoStr);
		validate(mPhoneInfo);
	}
	//wifi,蓝牙,电池,充电
	private void validate(PhoneInfo mPhoneInfo){
		wifi.SetActive(mPhoneInfo.wifi);
		bluetooth.SetActive(mPhoneInfo.bluetooth);
		charge.SetActive(mPhoneInfo.charge);
		battery.SetActive(true);
		time.text = mPhoneInfo.time;
		Image mImage = battery.GetComponent<Image>();
		// Exactly 100 shows full and 3 or below shows empty; the rest fall into 20-point bands, so
		// 45 shows battery60. Values from 81 to 99, and any above 100, fall through to battery100.
		if(mPhoneInfo.battery == 100){
			mImage.sprite = battery100;
		}
		else if(mPhoneInfo.battery <= 3){
			mImage.sprite = battery0;
		}
		else if(mPhoneInfo.battery>3 && mPhoneInfo.battery <= 20){
			mImage.sprite = battery20;
		}
		else if(mPhoneInfo.battery>20 && mPhoneInfo.battery <= 40){
			mImage.sprite = battery40;
		}
		else if(mPhoneInfo.battery>40 && mPhoneInfo.battery <= 60){
			mImage.sprite = battery60;
		}
		else if(mPhoneInfo.battery>60 && mPhoneInfo.battery <= 80){
			mImage.sprite = battery80;
		}
		else{
			mImage.sprite = battery100;
		}
	}
}
