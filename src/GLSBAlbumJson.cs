using UnityEngine;
using System.Collections.Generic;
using System; 
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LitJson;

public class GLSBAlbumJson 
{
	//没登陆时的错误
	private const string GSLB_CKECK_ERROR_MODULE_UC = "UC";
	// 支付网关的错误，目前用来判断支付结果的
	private const string GSLB_CKECK_ERROR_MODULE_PAY = "PAY";
	public int rtn;
	public string errMsg;
	public JContainer data;
	public string module;

	
	public override string ToString()
	{
	
		return "rtn = " + this.rtn + " errMsg = " + this.errMsg + " module = "   + this.module + " data = "+ this.data;
	}
	
	public List<GLSBAlbumDataItem> getItemList() 
	{
		List<GLSBAlbumDataItem> list = JsonConvert.DeserializeObject<List<GLSBAlbumDataItem>>(data.ToString());
		return  list;
	}

	// UC模块表示需要登陆，后台需要重新用最新的ST授权
	public bool isLoginStateUnavailable()
	{
		return rtn != 0 && GSLB_CKECK_ERROR_MODULE_UC.Equals(module);
	}

	public bool isPaying()
	{
		// module == PAY表示查询支付的状态，支付网关返回的状态
		// 0-初始订单，1-支付，2-订单已核实，3-配置错误，4-支付等待，5-已生成视频，6-支付异常，7-退款,8-已发送立方,9-已收到回执
		// trade state only depends on the status，trade state has absolute relation with cms_state
		return getStatus() == 4;
	}

	public bool isNotPay()
	{
		var status = getStatus();
		return !(isPaying()) && status != 0;
	}
	
	// 支付状态
	// 0:初始订单
	// 1:支付完成
	// 2:订单已核实
	// 3:配置错误
	// 4:等待支付
	// 5:已生成视频
	// 6:支付异常
	// 7:退款中
	// 8:已发往立方
	// 9:已收到回复
	// 10:退款
	// 11:退款中
	// 12:退款失败
	// 13:退款异常
	// 14:发送退款请求
	private int getStatus()
	{	
		if(rtn != 0 && GSLB_CKECK_ERROR_MODULE_PAY.Equals(module)) {
			return data.Value<int>("status");
		}else {
			return 0;
		}
	}
}
